/*
 * Builds the level-one scene in code: a camera, an event system, a sound holder, a prefab of ten
 * player pieces, the player with its movement settings, a touch area, one sticky platform, a
 * canvas whose pause and end menus are wired into UIButtons, and a goal wired to the canvas's
 * texts. Make, Panel, Label and Ground are small factories that Build calls, and Mask turns layer
 * names into a bit mask through LayerMask.NameToLayer. Order inside Build matters wherever a later
 * object is handed an earlier one, such as the pieces given to PlayerMovement or the texts given
 * to GoalScript.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part for one level: makes the objects that level 1's scene holds, with the fields that
/// the scene sets, through the engine stand-in. Scenes are not written as files.
/// </summary>
public static class Level
{
    /// <summary>The build list's names; level n is at build index 3 + n.</summary>
    public static readonly string[] Names = { "MainMenu", "LevelSelect", "Settings", "Tutorial", "Level 1 - 1" };

    /// <summary>
    /// ORs one bit per named layer. For example, if "Ground" maps to layer 8 and "GroundSticky" to
    /// layer 9, the mask is 256 | 512 = 768. An empty list gives 0, a mask that matches no layer.
    /// </summary>
    public static int Mask(params string[] layers)
    {
        int mask = 0;
        foreach (var layer in layers) mask |= 1 << LayerMask.NameToLayer(layer);
        return mask;
    }

    /// <summary>
    /// Parents the new object before setting its position, so the position stays a world position.
    /// It returns a T the object already has (a Transform, for instance) rather than adding a
    /// second one.
    /// </summary>
    public static T Make<T>(string name, Vector3 position, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.position = position;
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// With withIcon, a child panel named "Icon" is added, so every button panel made this way
    /// carries one child.
    /// </summary>
    public static RectTransform Panel(string name, Transform parent, bool withIcon = false)
    {
        var rect = new GameObject(name).AddComponent<RectTransform>();
        rect.SetParent(parent);
        if (withIcon) Panel("Icon", rect);
        return rect;
    }

    public static Text Label(string name, Transform parent) => Panel(name, parent).gameObject.AddComponent<Text>();

    /// <summary>A platform as FixPlatforms leaves it: the root, and a box of the ground's layer under it.</summary>
    public static GameObject Ground(Variables.GroundType type, string layer, Vector3 position, float width)
    {
        // The root carries FixPlatforms and the ground type, while the child box carries the
        // layer, the collider and the sprite. Layer checks therefore hit the child, and only the
        // box's x scale sets the width. The box, not the root, is returned.
        var platform = Make<FixPlatforms>("Ground" + type, position);
        platform.groundType = type;
        var box = Make<BoxCollider2D>("Rectangle", position, platform.transform);
        box.transform.localScale = new Vector3(width, 1, 1);
        box.gameObject.layer = LayerMask.NameToLayer(layer);
        box.gameObject.AddComponent<SpriteRenderer>();
        return box.gameObject;
    }

    public static void Build()
    {
        var camera = Make<Camera>("Main Camera", new Vector3(0, 0, -20));
        // The tag is what lets Camera.main find this camera.
        camera.gameObject.tag = "MainCamera";
        camera.gameObject.AddComponent<CameraMovement>().speed = 2;
        Make<EventSystem>("EventSystem", Vector3.zero);

        var essentials = Make<AudioSource>("Essentials", Vector3.zero);
        var sounds = essentials.gameObject.AddComponent<VariablesSet>();
        sounds._audio = essentials;
        sounds.audioClips = new List<AudioClip>();
        // Eight named empty clips fill the list that VariablesSet holds; _audio points at the
        // AudioSource on the same object.
        for (int i = 0; i < 8; i++) sounds.audioClips.Add(new AudioClip { name = "clip" + i });

        var pieces = new GameObject("PlayerPieces");
        for (int i = 0; i < 10; i++)
        {
            // Pieces are laid out in rows of three, 0.2 apart: piece i sits at x = (i % 3)·0.2 and
            // y = (i / 3)·0.2 with integer division, so piece 7 is at (0.2, 0.4). Only the first
            // piece is named plain "Piece".
            var piece = Make<Rigidbody2D>(i == 0 ? "Piece" : "Piece (" + i + ")", new Vector3(i % 3 * 0.2f, i / 3 * 0.2f, 0), pieces.transform);
            piece.gameObject.AddComponent<CircleCollider2D>().radius = 0.1f;
            piece.gameObject.AddComponent<KillPlayerPiece>();
        }
        // Marking the parent as a prefab keeps all ten pieces out of the scene; PlayerMovement is
        // handed this marked object below.
        Host.Prefab(pieces);

        var player = Make<Rigidbody2D>("Player", Vector3.zero).gameObject;
        player.AddComponent<CircleCollider2D>();
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<LineRenderer>().materials = new[] { new Material() };
        var movement = player.AddComponent<PlayerMovement>();
        movement.particles = Make<ParticleSystem>("Particles", Vector3.zero, player.transform);
        movement.playerPieces = pieces;
        movement.maxMouseDistance = 2;
        // Three layers count as ground, and the sticky and damage layers get masks of their own;
        // the damage layer is not among the ground layers.
        movement.groundLayers = Mask("Ground", "GroundSticky", "GroundBounce");
        movement.stickyGroundLayer = Mask("GroundSticky");
        movement.damageGroundLayer = Mask("GroundDamage");

        // A trigger collider, so it reports contacts without blocking anything.
        var touchArea = Make<CircleCollider2D>("TouchArea", new Vector3(0, 0, -5));
        touchArea.isTrigger = true;
        touchArea.gameObject.AddComponent<StartShootingScript>();

        // One sticky platform four units wide, its box centred 0.9 below the player's starting
        // point at the origin.
        Ground(Variables.GroundType.Sticky, "GroundSticky", new Vector3(0, -0.9f, 0), 4);
        new GameObject("BackgroundCircle");

        var canvas = Make<Canvas>("Canvas", Vector3.zero).gameObject;
        var ui = canvas.AddComponent<UIButtons>();
        ui.speed = 2;
        ui.essentialsSound = sounds;
        var pauseMenu = Panel("PauseMenu", canvas.transform);
        ui.pauseMenu = pauseMenu.gameObject;
        ui.PM_resumeButton = Panel("Resume", pauseMenu, true);
        ui.PM_restartButton = Panel("Restart", pauseMenu, true);
        ui.PM_returnToMenuButton = Panel("Menu", pauseMenu, true);
        // The time texts are stored as RectTransforms, so any script that needs their Text has to
        // reach it through GetComponent, as the goal's wiring below does.
        ui.PM_bestTimeText = Label("BestTime", pauseMenu).GetComponent<RectTransform>();
        ui.PM_goalTimeText = Label("GoalTime", pauseMenu).GetComponent<RectTransform>();
        var endMenu = Panel("EndLevelMenu", canvas.transform);
        ui.endLevelMenu = endMenu.gameObject;
        ui.EM_nextLevelButton = Panel("Next", endMenu, true);
        ui.EM_restartButton = Panel("Restart", endMenu, true);
        ui.EM_returnToMenuButton = Panel("Menu", endMenu, true);
        ui.EM_bestTimeText = Label("BestTime", endMenu).GetComponent<RectTransform>();
        ui.EM_goalTimeText = Label("GoalTime", endMenu).GetComponent<RectTransform>();
        ui.pauseButton = Panel("PauseButton", canvas.transform).gameObject;
        ui.lockButton = Panel("LockButton", canvas.transform);
        ui.lockButton.gameObject.AddComponent<Image>();
        ui.LockedSprite = new Sprite { name = "Locked" };
        ui.UnLockedSprite = new Sprite { name = "Unlocked" };
        ui.TimeText = Label("TimeText", canvas.transform).GetComponent<RectTransform>();
        // Both menus start hidden; Program treats the end menu becoming active as the sign that
        // the level ended.
        pauseMenu.gameObject.SetActive(false);
        endMenu.gameObject.SetActive(false);

        // The goal marker sits six units above the start, while the Goal object itself is made at
        // the origin.
        Make<GoalPositionScript>("GoalPosition", new Vector3(0, 6, 0));
        var goal = Make<CircleCollider2D>("Goal", Vector3.zero);
        goal.isTrigger = true;
        goal.gameObject.AddComponent<SpriteRenderer>();
        var goalScript = goal.gameObject.AddComponent<GoalScript>();
        goalScript.speed = 1;
        // GoalScript writes into the same Text components that UIButtons holds, reached through
        // the RectTransforms set above, so the canvas must be built before this point.
        goalScript.timeText = ui.TimeText.GetComponent<Text>();
        goalScript.endLevelMenu = endMenu.gameObject;
        goalScript.pauseButton = ui.pauseButton;
        goalScript.bestTimeText = ui.EM_bestTimeText.GetComponent<Text>();
        goalScript.nextGoalText = ui.EM_goalTimeText.GetComponent<Text>();
    }
}
