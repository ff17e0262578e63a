using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Level;

/// <summary>The tutorial scenes: level 1's objects with the interactive tutorial, or the scripted one.</summary>
public static class TutorialScene
{
    public static void Build()
    {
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
        pauseMenu.gameObject.SetActive(false);
        endMenu.gameObject.SetActive(false);
    }
}
