/*
 * Moves an interactive tutorial forward as other code calls its methods. StopTheLockCoroutine runs
 * once, guarded by unlockPerformed, and stops the pulsing lock image. The later callbacks each
 * swap the text and the sprite that pulses. Every pulse coroutine reads the shared time field
 * through setTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialPlayable : MonoBehaviour
{
	public RectTransform tutorialTextTransform;
	public Text tutorialText;
	
	public float time;
	public GameObject goal;
	public bool unlockPerformed;
	public Image LockImage;
	private float speed = 4;
	public bool timeGoUp = true;

	private void Start()
	{
		tutorialTextTransform.anchoredPosition = new Vector2(0, Screen.height / 4);
		tutorialTextTransform.sizeDelta = new Vector2(Screen.width, Screen.height / 8);
		tutorialText.fontSize = Mathf.CeilToInt(Screen.height / 20);
		
		StartCoroutine(changeColour(LockImage));
	}
	
	public void StopTheLockCoroutine()
	{
		if (!unlockPerformed)
		{
			// StopAllCoroutines halts the lock pulse, so its last colour stays on the image.
			StopAllCoroutines();
			unlockPerformed = true;
			StartCameraMovement();
		}
	}
	
	public void Update()
	{
		if (Variables.GamePaused)
		{
			tutorialText.gameObject.SetActive(false);
		}
		else
		{
			tutorialText.gameObject.SetActive(true);
		}
	}

	private void StartCameraMovement()
	{
		tutorialText.text = "Tap and drag the background to move the camera.";
	}

	public void CameraMoved()
	{
		tutorialText.text = "To return camera back to the player, double tap background or lock the camera.";
	}

	public void StartPlayerMovement()
	{
		GameObject.Find("Player").GetComponent<PlayerMovement>().tutorial = false;
		tutorialText.text = "Click the player, and drag in a direction.";
		StartCoroutine(changePlayerColour(GameObject.Find("Player").GetComponent<SpriteRenderer>()));
	}

	public void PlayerClickedAndDragged()
	{
		// The player pulse is stopped before the colour reset; otherwise the next fixed update
		// would overwrite the white.
		StopAllCoroutines();
		GameObject.Find("Player").GetComponent<SpriteRenderer>().color = Color.white;
		tutorialText.text = "Aim for the goal and let go.";
		StartCoroutine(changePlayerColour(goal.GetComponent<SpriteRenderer>()));
	}

	public void HitGoal()
	{
		StopAllCoroutines();
		goal.GetComponent<SpriteRenderer>().color = Color.white;
		tutorialText.text = string.Empty;
	}

	/// <summary>
	/// At speed 4, time ping-pongs 0→1→0 in about 0.5 s, overshooting slightly before reversing.
	/// Color.Lerp clamps the overshoot.
	/// </summary>
	public void setTime()
	{
		if (timeGoUp)
		{
			time += Time.deltaTime * speed;
			if (time > 1)
			{
				timeGoUp = false;
			}
		}
		else
		{
			time -= Time.deltaTime * speed;
			if (time < 0)
			{
				timeGoUp = true;
			}
		}
	}

	public IEnumerator changeColour(Image image)
	{
		// The pulse continues until the component is disabled or its coroutines are stopped.
		while (enabled)
		{
			setTime();
			image.color = Color.Lerp(Color.white, Color.gray, time);
			yield return new WaitForFixedUpdate();
		}
	}
	public IEnumerator changePlayerColour(SpriteRenderer player)
	{
		while (enabled)
		{
			setTime();
			player.color = Color.Lerp(Color.white, Color.gray, time);
			yield return new WaitForFixedUpdate();
		}
	}
}
