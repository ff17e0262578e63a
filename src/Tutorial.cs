/*
 * Runs a scripted demonstration in which a coroutine steps through timed phases while Update
 * animates a hand each frame. The coroutine shows tutorial text, emits a hand particle and writes
 * the shared fields step, currentHandPosition, time and speed. Update reads those fields to lerp
 * the hand, or this object, toward a target placed relative to the player. In steps 2 and 3 the
 * hand's movement is mirrored onto this object. In step 6 an aim line is stretched to the hand.
 * MouseDown must run before MouseUp, because the impulse in MouseUp needs the PlayerIsFiring flag
 * that MouseDown sets.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
	private float z;
	public RectTransform tutorialTextTransform;
	public Text tutorialText;
	
	public GameObject hand;
	public GameObject player;
	LineRenderer _lineRenderer;
	Vector3 _initialPosition;

	Vector3 _currentPosition;
	public ParticleSystem particles;
	Rigidbody2D playerRb;
	
	Vector3 hit_position = Vector3.zero;
	Vector3 current_position = Vector3.zero;
	Vector3 camera_position = Vector3.zero;
	Vector2 mosPos;

	public float time;
	public float speed = 1.0F;
	Vector2 diff;

	public GameObject lockCamera;
	public ParticleSystem handEmitter;
	
	private void Start()
	{
		// The layout scales with the screen: at 1080 pixels high the text sits 270 up and is 135
		// tall with font size 54. Screen.height / 20 is integer division, so CeilToInt receives a
		// whole number.
		tutorialTextTransform.anchoredPosition = new Vector2(0, Screen.height / 4);
		tutorialTextTransform.sizeDelta = new Vector2(Screen.width, Screen.height / 8);
		tutorialText.fontSize = Mathf.CeilToInt(Screen.height / 20);
		
		player = GameObject.Find("Player");
		playerRb = player.GetComponent<Rigidbody2D>();
		// The coroutine's first wait is 3 seconds, so the line renderer set up below is ready
		// before MouseDown uses it.
		StartCoroutine(nameof(TutorialCo));
		
		_lineRenderer = player.GetComponent<LineRenderer>();
		_lineRenderer.enabled = false;
		// The aim line tapers from zero width at the player to 0.25 at its end.
		_lineRenderer.startWidth = 0;
		_lineRenderer.endWidth = 0.25f;
	}

	/// <summary>
	/// Each phase sets the hand's current spot as the lerp start and resets time to 0, so the hand
	/// reaches its target after 1/speed seconds (0.5 s at speed 2).
	/// </summary>
	public IEnumerator TutorialCo()
	{
		currentHandPosition = hand.transform.position;
		time = 0;
		speed = 2f;
		yield return new WaitForSeconds(3);
		
		currentHandPosition = hand.transform.position;
		tutorialText.text = "Next, click and drag on the background.";
		// Nothing in this coroutine turns CameraMovement back on.
		Camera.main.GetComponent<CameraMovement>().enabled = false;
		time = 0;
		speed = 2f;
		step = 1;
		yield return new WaitForSeconds(0.5f);
		
		handEmitter.Emit(1);
		currentHandPosition = hand.transform.position;
		time = 0;
		speed = 1f;
		step = 2;
		yield return new WaitForSeconds(1);
		
		currentHandPosition = hand.transform.position;
		time = 0;
		step = 3;
		yield return new WaitForSeconds(1);
		
		currentHandPosition = hand.transform.position;
		time = 0;
		// Step 0 sends the hand to the lockCamera object.
		step = 0;
		tutorialText.text = "Double tap to return camera to player";
		yield return new WaitForSeconds(1);
		
		handEmitter.Emit(1);
		yield return new WaitForSeconds(0.3f);
		
		handEmitter.Emit(1);
		yield return new WaitForSeconds(0.3f);
		
		currentHandPosition = hand.transform.position;
		time = 0;
		step = 4;
		yield return new WaitForSeconds(1);

		tutorialText.text = "To shoot, click the player and drag in a direction";

		currentHandPosition = hand.transform.position;
		time = 0;
		speed = 2f;
		step = 5;
		yield return new WaitForSeconds(1);
		
		currentHandPosition = hand.transform.position;
		handEmitter.Emit(1);
		// This sets PlayerIsFiring, which MouseUp requires at the start of step 7.
		MouseDown();
		time = 0;
		speed = 1f;
		step = 6;
		yield return new WaitForSeconds(1);
		
		tutorialText.text = "Try aim for the goal";
		yield return new WaitForSeconds(1);
		
		currentHandPosition = hand.transform.position;
		handEmitter.Emit(1);
		MouseUp();
		time = 0;
		speed = 1f;
		step = 7;
		yield return new WaitForSeconds(0.5F);
		
		// The step stays at 7, so Update keeps easing this object toward the player after the text
		// clears.
		tutorialText.text = string.Empty;

	}

	public Vector3 currentHandPosition;
	public int step = 0;
	private void Update()
	{
		if (Variables.GamePaused)
		{
			tutorialText.gameObject.SetActive(false);
		}
		else
		{
			tutorialText.gameObject.SetActive(true);
		}
		
		// Lerp clamps t at 1, so once time reaches 1 the hand stays on its target while time keeps
		// growing.
		time += Time.deltaTime * speed;
		switch (step)
		{
			case 0:
				// Vector2.Lerp drops z, so the hand's z becomes 0 in steps 0 and 1.
				hand.transform.position = Vector2.Lerp(currentHandPosition, lockCamera.transform.position, time);
				break;
			case 1:
				hand.transform.position = Vector2.Lerp(currentHandPosition,
					player.transform.position + new Vector3(3, 3, 0), time);
				break;
			case 2:
				hand.transform.position = Vector3.Lerp(currentHandPosition, player.transform.position + new Vector3(1, 1, 0), time);
				LeftMouseDrag();
				break;
			case 3:
				hand.transform.position = Vector3.Lerp(currentHandPosition, player.transform.position + new Vector3(2, 2, 0), time);
				LeftMouseDrag();
				break;
			case 4:
				// The lerp starts from this object's current position each frame, so the object
				// eases in and then locks 20 units behind the player on z.
				gameObject.transform.position = Vector3.Lerp(transform.position, player.transform.position - new Vector3(0, 0, 20), time);
				break;
			case 5:
				hand.transform.position = Vector3.Lerp(currentHandPosition, player.transform.position, time);
				break;
			case 6:
				hand.transform.position = Vector3.Lerp(currentHandPosition, player.transform.position - new Vector3(3, 4, 0), time);
				gameObject.transform.position = Vector3.Lerp(transform.position, player.transform.position - new Vector3(0,0,20), time);
				MouseDrag();
				break;
			case 7:
				gameObject.transform.position = Vector3.Lerp(transform.position, player.transform.position - new Vector3(0, 0, 20), time);
				break;
				
		}
	}

	/// <summary>
	/// Both hand points go through ScreenToWorldPoint, and the negated difference is added to this
	/// object's position. The offset is measured from the phase's start point, not from the
	/// previous frame.
	/// </summary>
	void LeftMouseDrag()
	{
		current_position = hand.transform.position;
		// ScreenToWorldPoint reads z as the depth from the camera.
		current_position.z = currentHandPosition.z = transform.position.y;

		Vector3 diff = Camera.main.ScreenToWorldPoint(current_position) - Camera.main.ScreenToWorldPoint(currentHandPosition);
		diff = diff * (-1);

		Vector3 position = transform.position + diff;
		transform.position = position;
	}
	
	public void MouseDown()
	{
		if (!Variables.GamePaused)
		{
			Variables.PlayerIsFiring = true;
			_initialPosition = player.transform.position;
			_lineRenderer.SetPosition(0, _initialPosition);
			_lineRenderer.positionCount = 1;
			_lineRenderer.enabled = true;
		}
	}

	/// <summary>
	/// The hand offset is clamped to length 5, so an offset of (6,8) becomes (3,4). The texture
	/// scale is distance times 5, so a line of length 5 tiles 25 times.
	/// </summary>
	void MouseDrag()
	{
		_initialPosition = player.transform.position;
		_lineRenderer.SetPosition(0, _initialPosition);
		_lineRenderer.positionCount = 1;

		diff = Vector2.ClampMagnitude((Vector2)hand.transform.position - new Vector2(player.transform.position.x, player.transform.position.y), 5);
		_currentPosition = new Vector2(player.transform.position.x, player.transform.position.y) + diff;
		var distance = Vector3.Distance(_currentPosition, player.transform.position);

		_lineRenderer.materials[0].mainTextureScale = new Vector3(distance * 5, 1, 1);
		_lineRenderer.positionCount = 2;
		_lineRenderer.SetPosition(1, _currentPosition);
	}

	/// <summary>
	/// The force points from the line end back through the player, so the player flies opposite the
	/// drag. Its size is 12.5·sqrt(d²/20), about 13.98 for d = 5.
	/// </summary>
	void MouseUp()
	{
		if (Variables.PlayerIsFiring && !Variables.GamePaused)
		{
			particles.Play();
			Variables.shotsTaken++;
			Variables.PlayerIsFiring = false;
			_lineRenderer.enabled = false;
			Vector3 mousePos = _currentPosition;
			Vector3 diffNormalized = (mousePos - player.transform.position).normalized;
			var sqrDistance = (mousePos - player.transform.position).sqrMagnitude;
			var force = diffNormalized * 12.5f * Mathf.Sqrt(sqrDistance / 20);
			playerRb.AddForce(-force, ForceMode2D.Impulse);
			// Resetting CameraMovement's time is the only contact with that component after the
			// shot.
			Camera.main.GetComponent<CameraMovement>().time = 0;
		}
	}

}
