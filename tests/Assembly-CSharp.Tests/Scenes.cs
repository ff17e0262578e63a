/*
 * Builds every scene of the game from code, so the tests can load, reload and drive scenes without
 * scene files. Start resets the host and the static game flags, registers one builder per build
 * index, and loads the requested index. The other helpers act on the loaded scene: they find
 * objects by name or path, read the sounds played, and press, move and release the mouse one frame
 * at a time. Tests run serially because scene and game state live in statics shared by every test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Level;

// The engine stand-in keeps its state in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part for the tests: the build list with a builder for each scene (level n is the example's
/// level), a fresh engine and game state for each test, and the mouse.
/// </summary>
public static class Scenes
{
    /// <summary>Loads a scene of the build list, with extra objects, or another builder in its place.</summary>
    public static void Start(int buildIndex, Action extra = null, Action build = null)
    {
        // The host is reset first so no objects, scenes or input from an earlier test survive into
        // this one.
        Host.Reset();
        // The Variables flags are static and would otherwise carry over from the previous test, so
        // each is put back to a known starting value before any builder runs.
        Variables.GamePaused = Variables.PlayerIsDead = Variables.PlayerIsFiring = Variables.PlayerHasFired = false;
        Variables.isTutorial = false;
        Variables.CameraLocked = true;
        Variables.shotsTaken = 0;
        // The array position is the build index: 0 main menu, 1 level select, 2 settings, 3
        // tutorial, and 4 to 6 three copies of level 1.
        Action[] builders = { MenuScenes.MainMenu, MenuScenes.LevelSelect, MenuScenes.Settings, TutorialScene.Build, Level.Build, Level.Build, Level.Build };
        // The replacement stays in the list, so a later reload of the same index, for example a
        // restart, builds the replacement again.
        builders[buildIndex] = build ?? builders[buildIndex];
        // Indices 0 to 3 take their names from Level.Names, and the rest are named "Level 1 - "
        // plus index minus 3, so index 4 is "Level 1 - 1". The extra action is chained after the
        // builder of the loaded index only, so it runs once the builder's objects exist and runs
        // again if that scene reloads.
        Host.Scenes(builders.Select((build, i) => (i < 4 ? Level.Names[i] : "Level 1 - " + (i - 3), i == buildIndex ? build + extra : build)).ToArray());
        Host.Load(buildIndex);
    }

    /// <summary>Level 1, run until the sounds are on and the camera has reached the ball.</summary>
    public static void Play(Action extra = null)
    {
        Start(4, extra);
        // Only index 4, the first level 1 copy, is used, and 1.6 seconds of play pass before the
        // test takes over.
        Host.Run(1.6f);
    }

    /// <summary>
    /// Searches active objects only, and throws if no object has that name.
    /// </summary>
    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>An object by its path of names, found also when inactive.</summary>
    public static GameObject Path(string path)
    {
        var names = path.Split('/');
        var t = GameObject.Find(names[0]).transform;
        foreach (var name in names.Skip(1)) t = t.Cast<Transform>().First(c => c.name == name);
        return t.gameObject;
    }

    /// <summary>
    /// Returns the clip names in the order the source played them, and reads the Essentials source
    /// unless another name is given.
    /// </summary>
    public static string[] Played(string name = "Essentials") => Get<AudioSource>(name).played.Select(p => p.clip.name).ToArray();

    /// <summary>
    /// A fresh lookup on each read, so it follows the ball while it moves.
    /// </summary>
    public static Vector3 Player => GameObject.Find("Player").transform.position;

    /// <summary>
    /// Converts both world points to screen points and runs a frame after each of the press, the
    /// move and the release, so scripts see each change in its own Update. With release false, the
    /// button stays down, which lets a test inspect the aim before letting go.
    /// </summary>
    public static void Drag(Vector3 from, Vector3 to, bool release = true)
    {
        Host.Press(Host.ToScreen(from));
        Host.Frame();
        Host.Move(Host.ToScreen(to));
        Host.Frame();
        if (!release) return;
        Host.Release();
        Host.Frame();
    }

    /// <summary>
    /// The pull is in world units, relative to the ball. For example, a pull of (0, -2) drags from
    /// the ball to two units below it.
    /// </summary>
    public static void Shoot(Vector2 pull, bool release = true) => Drag(Player, Player + (Vector3)pull, release);
}

/// <summary>The menu scenes as the game's would be: their objects, with the fields the scenes set.</summary>
public static class MenuScenes
{
    /// <summary>
    /// A panel with an Image, with no Button component; callers that need one add it.
    /// </summary>
    public static RectTransform Button(string name, Transform parent)
    {
        var rect = Panel(name, parent);
        rect.gameObject.AddComponent<Image>();
        return rect;
    }

    /// <summary>
    /// Creates a panel holding a Toggle plus a Checkbox child and a Label child.
    /// </summary>
    static RectTransform Row(string name, Transform parent)
    {
        var row = Panel(name, parent);
        row.gameObject.AddComponent<Toggle>();
        Panel("Checkbox", row);
        Label("Label", row);
        return row;
    }

    /// <summary>
    /// The canvas object carries both the menu script and an AudioSource. Its three materials are
    /// pure red, green and blue.
    /// </summary>
    public static void MainMenu()
    {
        var canvas = Make<AudioSource>("Canvas", Vector3.zero).transform;
        var menu = canvas.gameObject.AddComponent<MainMenuButtons>();
        menu.materials = new List<Material> { new Material { color = new Color(1, 0, 0) }, new Material { color = new Color(0, 1, 0) }, new Material { color = new Color(0, 0, 1) } };
        menu.title = Label("Title", canvas).GetComponent<RectTransform>();
        menu.playButton = Button("Play", canvas);
        // Each of Play, Settings and Exit gets an Image child, which is stored in a separate
        // field. Rate gets none.
        menu.playImage = Panel("Image", menu.playButton);
        menu.settingsButton = Button("Settings", canvas);
        menu.settingsImage = Panel("Image", menu.settingsButton);
        menu.exitButton = Button("Exit", canvas);
        menu.exitImage = Panel("Image", menu.exitButton);
        menu.showLoveButton = Button("Rate", canvas);
        var music = Make<AudioSource>("MusicSource", Vector3.zero).gameObject;
        // Tagged as well as named, so code that looks the music up by tag finds it.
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
        // The info panel is built under the canvas and then switched off, so the settings scene
        // opens without it.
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
        // One level button built with Button, LevelSelectButton, a Text label and three hidden
        // medals. It is stored as levelPrefab, and the menu uses it with numberOfLevels set to 10.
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

/// <summary>The tutorial scenes: level 1's objects with the interactive tutorial, or the scripted one.</summary>
public static class TutorialScene
{
    public static void Build()
    {
        // Builds level 1 first, because the steps below look up Essentials, Player, Goal and
        // LockButton and throw if any of them is missing.
        Level.Build();
        GameObject.Find("Essentials").GetComponent<VariablesSet>().isTutorial = true;
        GameObject.Find("Player").GetComponent<PlayerMovement>().tutorial = true;
        var tutorial = Make<TutorialPlayable>("TutorialCanvas", Vector3.zero);
        tutorial.tutorialText = Label("TutorialText", tutorial.transform);
        tutorial.tutorialTextTransform = tutorial.tutorialText.GetComponent<RectTransform>();
        tutorial.goal = GameObject.Find("Goal");
        tutorial.LockImage = GameObject.Find("LockButton").GetComponent<Image>();
    }

    static RectTransform TextButton(string name, Transform parent)
    {
        var button = Panel(name, parent);
        Label("Text", button);
        return button;
    }

    /// <summary>
    /// Builds its own minimal scene instead of calling Level.Build. The camera sits at z = -20 and
    /// carries the MainCamera tag, which is what Camera.main finds.
    /// </summary>
    public static void Scripted()
    {
        var camera = Make<Camera>("Main Camera", new Vector3(0, 0, -20));
        camera.gameObject.tag = "MainCamera";
        camera.gameObject.AddComponent<CameraMovement>().speed = 2;
        Make<EventSystem>("EventSystem", Vector3.zero);
        Make<Transform>("Goal", new Vector3(0, 6, 0));
        var player = Make<Rigidbody2D>("Player", Vector3.zero).gameObject;
        player.AddComponent<CircleCollider2D>();
        player.AddComponent<LineRenderer>().materials = new[] { new Material() };
        new GameObject("BackgroundCircle");

        var canvas = Make<Canvas>("Canvas", Vector3.zero).transform;
        // The Tutorial script sits on the camera, and its hand emitter and particles sit under the
        // hand and the ball.
        var tutorial = camera.gameObject.AddComponent<Tutorial>();
        tutorial.tutorialText = Label("TutorialText", canvas);
        tutorial.tutorialTextTransform = tutorial.tutorialText.GetComponent<RectTransform>();
        tutorial.hand = new GameObject("Hand");
        tutorial.handEmitter = Make<ParticleSystem>("HandEmitter", Vector3.zero, tutorial.hand.transform);
        tutorial.particles = Make<ParticleSystem>("Particles", Vector3.zero, player.transform);
        var ui = canvas.gameObject.AddComponent<TutorialUIButtons>();
        ui.speed = 2;
        ui.tutorialText = tutorial.tutorialText.gameObject;
        ui.lockButton = MenuScenes.Button("LockButton", canvas);
        tutorial.lockCamera = ui.lockButton.gameObject;
        ui.LockedSprite = new Sprite { name = "Locked" };
        ui.UnLockedSprite = new Sprite { name = "Unlocked" };
        ui.pauseButton = Panel("PauseButton", canvas).gameObject;
        var pauseMenu = Panel("PauseMenu", canvas);
        ui.pauseMenu = pauseMenu.gameObject;
        ui.PM_resumeButton = TextButton("Resume", pauseMenu);
        ui.PM_restartButton = TextButton("Restart", pauseMenu);
        ui.PM_returnToMenuButton = TextButton("Menu", pauseMenu);
        var endMenu = Panel("EndLevelMenu", canvas);
        ui.endLevelMenu = endMenu.gameObject;
        ui.EM_firstLevelButton = TextButton("FirstLevel", endMenu);
        ui.EM_restartButton = TextButton("Restart", endMenu);
        ui.EM_returnToMenuButton = TextButton("Menu", endMenu);
        // Both menus are built active and switched off only once all their buttons exist, so the
        // scene starts with neither shown.
        pauseMenu.gameObject.SetActive(false);
        endMenu.gameObject.SetActive(false);
    }
}
