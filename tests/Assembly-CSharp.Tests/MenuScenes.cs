using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Level;

/// <summary>The menu scenes as the game's would be: their objects, with the fields the scenes set.</summary>
public static class MenuScenes
{
    public static RectTransform Button(string name, Transform parent)
    {
        var rect = Panel(name, parent);
        rect.gameObject.AddComponent<Image>();
        return rect;
    }

    static RectTransform Row(string name, Transform parent)
    {
        var row = Panel(name, parent);
        row.gameObject.AddComponent<Toggle>();
        Panel("Checkbox", row);
        Label("Label", row);
        return row;
    }

    public static void MainMenu()
    {
        var canvas = Make<AudioSource>("Canvas", Vector3.zero).transform;
        var menu = canvas.gameObject.AddComponent<MainMenuButtons>();
        menu.materials = new List<Material> { new Material { color = new Color(1, 0, 0) }, new Material { color = new Color(0, 1, 0) }, new Material { color = new Color(0, 0, 1) } };
        menu.title = Label("Title", canvas).GetComponent<RectTransform>();
        menu.playButton = Button("Play", canvas);
        menu.playImage = Panel("Image", menu.playButton);
        menu.settingsButton = Button("Settings", canvas);
        menu.settingsImage = Panel("Image", menu.settingsButton);
        menu.exitButton = Button("Exit", canvas);
        menu.exitImage = Panel("Image", menu.exitButton);
        menu.showLoveButton = Button("Rate", canvas);
        var music = Make<AudioSource>("MusicSource", Vector3.zero).gameObject;
        music.tag = "MusicSource";
        music.AddComponent<MusicSource>();
    }

    public static void Settings()
    {
        var canvas = Make<AudioSource>("Canvas", Vector3.zero).transform;
        var menu = canvas.gameObject.AddComponent<SettingsMenu>();
        menu.title = Label("Title", canvas).GetComponent<RectTransform>();
        menu.screenShakeMenu = Row("ScreenShake", canvas);
        menu.flipLevelMenu = Row("FlipLevel", canvas);
        menu.soundsMenu = Row("Sounds", canvas);
        menu.musicMenu = Row("Music", canvas);
        menu.backButton = Button("Back", canvas);
        menu.creditButton = Button("Info", canvas);
        var info = Panel("InfoCanvas", canvas);
        Panel("Panel", info);
        menu.infoCanvas = info.gameObject;
        menu.infoText = Label("InfoText", info);
        menu.closeInfoButton = Button("Close", info);
        info.gameObject.SetActive(false);
    }

    public static void LevelSelect()
    {
        var content = Panel("Content", Make<ScrollRect>("Scroll View", Vector3.zero).transform);
        var levels = Panel("Levels", content);
        levels.gameObject.AddComponent<AudioSource>();
        var template = Button("LevelButton", levels);
        template.gameObject.AddComponent<Button>();
        template.gameObject.AddComponent<LevelSelectButton>();
        Label("Text", template);
        for (int i = 1; i <= 3; i++) Panel("Medal" + i, template).gameObject.SetActive(false);
        var menu = levels.gameObject.AddComponent<LevelSelectMenu>();
        menu.levelPrefab = template.gameObject;
        menu.numberOfLevels = 10;
    }
}
