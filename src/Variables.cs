/*
 * Holds game state in static fields that every script reads and writes directly and that keep
 * their values across scene loads, plus the goal times for each level. FindNextGoal turns a best
 * time into the text for the next goal to beat. It uses the active scene's build index to pick the
 * level's row in LevelGoals.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Variables {

	public enum GroundType {
		Slide,
		Sticky,
        Damage,
        Bounce,
		None
	}

    public enum AudioClips {
        StickyHit,
        SlideHit,
        BounceHit,
        TeleportHit,
        PlayerDied,
        PlayerMoving,
        GoalHit,
        UIMenu
    }

    public static List<GameObject> teleportedObjects;
    public static bool HasTeleported = false;

    public static bool CameraMoving = false;
    public static bool CameraLocked = true;

    public static bool PlayerIsFiring = false;

    public static bool GamePaused = false;
    public static int shotsTaken = 0;

    /// <summary>
    /// Offset between build indices and level numbers: build index 4 gives the PlayerPrefs key
    /// Level1 in UIButtons and row 0 of LevelGoals in FindNextGoal.
    /// </summary>
    public static int buildNumberToStartAt = 3;

    public static Vector3 playerForce = new Vector3(0,0,0);

    public static bool isTutorial = false;

    public static bool PlayerIsDead = false;

    public static bool PlayerHasFired = false;

	/// <summary>
	/// One row per level, each holding three ascending times; FindNextGoal treats index 0 as the
	/// hardest goal and index 2 as the easiest.
	/// </summary>
	public static List<List<float>> LevelGoals = new List<List<float>>() { 
		new List<float>() {1,2,4},
        new List<float>() {2.5f,3.5f,5.5f},
        new List<float>() {1.2f,1.5f,2},
        new List<float>() {3,4,6},
        new List<float>() {2,3,5},
        new List<float>() {4,6,8},
        new List<float>() {3,4,6},
        new List<float>() {2,3,4},
        new List<float>() {5,7,10},
        new List<float>() {1.25f, 1.75f, 2},
        new List<float>() {3, 5, 7},
        new List<float>() {1.5f, 2, 3},
        new List<float>() {6, 8, 10},
        new List<float>() {3, 4, 5},
        new List<float>() {6, 10, 13},
        new List<float>() {10, 15, 20},
        new List<float>() {2, 3, 4},
        new List<float>() {1f, 2f, 3f},
        new List<float>() {3, 5, 8},
        new List<float>() {12,15,20},
        new List<float>() {6, 8, 10},
        new List<float>() {3, 4, 6},
        new List<float>() {12, 15, 20},
        new List<float>() {1.5f, 2, 3},
        new List<float>() {1f, 2, 3},
        new List<float>() {2, 3, 4},
        new List<float>() {12, 16, 20},
        new List<float>() {6, 8, 10},
        new List<float>() {19, 22, 26},
        new List<float>() {4, 6, 8},
        new List<float>() {0.8f, 1, 1.5f},
        new List<float>() {9, 10, 12},
        new List<float>() {9,10,12},
        new List<float>() {9,12,15},
        new List<float>() {10,15,20},
        new List<float>() {7,9,11},
        new List<float>() {5,7,9},
        new List<float>() {7,12,16},
        new List<float>() {10,12,14},
        new List<float>() {4.5f,6,7.5f},
        new List<float>() {5,8,11},
        new List<float>() {6,10,14},
        new List<float>() {13,15,17},
        new List<float>() {20,23,25},
        new List<float>() {2,4,6},
        new List<float>() {15,17,20},
        new List<float>() {2,4,6},
        new List<float>() {2,5,8},
        new List<float>() {3,8,16},
        new List<float>() {7.5f,9,13},
        new List<float>() {2,3,4},
        new List<float>() {3,5,8},
        new List<float>() {4,6,10}
    };

	/// <summary>
	/// Walks a level's three goals from hardest to easiest and reports the first one not yet
	/// beaten. With row {1, 2, 4}, a time of 0.9 gives "Goals Completed", 1.5 gives "Next Goal:
	/// 1.00", 3 gives "Next Goal: 2.00", and 5 gives "Next Goal: 4.00". A time of 0, meaning no
	/// record, also falls through to the easiest goal, 4.00.
	/// </summary>
	public static string FindNextGoal(float time) {

		if (!isTutorial) {
			string NextGoalTime;
			// The row is the build index minus buildNumberToStartAt minus one, so level scenes
			// must line up with LevelGoals rows; strict less-than means tying a goal does not
			// count as beating it.
			if (time != 0 && time < LevelGoals[SceneManager.GetActiveScene().buildIndex - buildNumberToStartAt - 1][0]) {

				NextGoalTime = "Goals Completed";

			} else if (time != 0 && time < LevelGoals[SceneManager.GetActiveScene().buildIndex - buildNumberToStartAt - 1][1]) {

				NextGoalTime = "Next Goal: " + LevelGoals[SceneManager.GetActiveScene().buildIndex - buildNumberToStartAt - 1][0].ToString("F2");

			} else if (time != 0 && time < LevelGoals[SceneManager.GetActiveScene().buildIndex - buildNumberToStartAt - 1][2]) {

				NextGoalTime = "Next Goal: " + LevelGoals[SceneManager.GetActiveScene().buildIndex - buildNumberToStartAt - 1][1].ToString("F2");

			} else {

				NextGoalTime = "Next Goal: " + LevelGoals[SceneManager.GetActiveScene().buildIndex - buildNumberToStartAt - 1][2].ToString("F2");

			}
			return NextGoalTime;
		} else {
			// In a tutorial no goal text is produced.
			return string.Empty;
		}
	}
}
