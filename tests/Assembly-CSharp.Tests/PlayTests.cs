/*
 * Plays the level scene end to end. Play starts it with an optional setup, and Shoot is given a
 * pull vector. Tests then advance time and check ground reactions, the pause, end and death menus,
 * camera follow, drag and shake, and which clip and volume the sound dispatcher picks. Played()
 * yields the clip names heard so far, in order. Clips are named clip0 to clip7, and SoundTests
 * ties each Variables.AudioClips value to its index and volume. The static flags PlayerIsDead,
 * GamePaused and CameraLocked are read or set directly between frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Scenes;

public class GroundTests
{
    /// <summary>
    /// Places a 4-wide ground of the given type at y = 3.5, turns screen shake on and sets the
    /// player's dontParent, all before the scene runs. It then shoots with pull (0, -2) and runs
    /// for the given time, 0.4 s by default.
    /// </summary>
    static GameObject ShootInto(Variables.GroundType type, string layer, float seconds = 0.4f, bool dontParent = false)
    {
        GameObject ground = null;
        Play(() =>
        {
            ground = Level.Ground(type, layer, new Vector3(0, 3.5f, 0), 4);
            GameObject.Find("Player").GetComponent<PlayerMovement>().dontParent = dontParent;
            PlayerPrefs.SetInt("ScreenShake", 1);
        });
        Shoot(new Vector2(0, -2));
        Host.Run(seconds);
        return ground;
    }

    [Fact]
    public void StickyGroundStopsAndHoldsTheBallOnItsPlatform()
    {
        var ground = ShootInto(Variables.GroundType.Sticky, "GroundSticky");
        var body = Get<Rigidbody2D>("Player");
        var camera = Camera.main.GetComponent<CameraMovement>();
        Assert.Equal(Vector2.zero, body.velocity);
        // Sticky ground is expected to zero the velocity, freeze both position axes, shake the
        // camera with decreaseFactor 5 and play clip0, the StickyHit clip.
        Assert.Equal(RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY, body.constraints);
        Assert.InRange(camera.shake, 0.01f, 2);
        Assert.Equal(5, camera.decreaseFactor);
        Assert.Equal("clip0", Played().Last());
        // The player becomes a child of the ground's parent, so moving that parent by 1 unit
        // carries the held ball by the same 1 unit.
        Assert.Same(ground.transform.parent, GameObject.Find("Player").transform.parent);
        var held = Player;
        ground.transform.parent.position += new Vector3(1, 0, 0);
        Host.Run(0.2f);
        Assert.Equal(held + new Vector3(1, 0, 0), Player);
    }

    [Theory]
    [InlineData(Variables.GroundType.Slide, "Ground", "clip1")]
    [InlineData(Variables.GroundType.Bounce, "GroundBounce", "clip6")]
    public void SlideAndBounceGroundPlayTheirSounds(Variables.GroundType type, string layer, string clip)
    {
        var ground = ShootInto(type, layer);
        Assert.Equal(clip, Played().Last());
        // Slide ground parents the ball to the ground's parent in the same way, while bounce
        // ground leaves it unparented.
        Assert.Same(type == Variables.GroundType.Slide ? ground.transform.parent : null, GameObject.Find("Player").transform.parent);
    }

    [Fact]
    public void SlideGroundDoesNotParentWithDontParent()
    {
        // dontParent keeps the slide sound but skips the parenting.
        ShootInto(Variables.GroundType.Slide, "Ground", dontParent: true);
        Assert.Equal("clip1", Played().Last());
        Assert.Null(GameObject.Find("Player").transform.parent);
    }

    [Fact]
    public void DamageGroundKillsOnceAndOpensTheDeathMenu()
    {
        ShootInto(Variables.GroundType.Damage, "GroundDamage");
        var player = GameObject.Find("Player");
        Assert.True(Variables.PlayerIsDead);
        Assert.False(player.GetComponent<SpriteRenderer>().enabled);
        Assert.False(player.GetComponent<Rigidbody2D>().simulated);
        Assert.False(player.GetComponent<CircleCollider2D>().enabled);
        var pieces = GameObject.Find("PlayerPieces(Clone)").transform.Cast<Transform>().ToArray();
        Assert.Equal(10, pieces.Length);
        // All ten pieces get the same upward velocity, 17.5 * sqrt(0.2) ≈ 7.83.
        Assert.All(pieces, p => Assert.Equal(new Vector2(0, 17.5f * Mathf.Sqrt(0.2f)), p.GetComponent<Rigidbody2D>().velocity));
        // Clip3, the PlayerDied clip, must play exactly once.
        Assert.Single(Played(), "clip3");
        Assert.Equal(60, Camera.main.GetComponent<CameraMovement>().decreaseFactor);
        Assert.InRange(Camera.main.GetComponent<CameraMovement>().shake, 1, 20);
        // The death menu is still hidden straight after the hit and only appears by 1.5 s later.
        Assert.False(Path("Canvas/PauseMenu").activeSelf);

        Host.Run(1.5f);
        // Only one PlayerPieces clone exists after the wait, so the death ran once.
        Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), o => o.name == "PlayerPieces(Clone)");
        Assert.True(Path("Canvas/PauseMenu").activeSelf);
        Assert.False(Path("Canvas/PauseMenu/Resume").activeSelf);
        // The death menu hides Resume and moves Restart to y = 1920 / 6 * 2 = 640.
        Assert.Equal(new Vector2(0, 1920 / 6 * 2), Path("Canvas/PauseMenu/Restart").GetComponent<RectTransform>().anchoredPosition);
    }
}

public class LevelMenuTests
{
    [Fact]
    public void StartShowsTheStoredBestTimeAndNextGoalOnBothMenus()
    {
        Play(() => PlayerPrefs.SetFloat("Level1", 1.5f));
        foreach (var menu in new[] { "PauseMenu", "EndLevelMenu" })
        {
            // A stored time of 1.5 for Level1 is formatted with two decimals on both menus, with
            // the next goal shown as 1.00.
            Assert.Equal("Best Time: 1.50", Path("Canvas/" + menu + "/BestTime").GetComponent<Text>().text);
            Assert.Equal("Next Goal: 1.00", Path("Canvas/" + menu + "/GoalTime").GetComponent<Text>().text);
        }
    }

    [Fact]
    public void PauseFreezesTheBallAndResumeBringsTheCameraBack()
    {
        Play();
        var ui = Get<UIButtons>("Canvas");
        Shoot(new Vector2(0, -2));
        Host.Run(0.1f);
        ui.PauseMenu();
        Assert.True(Variables.GamePaused);
        Assert.True(ui.pauseMenu.activeSelf);
        Assert.False(ui.pauseButton.activeSelf);
        var held = Player;
        Host.Run(0.6f);
        // While paused, the ball does not move during 0.6 s of simulation and the background
        // circle is expanded to scale 100.
        Assert.Equal(held, Player);
        Assert.Equal(Vector3.one * 100, GameObject.Find("BackgroundCircle").transform.localScale);

        Camera.main.transform.position = new Vector3(9, 9, -20);
        ui.Resume();
        Assert.True(Get<Rigidbody2D>("Player").simulated);
        // Resume puts the camera on the held ball at z = -20 straight away, but GamePaused stays
        // true until the circle has closed over the next 0.4 s.
        Assert.Equal(held - new Vector3(0, 0, 20), Camera.main.transform.position);
        Assert.True(Variables.GamePaused);
        Host.Run(0.4f);
        Assert.Equal(Vector3.zero, GameObject.Find("BackgroundCircle").transform.localScale);
        Assert.False(ui.pauseMenu.activeSelf);
        Assert.False(Variables.GamePaused);
        // One clip2 (PlayerMoving) from the shot, then one clip5 (UIMenu) each for pause and
        // resume.
        Assert.Equal(new[] { "clip2", "clip5", "clip5" }, Played());

        // Resuming only 0.06 s into the pause is still expected to finish closed and unpaused.
        ui.PauseMenu();
        Host.Run(0.06f);
        ui.Resume();
        Host.Run(0.4f);
        Assert.Equal(Vector3.zero, GameObject.Find("BackgroundCircle").transform.localScale);
        Assert.False(ui.pauseMenu.activeSelf);
        Assert.False(Variables.GamePaused);
    }

    [Theory]
    [InlineData("RestartLevel", 4)]
    [InlineData("NextLevel", 5)]
    [InlineData("MainMenu", 0)]
    public void MenuButtonsLoadTheirScene(string button, int buildIndex)
    {
        Play();
        var ui = Get<UIButtons>("Canvas");
        ui.PauseMenu();
        Host.Frame();
        // The button's public method is invoked by name. After the load a new UIButtons exists,
        // and only RestartLevel is expected to clear GamePaused.
        typeof(UIButtons).GetMethod(button).Invoke(ui, null);
        Host.Frame();
        Assert.Equal(buildIndex, SceneManager.GetActiveScene().buildIndex);
        Assert.NotSame(ui, GameObject.Find("Canvas").GetComponent<UIButtons>());
        Assert.Equal(button == "RestartLevel", !Variables.GamePaused);
    }

    [Fact]
    public void LockToggleSwapsTheSpriteAndRelockingFollowsTheBall()
    {
        Play();
        var ui = Get<UIButtons>("Canvas");
        // The camera starts locked, so the first toggle unlocks it. Relocking sets startMove again
        // so the camera goes back to the ball.
        ui.LockCameraMovement();
        Assert.False(Variables.CameraLocked);
        Assert.Equal("Unlocked", ui.lockButton.GetComponent<Image>().sprite.name);
        Camera.main.GetComponent<CameraMovement>().startMove = false;
        Host.Frame();
        ui.LockCameraMovement();
        Assert.True(Variables.CameraLocked);
        Assert.Equal("Locked", ui.lockButton.GetComponent<Image>().sprite.name);
        Assert.True(Camera.main.GetComponent<CameraMovement>().startMove);
        Assert.Equal(new[] { "clip5", "clip5" }, Played());
    }
}

public class CameraTests
{
    /// <summary>
    /// A screen point well away from the ball and buttons, used to drag the background rather than
    /// aim.
    /// </summary>
    static readonly Vector3 background = new Vector3(540, 1500);

    [Fact]
    public void OpensOnTheGoalThenFollowsTheBall()
    {
        Start(4);
        Host.Frame();
        // The camera opens at (0, 6) and stays there for 0.9 s, then is back on the ball at the
        // origin by 1.6 s.
        Assert.Equal(new Vector3(0, 6, -20), Camera.main.transform.position);
        Host.Run(0.9f);
        Assert.Equal(new Vector3(0, 6, -20), Camera.main.transform.position);
        Host.Run(0.7f);
        Assert.Equal(new Vector3(0, 0, -20), Camera.main.transform.position);
    }

    [Fact]
    public void UnlockedDragMovesTheViewAgainstTheFingerAndATapReturnsIt()
    {
        Play();
        Variables.CameraLocked = false;
        Host.Press(background);
        Host.Frame();
        Host.Move(background + new Vector3(192, -96));
        Host.Frame();
        // A finger move of (192, -96) pixels moves the view by (-1, 0.5), against the finger at
        // 192 pixels per unit.
        Assert.Equal(new Vector3(-1, 0.5f, -20), Camera.main.transform.position);
        Host.Release();
        Host.Frame();
        Host.PointerOverUI = true;
        Host.Press(background);
        Host.Frame();
        Host.Release();
        Host.Frame();
        // A tap over UI is expected to leave startMove false. A later tap off UI brings the camera
        // back to the ball within 1 s.
        Assert.False(Camera.main.GetComponent<CameraMovement>().startMove);
        Host.PointerOverUI = false;
        Host.Press(background);
        Host.Frame();
        Host.Release();
        Host.Run(1);
        Assert.Equal(new Vector3(0, 0, -20), Camera.main.transform.position);
    }

    [Fact]
    public void NoDragWhileLockedOrAiming()
    {
        Play();
        // Starting a drag at the ball aims instead, so unlocking during the aim still leaves the
        // camera in place.
        Drag(Vector3.zero, new Vector3(1, 1, 0) + Player, release: false);
        Variables.CameraLocked = false;
        Host.Frame();
        Assert.Equal(new Vector3(0, 0, -20), Camera.main.transform.position);
        Host.Release();
        Host.Frame();

        // Locked by default, a background drag does not move the camera.
        Play();
        Host.Press(background);
        Host.Frame();
        Host.Move(background + new Vector3(192, 0));
        Host.Frame();
        Assert.Equal(new Vector3(0, 0, -20), Camera.main.transform.position);
    }

    [Fact]
    public void ShakeRunsDownOnlyWhileScreenShakeIsOn()
    {
        Play(() => PlayerPrefs.SetInt("ScreenShake", 1));
        var camera = Camera.main.GetComponent<CameraMovement>();
        camera.shake = 2;
        camera.decreaseFactor = 5;
        Host.Run(0.2f);
        // With screen shake on, shake falls by decreaseFactor per second: 2 - 5 * 0.2 = 1.
        Assert.Equal(1, camera.shake, 3);

        Play();
        camera = Camera.main.GetComponent<CameraMovement>();
        camera.shake = 2;
        Host.Frame();
        // With screen shake off, shake is cleared within one frame.
        Assert.Equal(0, camera.shake);
    }

    [Fact]
    public void AfterDeathCentresBetweenTheTwoPieces()
    {
        Play(() => Level.Ground(Variables.GroundType.Damage, "GroundDamage", new Vector3(0, 3.5f, 0), 4));
        Shoot(new Vector2(0, -2));
        Host.Run(1);
        // Piece and Piece (9) are the first and last of the ten pieces, and the camera centres on
        // their midpoint at z = -20.
        var mid = (GameObject.Find("Piece").transform.position + GameObject.Find("Piece (9)").transform.position) / 2;
        Assert.Equal(mid - new Vector3(0, 0, 20), Camera.main.transform.position);
        // Once a piece is gone, the camera is expected to hold where it is.
        Object.Destroy(GameObject.Find("Piece"));
        Host.Frame();
        var at = Camera.main.transform.position;
        Host.Run(0.1f);
        Assert.Equal(at, Camera.main.transform.position);
    }
}

public class CameraShakeTests
{
    /// <summary>
    /// Sets up a shot with the given pull and screen shake setting, then swaps the camera's
    /// movement for a CameraShake. After moving the camera to (10, 10) and setting shake to 0.5, it
    /// runs one frame.
    /// </summary>
    static CameraShake Shaking(int screenShake, Vector2 pull)
    {
        Play(() =>
        {
            PlayerPrefs.SetInt("ScreenShake", screenShake);
            Level.Ground(Variables.GroundType.Damage, "GroundDamage", new Vector3(0, 3.5f, 0), 4);
        });
        Shoot(pull);
        Host.Run(0.5f);
        Camera.main.GetComponent<CameraMovement>().enabled = false;
        var shake = Camera.main.gameObject.AddComponent<CameraShake>();
        Host.Frame();
        Camera.main.transform.position = new Vector3(10, 10, -20);
        shake.shake = 0.5f;
        Host.Frame();
        return shake;
    }

    [Fact]
    public void PullsTheCameraTowardTheBallAndCountsDown()
    {
        var shake = Shaking(1, new Vector2(0.5f, 0));
        // After one frame shake drops from 0.5 to 0.48, and the camera lies within 0.36 of the
        // halfway point between (10, 10) and its ball target.
        Assert.Equal(0.48f, shake.shake, 4);
        var target = Player - new Vector3(0, 0, 20);
        Assert.InRange(Vector3.Distance(Camera.main.transform.position, (new Vector3(10, 10, -20) + target) / 2), 0, 0.36f);
    }

    [Fact]
    public void AfterDeathPullsTowardThePiecesAndWithoutScreenShakeStays()
    {
        var shake = Shaking(1, new Vector2(0, -2));
        var mid = (GameObject.Find("Piece").transform.position + GameObject.Find("Piece (9)").transform.position) / 2;
        // After death the pull target is the midpoint of the first and last piece, again reached
        // about halfway in one frame.
        Assert.InRange(Vector3.Distance(Camera.main.transform.position, (new Vector3(10, 10, -20) + mid - new Vector3(0, 0, 20)) / 2), 0, 0.36f);

        shake = Shaking(0, new Vector2(0.5f, 0));
        // With screen shake off, shake is zeroed and the camera is not moved.
        Assert.Equal(0, shake.shake);
        Assert.Equal(new Vector3(10, 10, -20), Camera.main.transform.position);
    }
}

public class SoundTests
{
    [Fact]
    public void SilentForTheFirstSecondThenOneClipPer10Ms()
    {
        Start(4);
        var sounds = Get<VariablesSet>("Essentials");
        Host.Run(0.9f);
        // At 0.9 s sounds are still dropped. At 1.1 s StickyHit plays, and a GoalHit at the same
        // moment falls inside the 10 ms gap and is dropped.
        sounds.GetAudioClip(Variables.AudioClips.GoalHit);
        Host.Run(0.2f);
        sounds.GetAudioClip(Variables.AudioClips.StickyHit);
        sounds.GetAudioClip(Variables.AudioClips.GoalHit);
        Assert.Equal(new[] { ("clip0", 0.8f) }, Get<AudioSource>("Essentials").played.Select(p => (p.clip.name, p.volume)));
    }

    [Theory]
    [InlineData(Variables.AudioClips.StickyHit, 0, 0.8f)]
    [InlineData(Variables.AudioClips.SlideHit, 1, 1)]
    [InlineData(Variables.AudioClips.BounceHit, 6, 0.8f)]
    [InlineData(Variables.AudioClips.TeleportHit, 7, 1)]
    [InlineData(Variables.AudioClips.PlayerMoving, 2, 1)]
    [InlineData(Variables.AudioClips.PlayerDied, 3, 1)]
    [InlineData(Variables.AudioClips.GoalHit, 4, 1)]
    [InlineData(Variables.AudioClips.UIMenu, 5, 1)]
    public void EachEventPlaysItsClipAtItsVolume(Variables.AudioClips clip, int index, float volume)
    {
        Play();
        Get<VariablesSet>("Essentials").GetAudioClip(clip);
        Assert.Equal(new[] { ("clip" + index, volume) }, Get<AudioSource>("Essentials").played.Select(p => (p.clip.name, p.volume)));
    }

    [Fact]
    public void MutedSoundsPlayNothingAndTheTutorialFlagIsCopiedAtAwake()
    {
        Play(() =>
        {
            // MuteSounds 2 silences sounds just as 1 does. The tutorial flag set on the component
            // before the scene runs is expected on the static Variables.isTutorial.
            PlayerPrefs.SetInt("MuteSounds", 2);
            GameObject.Find("Essentials").GetComponent<VariablesSet>().isTutorial = true;
        });
        Assert.True(Variables.isTutorial);
        Get<VariablesSet>("Essentials").GetAudioClip(Variables.AudioClips.UIMenu);
        Assert.Empty(Played());
    }
}
