/*
 * Drives the main menu, settings, music and level select scenes. Each test calls Start with a
 * scene index and an optional setup action that seeds PlayerPrefs, then advances the host with
 * Frame or Run. It then finds components by object name with Get and checks layout, stored
 * preferences, sound playback and the active scene. Every check of the active scene comes after a
 * Host.Frame or Host.Run that follows the call starting the load. Layout expectations are written
 * as integer fractions of 1920.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Scenes;

public class MainMenuTests
{
    [Fact]
    public void StartLaysOutTheMenuAndEachButtonClicksThrough()
    {
        // Scene 0 is the main menu: LevelMenuTests loads build index 0 from its MainMenu button.
        // One frame runs before any layout field is read.
        Start(0);
        Host.Frame();
        var menu = Get<MainMenuButtons>("Canvas");
        // Integer division gives a font size of 1920 / 5 = 384 and a title height of 1920 / 6 * 4
        // = 320 * 4 = 1280.
        Assert.Equal(1920 / 5, menu.title.GetComponent<Text>().fontSize);
        Assert.Equal(new Vector2(0, 1920 / 6 * 4), menu.title.anchoredPosition);
        Assert.Equal(new Vector2(540, 240), menu.playButton.sizeDelta);
        // Play, settings and exit are expected to take the colours of materials 0, 1 and 2, in
        // that order.
        Assert.Equal(new[] { menu.materials[0].color, menu.materials[1].color, menu.materials[2].color },
            new[] { menu.playButton, menu.settingsButton, menu.exitButton }.Select(b => b.GetComponent<Image>().color));

        // The canvas source is stopped before each handler, so isPlaying afterwards shows that
        // this click, and not an earlier one, played the click sound.
        foreach (var click in new System.Action[] { menu.RateUs, menu.ExitGame, menu.SettingSelect, menu.LevelSelect })
        {
            Get<AudioSource>("Canvas").Stop();
            click();
            Assert.True(Get<AudioSource>("Canvas").isPlaying);
        }
        // Only the prefix of the opened URL is compared, so any trailing id passes.
        Assert.StartsWith("https://play.google.com/store/apps/details?id=", Host.OpenedUrl);
        Assert.True(Host.QuitRequested);
        // SettingSelect and LevelSelect were both called before this frame. The later call,
        // LevelSelect, is expected to decide the loaded scene.
        Host.Frame();
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);

        // A fresh main menu checks SettingSelect on its own, because its load was overtaken by
        // LevelSelect above.
        Start(0);
        Get<MainMenuButtons>("Canvas").SettingSelect();
        Host.Frame();
        Assert.Equal("Settings", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NoClickSoundWhileSoundsAreMuted()
    {
        // MuteSounds is seeded in the setup action, before the first frame runs the menu, so the
        // click below must stay silent.
        Start(0, () => PlayerPrefs.SetInt("MuteSounds", 1));
        Host.Frame();
        Get<MainMenuButtons>("Canvas").ExitGame();
        Assert.False(Get<AudioSource>("Canvas").isPlaying);
    }
}

public class SettingsTests
{
    /// <summary>
    /// Seeds ScreenShake 1 and FlipLevel 2, then reaches the settings scene through the main menu
    /// rather than starting it directly. It returns the SettingsMenu one frame after the load, and
    /// the tests treat that point as after Awake but before Start.
    /// </summary>
    static SettingsMenu OpenSettings()
    {
        Start(0, () => { PlayerPrefs.SetInt("ScreenShake", 1); PlayerPrefs.SetInt("FlipLevel", 2); });
        Host.Frame();
        Get<MainMenuButtons>("Canvas").SettingSelect();
        Host.Frame();
        return Get<SettingsMenu>("Canvas");
    }

    [Fact]
    public void AwakeShowsTheStoredSettingsAndSettersWaitForStart()
    {
        var menu = OpenSettings();
        // Only ScreenShake, stored as 1, shows as on. FlipLevel stored as 2 and the unset sound
        // and music keys all show as off.
        Assert.Equal(new[] { true, false, false, false },
            new[] { menu.screenShakeMenu, menu.flipLevelMenu, menu.soundsMenu, menu.musicMenu }.Select(r => r.GetComponent<Toggle>().isOn));
        // A setter called before the menu's Start frame is expected to change nothing: ScreenShake
        // stays 1 and no click plays.
        menu.SetScreenShake();
        Assert.Equal(1, PlayerPrefs.GetInt("ScreenShake"));
        Assert.False(Get<AudioSource>("Canvas").isPlaying);

        Host.Frame();
        // Integer division gives a title size of 1920 / 6 = 320 and a music row height of 1920 / 9
        // * 2 = 213 * 2 = 426.
        Assert.Equal(1920 / 6, menu.title.GetComponent<Text>().fontSize);
        Assert.Equal(new Vector2(0, 1920 / 9 * 2), menu.musicMenu.anchoredPosition);
        menu.SetScreenShake();
        menu.SetLevelFlip();
        menu.SetSounds();
        // Once started, each setter flips its key: ScreenShake goes from 1 to 0, FlipLevel from 2
        // to 0, and MuteSounds from unset to 1.
        Assert.Equal(new[] { 0, 0, 1 }, new[] { "ScreenShake", "FlipLevel", "MuteSounds" }.Select(PlayerPrefs.GetInt));
        Assert.True(Get<AudioSource>("Canvas").isPlaying);
        menu.SetSounds();
        Assert.Equal(0, PlayerPrefs.GetInt("MuteSounds"));
    }

    [Fact]
    public void SetMusicStopsAndRestartsTheMusicAndInfoAndBackWork()
    {
        var menu = OpenSettings();
        // The extra frame lets the menu start, since setters are ignored before that.
        Host.Frame();
        // MuteMusic 1 is expected to stop the source on the MusicSource object, and setting it
        // back is expected to start it again.
        menu.SetMusic();
        Assert.Equal(1, PlayerPrefs.GetInt("MuteMusic"));
        Assert.False(Get<AudioSource>("MusicSource").isPlaying);
        menu.SetMusic();
        Assert.True(Get<AudioSource>("MusicSource").isPlaying);

        // ShowInfo toggles the info canvas, so two calls return it to hidden.
        menu.ShowInfo();
        Assert.True(menu.infoCanvas.activeSelf);
        menu.ShowInfo();
        Assert.False(menu.infoCanvas.activeSelf);
        menu.ToMainMenu();
        Host.Frame();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }
}

public class MusicTests
{
    [Fact]
    public void OneMusicSourcePlaysThroughSceneLoads()
    {
        Start(0);
        Host.Frame();
        Assert.True(Get<AudioSource>("MusicSource").isPlaying);
        Get<MainMenuButtons>("Canvas").SettingSelect();
        Host.Frame();
        Get<SettingsMenu>("Canvas").ToMainMenu();
        Host.Run(0.1f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // After the round trip back to the main menu, exactly one MusicSource-tagged object should
        // exist and still be playing. A second main menu load must not add a copy.
        Assert.Single(GameObject.FindGameObjectsWithTag("MusicSource"));
        Assert.True(Get<AudioSource>("MusicSource").isPlaying);
    }

    [Fact]
    public void MutedMusicDoesNotPlay()
    {
        Start(0, () => PlayerPrefs.SetInt("MuteMusic", 1));
        Host.Frame();
        Assert.False(Get<AudioSource>("MusicSource").isPlaying);
    }
}

public class LevelSelectTests
{
    /// <summary>
    /// Stores times for Level1 to Level3 and the sound mute flag, starts scene 1, and returns the
    /// children of Levels in hierarchy order.
    /// </summary>
    static Transform[] OpenLevelSelect(int muteSounds = 0)
    {
        Start(1, () =>
        {
            PlayerPrefs.SetFloat("Level1", 0.9f);
            PlayerPrefs.SetFloat("Level2", 3.5f);
            PlayerPrefs.SetFloat("Level3", 2f);
            PlayerPrefs.SetInt("MuteSounds", muteSounds);
        });
        Host.Frame();
        return GameObject.Find("Levels").transform.Cast<Transform>().ToArray();
    }

    [Fact]
    public void ShowsEachFinishedLevelWithItsMedalsThenTwoMore()
    {
        var buttons = OpenLevelSelect();
        // With three recorded levels, buttons run from the tutorial through Level5, two past the
        // last recorded one.
        Assert.Equal(new[] { "Level0", "Level1", "Level2", "Level3", "Level4", "Level5" }, buttons.Select(b => b.name));
        Assert.Equal(new[] { "Tutorial", "1", "2", "3", "4", "5" }, buttons.Select(b => b.GetChild(0).GetComponent<Text>().text));
        // Children 1 to 3 of a button are its medals. Level1 at 0.9 shows 3, Level2 at 3.5 shows
        // 2, Level3 at 2 shows 1, and unrecorded levels show none.
        Assert.Equal(new[] { 0, 3, 2, 1, 0, 0 }, buttons.Select(b => Enumerable.Range(1, 3).Count(i => b.GetChild(i).gameObject.activeSelf)));
        // Buttons sit three to a row at x = -270, 0 and 270.
        Assert.Equal(new[] { -270f, 0, 270, -270, 0, 270 }, buttons.Select(b => ((RectTransform)b).anchoredPosition.x));
        Assert.Equal(new Vector2(-60, -36), buttons[1].GetChild(1).GetComponent<RectTransform>().anchoredPosition);
        // Level4, the first unrecorded level, can still be clicked. Level5 cannot.
        Assert.Equal(new[] { true, true, true, true, true, false }, buttons.Select(b => b.GetComponent<Button>().interactable));
        Assert.Equal(0, Get<ScrollRect>("Scroll View").verticalNormalizedPosition);
    }

    [Fact]
    public void ClickingALevelPlaysTheClickAndLoadsItsBuildIndex()
    {
        // The third button is Level2, and it is expected to load build index 5.
        OpenLevelSelect()[2].GetComponent<LevelSelectButton>().goToLevel();
        Assert.True(Get<AudioSource>("Levels").isPlaying);
        Host.Frame();
        Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);

        // With sounds muted, the same click is expected to start no sound.
        OpenLevelSelect(muteSounds: 1)[2].GetComponent<LevelSelectButton>().goToLevel();
        Assert.False(Get<AudioSource>("Levels").isPlaying);
    }
}
