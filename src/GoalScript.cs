/*
 * Runs a level's goal. It times play while play has started, the game is unpaused and the player
 * is alive. When something enters its trigger, it hides the player, saves a new best time, and
 * grows toward the camera before showing the end menu. The best time is stored in PlayerPrefs
 * under a key built from the scene's build index.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GoalScript : MonoBehaviour {

	#region Attributes
	public float timePlayed;
	public bool playStarted;

	public Text timeText;

	public GameObject endLevelMenu;

	public GameObject pauseButton;

	public GameObject player;

	public float time;
	public float fastTime;
	public float speed;

	public float bestTime;

	public Text bestTimeText;
	public Text nextGoalText;

	public float goal1;
	public float goal2;
	public float goal3;

	#endregion

	#region Mono Behaviour
	// Use this for initialization
	void Awake () {
		player = GameObject.Find("Player");
		transform.position = GameObject.Find("GoalPosition").transform.position;

		// Example: build index 5 with buildNumberToStartAt 2 gives the key Level3; a level with no
		// saved time reads 0.
		bestTime = PlayerPrefs.GetFloat("Level" + (SceneManager.GetActiveScene().buildIndex - Variables.buildNumberToStartAt).ToString());
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Spins one degree per frame, so the spin speed follows the frame rate.
        gameObject.transform.eulerAngles -= Vector3.forward;

		if(playStarted && !Variables.GamePaused && !Variables.PlayerIsDead)
		{
			timePlayed += Time.deltaTime;
			timeText.text = timePlayed.ToString("F2");
		}
	}
	#endregion

	#region Public

	void OnTriggerEnter2D(Collider2D collision)
	{
        // Deactivating the player below makes this run only once per arrival.
        if (player.activeInHierarchy && !Variables.PlayerIsDead)
        {
			player.SetActive(false);
			playStarted = false;
			// Rounds to hundredths, so 12.3456 becomes 12.35.
			timePlayed = Mathf.Round(timePlayed * 100) / 100;
			StartCoroutine("FinishLevel");
		}
	}

	public IEnumerator FinishLevel()
	{
		GameObject.Find("Essentials").GetComponent<VariablesSet>().GetAudioClip(Variables.AudioClips.GoalHit);
		if(Variables.isTutorial)
			GameObject.Find("TutorialCanvas").GetComponent<TutorialPlayable>().HitGoal();
		
		time = 0;
		pauseButton.SetActive(false);
		gameObject.transform.position = new Vector3(transform.position.x, transform.position.y, -10);

		// A best time of 0 means none is saved, so a first finish is recorded whenever
		// bestTimeText is set.
		if (bestTime > timePlayed || (bestTime == 0 && bestTimeText != null))
        {
            PlayerPrefs.SetFloat("Level" + (SceneManager.GetActiveScene().buildIndex - Variables.buildNumberToStartAt).ToString(), timePlayed);
			bestTimeText.text = "Best Time: " + timePlayed.ToString("F2");
			nextGoalText.text = Variables.FindNextGoal(timePlayed);
		}

		// The loop lasts about 1/speed seconds. The goal lerps toward a point 5 units past the
		// camera on z and scales toward 50, and the end menu turns on once time passes 0.0025.
		while (time < 1)
        {
			time += Time.deltaTime * speed;
			fastTime += Time.deltaTime * speed * 20;
			gameObject.transform.position = Vector3.Lerp(transform.position, Camera.main.transform.position - new Vector3(0, 0, -5), fastTime);
			gameObject.transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(50f, 50f, 50f), time);
			yield return new WaitForFixedUpdate();

			if (time > 0.0025f)
				endLevelMenu.SetActive(true);
		}
	}
	#endregion
}
