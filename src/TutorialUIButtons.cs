/*
 * Sizes the HUD and the menus relative to the screen, and handles pause, resume, death, restart,
 * scene loading, the camera lock toggle and the click sound. Pausing starts GrowBackground, which
 * scales a circle from 0 to 1000 on unscaled time. Resume stops the grow and runs
 * ShrinkBackground, which clears GamePaused only when the shrink finishes. Both coroutines share
 * the time field, so each resets it to 0 on start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialUIButtons : MonoBehaviour
{
	public float time;
	public float speed;
	
	public GameObject player;
	public GameObject backgroundCircle;

	public GameObject pauseMenu;
	public GameObject endLevelMenu;
	public GameObject pauseButton;
	
	public RectTransform PM_resumeButton;
	public RectTransform PM_restartButton;
	public RectTransform PM_returnToMenuButton;
	
	public RectTransform EM_firstLevelButton;
	public RectTransform EM_restartButton;
	public RectTransform EM_returnToMenuButton;

	public GameObject tutorialText;
	public RectTransform lockButton;
	public Sprite LockedSprite;
	public Sprite UnLockedSprite;

	/// <summary>
	/// Unity runs Awake on scene objects before any Start, so other scripts see these flags from
	/// their first Start.
	/// </summary>
	private void Awake()
	{
		Variables.CameraLocked = true;
		Variables.isTutorial = true;
	}

	private void Start()
	{
		backgroundCircle = GameObject.Find("BackgroundCircle");
		player = GameObject.Find("Player");

		//Setting Button sizes and positions
		lockButton.sizeDelta = new Vector2(Screen.height / 10, Screen.height / 10);
		// The button is inset by half its size: on a 1000-pixel-high screen it is 100 square at
		// (-50, 50).
		lockButton.anchoredPosition = new Vector2(-(Screen.height/20), (Screen.height/20));
		
		pauseMenu.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
		endLevelMenu.GetComponent<RectTransform>().sizeDelta = pauseMenu.GetComponent<RectTransform>().sizeDelta;
		
		pauseButton.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.height / 10, Screen.height / 10);
		pauseButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(Screen.height / 20, -(Screen.height/20));
		
		PM_resumeButton.sizeDelta = new Vector2(Screen.width / 2, Screen.height / 5);
		// The buttons sit at 4/6, 3/6 and 2/6 of the screen height; integer division gives 664
		// rather than 666 on a 1000-pixel screen.
		PM_resumeButton.anchoredPosition = new Vector2(0, Screen.height / 6 * 4);
		PM_resumeButton.GetChild(0).GetComponent<Text>().fontSize = Screen.height / 7;
		
		PM_restartButton.sizeDelta= PM_resumeButton.sizeDelta;
		PM_restartButton.anchoredPosition = new Vector2(0, Screen.height / 6 * 3);
		PM_restartButton.GetChild(0).GetComponent<Text>().fontSize = Screen.height / 7;
		
		PM_returnToMenuButton.sizeDelta = PM_resumeButton.sizeDelta;
		PM_returnToMenuButton.anchoredPosition = new Vector2(0, Screen.height / 6 * 2);
		PM_returnToMenuButton.GetChild(0).GetComponent<Text>().fontSize = Screen.height / 7;
		
		// The end-level buttons reuse the pause-menu slots, so both menus line up.
		EM_firstLevelButton.sizeDelta = PM_resumeButton.sizeDelta;
		EM_firstLevelButton.anchoredPosition = PM_resumeButton.anchoredPosition;
		EM_firstLevelButton.GetChild(0).GetComponent<Text>().fontSize = Screen.height / 7;
		
		EM_restartButton.sizeDelta = PM_restartButton.sizeDelta;
		EM_restartButton.anchoredPosition = PM_restartButton.anchoredPosition;
		EM_restartButton.GetChild(0).GetComponent<Text>().fontSize = Screen.height / 7;
		
		EM_returnToMenuButton.sizeDelta = PM_returnToMenuButton.sizeDelta;
		EM_returnToMenuButton.anchoredPosition = PM_returnToMenuButton.anchoredPosition;
		EM_returnToMenuButton.GetChild(0).GetComponent<Text>().fontSize = Screen.height / 7;
	}

	void Update()
	{

	}

	public void RestartLevel()
	{
		PM_restartButton.GetChild(0).GetComponent<Text>().color = Color.gray;
		Variables.GamePaused = false;
		// Time.timeScale and the static Variables persist across scene loads, so both are reset
		// before the reload.
		Time.timeScale = 1;
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}
	
	/// <summary>
	/// pause function
	/// </summary>
	public void PauseMenu()
	{
		tutorialText.SetActive(false);
		// With timeScale at 0 GrowBackground runs on unscaled frame time; Resume stops it.
		Time.timeScale = 0;
		StartCoroutine(nameof(GrowBackground));
		player.GetComponent<Rigidbody2D>().simulated = false;
		
		PM_resumeButton.GetChild(0).GetComponent<Text>().color = Color.white;
		PM_restartButton.GetChild(0).GetComponent<Text>().color = Color.white;

	}

	/// <summary>
	/// Resume game
	/// </summary>
	public void Resume()
	{
		Time.timeScale = 1;
		player.GetComponent<Rigidbody2D>().simulated = true;
		tutorialText.SetActive(true);
		PM_resumeButton.GetChild(0).GetComponent<Text>().color = Color.gray;
		// The camera snaps to 20 units behind the player on z.
		Camera.main.transform.position = player.transform.position - new Vector3(0,0,20);
		
		// The grow loop never ends while time is stopped, so it is stopped here before it can
		// overwrite the shrink.
		StopCoroutine(nameof(GrowBackground));
		StartCoroutine(nameof(ShrinkBackground));
	}

	public void FirstLevel()
	{
		Time.timeScale = 1;
		// FirstLevel loads a scene by name, while MainMenu loads build index 0.
		SceneManager.LoadScene("Level 1 - 1");
	}

	public void MainMenu()
	{
		Time.timeScale = 1;
		SceneManager.LoadScene(0);
	}
	
	public IEnumerator GrowBackground()
	{
		Variables.GamePaused = true;
		pauseButton.SetActive(false);
		time = 0;
		pauseMenu.SetActive(true);
		// The loop ends once time passes 1; Lerp clamps there, so the last scale is 1000.
		while (time < 1)
		{
			// Unscaled time keeps the animation running while timeScale is 0.
			time += Time.unscaledDeltaTime * speed;
			backgroundCircle.transform.localScale = Vector3.Lerp(new Vector3(0, 0, 0), new Vector3(1000, 1000, 1000), time);
			yield return null;
		}
	}

	public IEnumerator ShrinkBackground()
	{
		time = 0;
		while (time < 1)
		{
			// Scaled time works here because Resume has already set timeScale to 1. The 1.5 factor
			// makes the shrink take two-thirds as long as the grow.
			time += Time.deltaTime * speed * 1.5f;
			backgroundCircle.transform.localScale = Vector3.Lerp(new Vector3(1000, 1000, 1000), new Vector3(0, 0, 0), time);
			yield return new WaitForFixedUpdate();
		}
		
		// The pause button returns and the game unpauses only after the circle has fully shrunk.
		pauseButton.SetActive(true);
		pauseMenu.SetActive(false);
		Variables.GamePaused = false;
	}
	
	public void PlayerDied()
	{
		StartCoroutine(nameof(PlayerDiedCoroutine));
	}

	/// <summary>
	/// After 1.5 s, Resume is hidden and Restart takes its slot at 4/6 height before the menu
	/// opens.
	/// </summary>
	public IEnumerator PlayerDiedCoroutine()
	{
		yield return new WaitForSeconds(1.5f);
		PM_resumeButton.gameObject.SetActive(false);
		PM_restartButton.anchoredPosition = new Vector2(0, Screen.height / 6 * 4);
		PauseMenu();
	}
	
	/// <summary>
	/// The lock flag toggles and the sprite follows it; only locking tells CameraMovement to start
	/// moving.
	/// </summary>
	public void LockCameraMovement()
	{
		Variables.CameraLocked = !Variables.CameraLocked;
		lockButton.GetComponent<Image>().sprite = Variables.CameraLocked ? LockedSprite : UnLockedSprite;
		if (Variables.CameraLocked)
		{
			Camera.main.GetComponent<CameraMovement>().startMove = true;
		}
	}

	public void PlaySound()
	{
		// GetInt returns 0 for a missing key, so the sound plays unless MuteSounds is set to a
		// non-zero value.
		if (PlayerPrefs.GetInt("MuteSounds") == 0)
		{
			gameObject.GetComponent<AudioSource>().Play();
		}
	}
}
