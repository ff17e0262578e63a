/*
 * Drives the settings screen. Awake sets four toggles from stored PlayerPrefs flags, and Start
 * sizes and places the menu elements from the screen resolution. The public methods flip those
 * flags, play a click, toggle the info panel and return to the main menu. Each flag is stored as 0
 * or 1, and a missing key reads as 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SettingsMenu : MonoBehaviour
{
    public List<Material> materials;
    public RectTransform title;
    public RectTransform screenShakeMenu;
    public RectTransform flipLevelMenu;
    public RectTransform backButton;
    public RectTransform soundsMenu;
    public RectTransform musicMenu;
    public RectTransform creditButton;
    public GameObject infoCanvas;
    public Text infoText;
    public RectTransform closeInfoButton;

    /// <summary>
    /// Stays false until layout is done; the Set methods ignore calls before then, so setting isOn
    /// in Awake cannot flip the stored flags.
    /// </summary>
    private bool isLoaded;

    void Awake()
    {
        // A toggle shows on only when its flag is exactly 1.
        screenShakeMenu.GetComponent<Toggle>().isOn = PlayerPrefs.GetInt("ScreenShake") == 1;
        flipLevelMenu.GetComponent<Toggle>().isOn = PlayerPrefs.GetInt("FlipLevel") == 1;
        soundsMenu.GetComponent<Toggle>().isOn = PlayerPrefs.GetInt("MuteSounds") == 1;
        musicMenu.GetComponent<Toggle>().isOn = PlayerPrefs.GetInt("MuteMusic") == 1;
    }

    void Start ()
    {
        // Sizes use integer division on the pixel height. Example: a height of 1080 gives a font
        // size of 180 and a title y of 900, and the four rows sit at 600, 480, 360 and 240.
        title.GetComponent<Text>().fontSize = Screen.height / 6;
        title.anchoredPosition = new Vector2(0, Screen.height / 6 * 5);
        title.sizeDelta = new Vector2(Screen.width / 2, Screen.height / 5);

        screenShakeMenu.sizeDelta = new Vector2(0, Screen.height / 12);
        screenShakeMenu.anchoredPosition = new Vector2(0, Screen.height / 9 * 5);
        // Child 0 is laid out as a square box and child 1 as the Text label, so each row needs
        // both children in that order.
        screenShakeMenu.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(-Screen.width / 8, Screen.height / 16);
        screenShakeMenu.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.height / 12, Screen.height / 12);
        screenShakeMenu.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(-Screen.width / 8, Screen.height / 16);
        screenShakeMenu.GetChild(1).GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width / 1.5f, Screen.height / 8);
        screenShakeMenu.GetChild(1).GetComponent<Text>().fontSize = Screen.height / 12;

        // The other rows copy screenShakeMenu's sizes and child layout, so screenShakeMenu must be
        // set up first.
        flipLevelMenu.sizeDelta = screenShakeMenu.sizeDelta;
        flipLevelMenu.anchoredPosition = new Vector2(0, Screen.height / 9 * 4);
        flipLevelMenu.GetChild(0).GetComponent<RectTransform>().anchoredPosition = screenShakeMenu.GetChild(0).GetComponent<RectTransform>().anchoredPosition;
        flipLevelMenu.GetChild(0).GetComponent<RectTransform>().sizeDelta = screenShakeMenu.GetChild(0).GetComponent<RectTransform>().sizeDelta;
        flipLevelMenu.GetChild(1).GetComponent<RectTransform>().anchoredPosition = screenShakeMenu.GetChild(1).GetComponent<RectTransform>().anchoredPosition;
        flipLevelMenu.GetChild(1).GetComponent<RectTransform>().sizeDelta = screenShakeMenu.GetChild(1).GetComponent<RectTransform>().sizeDelta;
        flipLevelMenu.GetChild(1).GetComponent<Text>().fontSize = Screen.height / 12;

        soundsMenu.sizeDelta = screenShakeMenu.sizeDelta;
        soundsMenu.anchoredPosition = new Vector2(0, Screen.height / 9 * 3);
        soundsMenu.GetChild(0).GetComponent<RectTransform>().anchoredPosition = screenShakeMenu.GetChild(0).GetComponent<RectTransform>().anchoredPosition;
        soundsMenu.GetChild(0).GetComponent<RectTransform>().sizeDelta = screenShakeMenu.GetChild(0).GetComponent<RectTransform>().sizeDelta;
        soundsMenu.GetChild(1).GetComponent<RectTransform>().anchoredPosition = screenShakeMenu.GetChild(1).GetComponent<RectTransform>().anchoredPosition;
        soundsMenu.GetChild(1).GetComponent<RectTransform>().sizeDelta = screenShakeMenu.GetChild(1).GetComponent<RectTransform>().sizeDelta;
        soundsMenu.GetChild(1).GetComponent<Text>().fontSize = Screen.height / 12;

        musicMenu.sizeDelta = screenShakeMenu.sizeDelta;
        musicMenu.anchoredPosition = new Vector2(0, Screen.height / 9 * 2);
        musicMenu.GetChild(0).GetComponent<RectTransform>().anchoredPosition = screenShakeMenu.GetChild(0).GetComponent<RectTransform>().anchoredPosition;
        musicMenu.GetChild(0).GetComponent<RectTransform>().sizeDelta = screenShakeMenu.GetChild(0).GetComponent<RectTransform>().sizeDelta;
        musicMenu.GetChild(1).GetComponent<RectTransform>().anchoredPosition = screenShakeMenu.GetChild(1).GetComponent<RectTransform>().anchoredPosition;
        musicMenu.GetChild(1).GetComponent<RectTransform>().sizeDelta = screenShakeMenu.GetChild(1).GetComponent<RectTransform>().sizeDelta;
        musicMenu.GetChild(1).GetComponent<Text>().fontSize = Screen.height / 12;

        // The credit and back buttons are squares one tenth of the screen height on a side.
        creditButton.sizeDelta = new Vector2(Screen.height / 10, Screen.height / 10);
        creditButton.anchoredPosition = new Vector2(-Screen.height / 16, -Screen.height / 16);

        backButton.sizeDelta = new Vector2(Screen.height / 10, Screen.height / 10);
        backButton.anchoredPosition = new Vector2(Screen.height / 10, -Screen.height / 10);

        // The info panel's first child gets half the screen width and two thirds of its height.
        infoCanvas.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width / 2, Screen.height / 1.5f);
        infoText.fontSize = Screen.height / 30;
        closeInfoButton.sizeDelta = new Vector2(Screen.height / 10, Screen.height / 10);
        isLoaded = true;
    }

    public void ToMainMenu()
    {
        PlaySound();
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Each call flips the info panel between shown and hidden.
    /// </summary>
    public void ShowInfo()
    {
        PlaySound();
        if (infoCanvas.activeSelf)
        {
            infoCanvas.SetActive(false);
        }
        else
        {
            infoCanvas.SetActive(true);
        }
    }

    public void SetScreenShake()
    {
        if (isLoaded)
        {
            PlaySound();
            // Any stored value other than 0 becomes 0, and 0 becomes 1.
            if (PlayerPrefs.GetInt("ScreenShake") == 0)
            {
                PlayerPrefs.SetInt("ScreenShake", 1);
            }
            else
            {
                PlayerPrefs.SetInt("ScreenShake", 0);
            }
        }
    }

    public void SetLevelFlip()
    {
        if (isLoaded)
        {
            PlaySound();
            if (PlayerPrefs.GetInt("FlipLevel") == 0)
            {
                PlayerPrefs.SetInt("FlipLevel", 1);
            }
            else
            {
                PlayerPrefs.SetInt("FlipLevel", 0);
            }
        }
    }

    public void SetSounds()
    {
        if (isLoaded)
        {
            PlaySound();
            if (PlayerPrefs.GetInt("MuteSounds") == 0)
            {
                PlayerPrefs.SetInt("MuteSounds", 1);
            }
            else
            {
                PlayerPrefs.SetInt("MuteSounds", 0);
            }
        }
    }

    public void SetMusic()
    {
        if (isLoaded)
        {
            PlaySound();
            if (PlayerPrefs.GetInt("MuteMusic") == 0)
            {
                PlayerPrefs.SetInt("MuteMusic", 1);
            }
            else
            {
                PlayerPrefs.SetInt("MuteMusic", 0);
            }
            // Needs an object named MusicSource with a MusicSource component; MuteMusic is called
            // only after the new flag is stored.
            GameObject.Find("MusicSource").GetComponent<MusicSource>().MuteMusic();
        }
    }

    /// <summary>
    /// Plays this object's AudioSource only while MuteSounds is 0.
    /// </summary>
    public void PlaySound()
    {
        if (PlayerPrefs.GetInt("MuteSounds") == 0)
        {
            gameObject.GetComponent<AudioSource>().Play();
        }
    }
}
