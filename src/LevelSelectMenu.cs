/*
 * Builds a three-column grid of level buttons in Awake, numberOfLevels + 1 of them, with index 0
 * labelled Tutorial, and sizes everything from a square edge of one sixth of the screen width.
 * Each completed level shows up to three medals, found by comparing its saved PlayerPrefs value
 * against the three thresholds in Variables.LevelGoals, where lower is better. Creation stops
 * after the first level with no saved value and the one following it. The scroll content is then
 * resized to the rows used and scrolled to its bottom.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectMenu : MonoBehaviour
{

    public GameObject levelPrefab;
    private int buttonColumn = 1;
    private int buttonRow = 1;

    public int numberOfLevels;
    private float buttonWidth;
    private float buttonHeight;
    private bool twoMoreButton;
    private bool oneMoreButton;

    public Dictionary<string, List<int>> LevelGoals = new Dictionary<string, List<int>>();

    void Awake()
    {
        // Screen.width is an int, so the division happens before the conversion: a width of 1080
        // gives 180.
        buttonWidth = Screen.width / 6;
        buttonHeight = buttonWidth;

        for (int i = 0; i <= numberOfLevels; i++)
        {
            GameObject level = Instantiate(levelPrefab);
            level.GetComponent<RectTransform>().sizeDelta = new Vector2(buttonWidth, buttonHeight);
            level.name = "Level" + i;
            if (i != 0)
            {
                // An unset pref reads as 0, so 0 means the level was never finished.
                if (PlayerPrefs.GetFloat(level.name) != 0)
                {
                    // Example with goals 3, 5, 8: a saved 4 fails the first test and passes the
                    // second, giving two medals; a saved 9 gives none.
                    if (PlayerPrefs.GetFloat(level.name) <= Variables.LevelGoals[i - 1].ToList()[0])
                    {
                        PositionMedal(level.transform.GetChild(1).gameObject, 0);
                        PositionMedal(level.transform.GetChild(2).gameObject, 1);
                        PositionMedal(level.transform.GetChild(3).gameObject, 2);
                    }
                    else if (PlayerPrefs.GetFloat(level.name) <= Variables.LevelGoals[i - 1].ToList()[1])
                    {
                        PositionMedal(level.transform.GetChild(1).gameObject, 0);
                        PositionMedal(level.transform.GetChild(2).gameObject, 1);
                    }
                    else if (PlayerPrefs.GetFloat(level.name) <= Variables.LevelGoals[i - 1].ToList()[2])
                    {
                        PositionMedal(level.transform.GetChild(1).gameObject, 0);
                    }
                }
                else
                {
                    twoMoreButton = true;
                }
            }

            level.transform.SetParent(gameObject.transform);
            if (i == 0)
            {
                level.transform.GetChild(0).GetComponent<Text>().text = "Tutorial";
            }
            else
            {
                level.transform.GetChild(0).GetComponent<Text>().text = i.ToString();
            }
            level.transform.GetChild(0).GetComponent<Text>().fontSize = Mathf.CeilToInt(buttonHeight / 5);
            level.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, buttonHeight / 6);
            // The wrap happens before placement, so the first three buttons fill row 1 and the
            // fourth opens row 2.
            if (buttonColumn == 4)
            {
                buttonColumn = 1;
                buttonRow++;
            }
            switch (buttonColumn)
            {
                case 1:
                    {
                        // Rows are 1.25 edges apart: with an edge of 180, row 1 sits at y -135 and
                        // row 2 at -360.
                        level.GetComponent<RectTransform>().anchoredPosition = new Vector2(-Screen.width / 4, -buttonRow * buttonHeight * 1.25f + buttonHeight / 2);
                        break;
                    }

                case 2:
                    {
                        level.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -buttonRow * buttonHeight * 1.25f + buttonHeight / 2);
                        break;
                    }

                case 3:
                    {
                        level.GetComponent<RectTransform>().anchoredPosition = new Vector2(Screen.width / 4, -buttonRow * buttonHeight * 1.25f + buttonHeight / 2);
                        break;
                    }
            }
            buttonColumn++;
            // The first unplayed level sets oneMoreButton and stays clickable; on the next pass
            // the flag is already set, so that button is disabled and the loop ends. Example: with
            // levels 1–3 saved and 4 not, level 4 is playable, level 5 is greyed out and none
            // follow.
            if (twoMoreButton)
            {
                if (oneMoreButton)
                {
                    level.GetComponent<Button>().interactable = false;
                    break;
                }
                else
                {
                    oneMoreButton = true;
                }
            }
        }
        // The height covers every row plus a quarter edge: two rows at an edge of 180 give 495.
        transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, buttonRow * buttonHeight * 1.25f + buttonHeight * 0.25f);
        Canvas.ForceUpdateCanvases();
        var scrollView = GameObject.Find("Scroll View").GetComponent<ScrollRect>();
        // ForceUpdateCanvases first lets the new size apply; 0 is the bottom of the scroll range.
        scrollView.verticalNormalizedPosition = 0;

        Canvas.ForceUpdateCanvases();
    }

    /// <summary>
    /// Medals 0, 1 and 2 sit left, centre and right, a third of an edge apart and a fifth of an
    /// edge below the centre, each a quarter edge square.
    /// </summary>
    private void PositionMedal(GameObject medalObject, int medalNumber)
    {
        medalObject.SetActive(true);
        medalObject.GetComponent<RectTransform>().sizeDelta = new Vector2(buttonHeight / 4, buttonHeight / 4);
        switch (medalNumber)
        {
            case 0:
                {
                    medalObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-buttonHeight / 3, -buttonHeight / 5);
                    break;
                }

            case 1:
                {
                    medalObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -buttonHeight / 5);
                    break;
                }

            case 2:
                {
                    medalObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(buttonHeight / 3, -buttonHeight / 5);
                    break;
                }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
