/*
 * Loads build index buildNumberToStartAt plus the number after the five-character name prefix, and
 * plays the parent's AudioSource when MuteSounds is 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelectButton : MonoBehaviour
{
    public string levelInt;

    void Start()
    {
        if (gameObject.name.Contains("Button"))
        {
            Destroy(gameObject);
            return;
        }
        // Example: "Level12" gives "12"; objects whose name contains "Button" were already
        // destroyed above.
        levelInt = gameObject.name.Substring(5, gameObject.name.Length - 5);
    }

    public void goToLevel()
    {
        if (PlayerPrefs.GetInt("MuteSounds") == 0)
        {
            transform.parent.GetComponent<AudioSource>().Play();
        }
        string level_number = gameObject.name.Substring(5, gameObject.name.Length - 5);
        SceneManager.LoadScene(Variables.buildNumberToStartAt + int.Parse(level_number));
    }
}
