/*
 * Drives the in-level HUD and the pause and end-of-level menus. Start reads the level's saved best
 * time from PlayerPrefs and gets the next-goal text from Variables.FindNextGoal. It then sizes and
 * places every panel, button and label from the Screen dimensions, so the layout scales with
 * resolution. Button handlers play the UI sound through VariablesSet, then reload, advance or
 * leave scenes, or pause and resume. Pausing runs GrowBackground, which shows the menu and scales
 * a circle up while the player's Rigidbody2D is frozen. Resuming stops that and runs
 * ShrinkBackground, which hides the menu and clears Variables.GamePaused only once the circle has
 * shrunk.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIButtons : MonoBehaviour {

	/// <summary>
	/// Shared progress fraction for both background coroutines; each resets it to 0 and loops until
	/// it reaches 1.
	/// </summary>
	public float time;
	/// <summary>
	/// Multiplies Time.deltaTime in the coroutines, so at speed 2 the grow takes about half a
	/// second and the shrink, with its extra factor of 1.5, about a third.
	/// </summary>
	public float speed;

	public GameObject player;
	public GameObject backgroundCircle;
	public GameObject pauseMenu;
    public GameObject endLevelMenu;
	public GameObject pauseButton;

    public RectTransform PM_resumeButton;
    public RectTransform PM_restartButton;
    public RectTransform PM_returnToMenuButton;
    public RectTransform PM_bestTimeText;
    public RectTransform PM_goalTimeText;

    public RectTransform EM_nextLevelButton;
    public RectTransform EM_restartButton;
    public RectTransform EM_returnToMenuButton;
    public RectTransform EM_bestTimeText;
    public RectTransform EM_goalTimeText;

    public RectTransform TimeText;

    /// <summary>
    /// Stays empty in a tutorial, so both goal labels then show nothing.
    /// </summary>
    public string nextGoalTime = "";

    /// <summary>
    /// PlayerPrefs.GetFloat returns 0 for a missing key, so 0 here means no recorded time and the
    /// best-time labels keep their default text.
    /// </summary>
    public float bestTime = 0;

    public RectTransform lockButton;

    public Sprite LockedSprite;
    public Sprite UnLockedSprite;

    public VariablesSet essentialsSound;

    void Start () {

        Variables.CameraLocked = true;

        // The key is "Level" plus the build index minus Variables.buildNumberToStartAt; with the
        // start value 3, build index 5 reads "Level2".
        bestTime = PlayerPrefs.GetFloat("Level" + (SceneManager.GetActiveScene().buildIndex - Variables.buildNumberToStartAt).ToString());

        if (!Variables.isTutorial) {
            nextGoalTime = Variables.FindNextGoal(bestTime);
        }

        // These lookups replace any Inspector assignment, so the scene needs objects named exactly
        // BackgroundCircle and Player.
        backgroundCircle = GameObject.Find("BackgroundCircle");

        player = GameObject.Find("Player");

        // Make the menu fit the proper screen size
        pauseMenu.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        // Copies the pause menu's full-screen size, so it must follow the line above.
        endLevelMenu.GetComponent<RectTransform>().sizeDelta = pauseMenu.GetComponent<RectTransform>().sizeDelta;

        // Text that appears on screen
        TimeText.sizeDelta = new Vector2(Screen.width/2, Screen.height/5);
        // Offsets and font scale with height; at 1080 pixels high both offsets are 54 units and
        // the font size is 54.
        TimeText.anchoredPosition = new Vector2(-Screen.height/20, -Screen.height/20);
        TimeText.gameObject.GetComponent<Text>().fontSize = Screen.height / 20;

        // Pause button configuration
        pauseButton.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.height / 15,Screen.height / 12);
        pauseButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(Screen.height / 20,-Screen.height / 20);

        // Lock Button configuration
        lockButton.sizeDelta = new Vector2(Screen.height / 10, Screen.height / 8);
        lockButton.anchoredPosition = new Vector2(-Screen.height / 20, Screen.height / 16);

        // Main Pause Ui
        PM_resumeButton.sizeDelta = new Vector2(Screen.width / 4, Screen.height / 5);
        // At 1920x1080 resume sits at (320, 360) and restart at (-320, 360); Screen.height / 6 * 2
        // is integer math, 180 * 2.
        PM_resumeButton.anchoredPosition = new Vector2(Screen.width / 6, Screen.height / 6 * 2);
        PM_resumeButton.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.height / 10, Screen.height / 10);

        PM_restartButton.sizeDelta = PM_resumeButton.sizeDelta;
        PM_restartButton.anchoredPosition = new Vector2(-Screen.width / 6, Screen.height / 6 * 2);
        PM_restartButton.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.height / 10, Screen.height / 10);

        PM_returnToMenuButton.sizeDelta = new Vector2(Screen.width / 16, Screen.height / 14);
        PM_returnToMenuButton.anchoredPosition = new Vector2(Screen.width / 32f, -Screen.height / 20f);
        PM_returnToMenuButton.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.height / 10, Screen.height / 12);

        PM_bestTimeText.sizeDelta = new Vector2(Screen.width, Screen.height/8);
        PM_bestTimeText.anchoredPosition = new Vector2(0 , Screen.height / 20 * 15);
        PM_bestTimeText.gameObject.GetComponent<Text>().fontSize = Screen.height / 10;

        // Shown only when a record exists; the time is read again from PlayerPrefs with the same
        // key and printed with two decimals.
        if (bestTime != 0){ 
            PM_bestTimeText.gameObject.GetComponent<Text>().text = "Best Time: " + PlayerPrefs.GetFloat("Level" + (SceneManager.GetActiveScene().buildIndex - Variables.buildNumberToStartAt).ToString()).ToString("F2");
        }

        PM_goalTimeText.sizeDelta = new Vector2(Screen.width, Screen.height / 8);
        PM_goalTimeText.anchoredPosition = new Vector2(0, Screen.height / 20 * 12);
        PM_goalTimeText.gameObject.GetComponent<Text>().fontSize = Screen.height / 10;
        PM_goalTimeText.gameObject.GetComponent<Text>().text = nextGoalTime;

        // End Level Ui

        EM_nextLevelButton.sizeDelta = PM_resumeButton.sizeDelta;
        EM_nextLevelButton.anchoredPosition = PM_resumeButton.anchoredPosition;
        EM_nextLevelButton.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.height / 7, Screen.height / 7);

        EM_restartButton.sizeDelta = PM_restartButton.sizeDelta;
        EM_restartButton.anchoredPosition = PM_restartButton.anchoredPosition;
        EM_restartButton.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.height / 10, Screen.height / 10);

        EM_returnToMenuButton.sizeDelta = PM_returnToMenuButton.sizeDelta;
        EM_returnToMenuButton.anchoredPosition = PM_returnToMenuButton.anchoredPosition;
        EM_returnToMenuButton.GetChild(0).GetComponent<RectTransform>().sizeDelta = PM_returnToMenuButton.GetChild(0).GetComponent<RectTransform>().sizeDelta;

        EM_bestTimeText.sizeDelta = new Vector2(Screen.width, Screen.height / 8);
        EM_bestTimeText.anchoredPosition = new Vector2(0, Screen.height / 20 * 15);
        EM_bestTimeText.gameObject.GetComponent<Text>().fontSize = Screen.height / 10;

        if (bestTime != 0){ 
            EM_bestTimeText.gameObject.GetComponent<Text>().text = "Best Time: " + PlayerPrefs.GetFloat("Level" + (SceneManager.GetActiveScene().buildIndex - Variables.buildNumberToStartAt).ToString()).ToString("F2");
        }

        EM_goalTimeText.sizeDelta = new Vector2(Screen.width, Screen.height / 8);
        EM_goalTimeText.anchoredPosition = new Vector2(0, Screen.height / 20 * 12);
        EM_goalTimeText.gameObject.GetComponent<Text>().fontSize = Screen.height / 10;
        EM_goalTimeText.gameObject.GetComponent<Text>().text = nextGoalTime;

    }



    public void RestartLevel(){
        essentialsSound.GetAudioClip(Variables.AudioClips.UIMenu);
        // Clears GamePaused before reloading because Variables fields are static and keep their
        // values across the scene load.
        Variables.GamePaused = false;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

	public void PauseMenu(){
        essentialsSound.GetAudioClip(Variables.AudioClips.UIMenu);
        // Started by name so Resume can stop it with the same string.
        StartCoroutine("GrowBackground");
		player.GetComponent<Rigidbody2D>().simulated = false;
    }

    public void Resume(){
        essentialsSound.GetAudioClip(Variables.AudioClips.UIMenu);
        player.GetComponent<Rigidbody2D>().simulated = true;
        // Puts the camera back on the player, 20 units behind on z.
        Camera.main.transform.position = player.transform.position - new Vector3(0,0,20);
        // Stopping GrowBackground first keeps the two coroutines from writing time and the circle
        // scale at the same moment.
        StopCoroutine("GrowBackground");
        StartCoroutine("ShrinkBackground");
    }

    public void NextLevel(){
        essentialsSound.GetAudioClip(Variables.AudioClips.UIMenu);
        // Relies on the next level being the next scene in build order.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void MainMenu() {
        essentialsSound.GetAudioClip(Variables.AudioClips.UIMenu);
        SceneManager.LoadScene(0);
    }

    public IEnumerator GrowBackground() {
		// Set at once, but cleared only at the end of ShrinkBackground, so the game stays paused
		// through the whole shrink animation.
		Variables.GamePaused = true;
		pauseButton.SetActive(false);
        time = 0;
		pauseMenu.SetActive(true);
		while (time < 1) {
            time += Time.deltaTime * speed;
            // Vector3.Lerp clamps its fraction to 1, so the last step lands exactly on scale 100
            // even if time overshoots.
            backgroundCircle.transform.localScale = Vector3.Lerp(new Vector3(0,0,0), new Vector3(100,100,100), time);
            yield return new WaitForFixedUpdate();
        }
    }

    public IEnumerator ShrinkBackground() {
        time = 0;
        while (time < 1) {
            time += Time.deltaTime * speed * 1.5f;
            backgroundCircle.transform.localScale = Vector3.Lerp(new Vector3(100,100,100), new Vector3(0,0,0), time);
            yield return new WaitForFixedUpdate();
        }
		// The pause button and menu swap back only after the circle has reached zero.
		pauseButton.SetActive(true);
		pauseMenu.SetActive(false);
		Variables.GamePaused = false;
    }

    public void PlayerDied(){
        StartCoroutine("PlayerDiedCoroutine");
    }

    public IEnumerator PlayerDiedCoroutine() {
        // After 1.5 seconds of scaled time the pause menu is reused as a death screen: resume is
        // hidden and restart moves to the centre at (0, height/3).
        yield return new WaitForSeconds(1.5f);
        PM_resumeButton.gameObject.SetActive(false);        
        PM_restartButton.anchoredPosition = new Vector2(0, Screen.height / 6 * 2);
        // PauseMenu also plays the UI sound and freezes the player body.
        PauseMenu();
    }

    public void LockCameraMovement(){
        essentialsSound.GetAudioClip(Variables.AudioClips.UIMenu);
        Variables.CameraLocked = !Variables.CameraLocked;
        // The sprite follows the new value of the static toggle.
        lockButton.GetComponent<Image>().sprite = Variables.CameraLocked ? LockedSprite : UnLockedSprite;

        if (Variables.CameraLocked) {
            // Re-locking tells the main camera's CameraMovement to start moving.
            Camera.main.GetComponent<CameraMovement>().startMove = true;
        }

        if (Variables.isTutorial) {
            // In a tutorial the tutorial canvas stops its lock coroutine and the button colour is
            // reset to white.
            GameObject.Find("TutorialCanvas").GetComponent<TutorialPlayable>().StopTheLockCoroutine();
            lockButton.GetComponent<Image>().color = Color.white;
        }
    }
}
