using System;
using System.Linq;
using UnityEngine;
using Xunit;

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
        Host.Reset();
        Variables.GamePaused = Variables.PlayerIsDead = Variables.PlayerIsFiring = Variables.PlayerHasFired = false;
        Variables.isTutorial = false;
        Variables.CameraLocked = true;
        Variables.shotsTaken = 0;
        Action[] builders = { MenuScenes.MainMenu, MenuScenes.LevelSelect, MenuScenes.Settings, TutorialScene.Build, Level.Build, Level.Build, Level.Build };
        builders[buildIndex] = build ?? builders[buildIndex];
        Host.Scenes(builders.Select((build, i) => (i < 4 ? Level.Names[i] : "Level 1 - " + (i - 3), i == buildIndex ? build + extra : build)).ToArray());
        Host.Load(buildIndex);
    }

    /// <summary>Level 1, run until the sounds are on and the camera has reached the ball.</summary>
    public static void Play(Action extra = null)
    {
        Start(4, extra);
        Host.Run(1.6f);
    }

    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>An object by its path of names, found also when inactive.</summary>
    public static GameObject Path(string path)
    {
        var names = path.Split('/');
        var t = GameObject.Find(names[0]).transform;
        foreach (var name in names.Skip(1)) t = t.Cast<Transform>().First(c => c.name == name);
        return t.gameObject;
    }

    public static string[] Played(string name = "Essentials") => Get<AudioSource>(name).played.Select(p => p.clip.name).ToArray();

    public static Vector3 Player => GameObject.Find("Player").transform.position;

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

    public static void Shoot(Vector2 pull, bool release = true) => Drag(Player, Player + (Vector3)pull, release);
}
