/*
 * Lays out the main menu relative to the screen size in Start and tints the play, settings and
 * exit buttons with the first three materials. Its click handlers each call PlaySound first, then
 * quit, load the LevelSelect or Settings scene, or open a store page in the browser.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuButtons : MonoBehaviour
{
    public List<Material> materials;
    public RectTransform title;
    public RectTransform playButton;
    public RectTransform playImage;
    public RectTransform settingsButton;
    public RectTransform settingsImage;
    public RectTransform exitButton;
    public RectTransform exitImage;
    public RectTransform showLoveButton;

    void Start()
    {
        title.GetComponent<Text>().fontSize = Screen.height / 5;
        // Screen.height / 6 is integer division done before the multiply: a height of 1920 gives
        // 320 * 4 = 1280.
        title.anchoredPosition = new Vector2(0f, Screen.height / 6 * 4);
        title.sizeDelta = new Vector2(Screen.width, Screen.height / 4);

        playButton.sizeDelta = new Vector2(Screen.width / 2, Screen.height / 8);
        playButton.anchoredPosition = new Vector2(0f, Screen.height / 6 * 2.5f);
        playImage.sizeDelta = new Vector2(Screen.height / 20f, Screen.height / 20f * 1.15f);
        // materials needs at least three entries for these lookups.
        playButton.GetComponent<Image>().color = materials[0].color;

        settingsButton.sizeDelta = new Vector2(Screen.width / 4.5f, Screen.height / 8);
        // Settings and exit share one size and sit mirrored on the same row, at minus and plus
        // width / 7.25.
        settingsButton.anchoredPosition = new Vector2(-Screen.width / 7.25f, Screen.height / 6 * 1.5f);
        settingsImage.sizeDelta = new Vector2(Screen.height / 15, Screen.height / 15);
        settingsButton.GetComponent<Image>().color = materials[1].color;

        exitButton.sizeDelta = new Vector2(Screen.width / 4.5f, Screen.height / 8);
        exitButton.anchoredPosition = new Vector2(Screen.width / 7.25f, Screen.height / 6 * 1.5f);
        exitImage.sizeDelta = new Vector2(Screen.height / 11f, Screen.height / 11f);
        exitButton.GetComponent<Image>().color = materials[2].color;

        showLoveButton.sizeDelta = new Vector2(Screen.height / 8, Screen.height / 9);
        showLoveButton.anchoredPosition = new Vector2(-Screen.height / 8, -Screen.height / 8);
    }

    public void ExitGame()
    {
        PlaySound();
        // Application.Quit does nothing inside the Unity editor.
        Application.Quit();
    }

    public void LevelSelect()
    {
        PlaySound();
        SceneManager.LoadScene("LevelSelect");
    }

    public void SettingSelect()
    {
        PlaySound();
        SceneManager.LoadScene("Settings");
    }

    public void RateUs()
    {
        PlaySound();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.SwingingSteve");
    }

    public void PlaySound()
    {
        // An unset MuteSounds pref reads as 0, so the click sound plays by default.
        if (PlayerPrefs.GetInt("MuteSounds") == 0)
        {
            gameObject.GetComponent<AudioSource>().Play();
        }
    }
}
