/*
 * Covers both tutorials. The scripted one plays on its own on a timer, and the interactive one
 * waits for the player at each step. The scripted tests advance game time in fixed steps and check
 * which text is showing, then use the pause, death and end menus. The interactive test performs
 * each prompted action: unlocking the camera, dragging the background, double tapping and
 * shooting. It checks the prompt and the colour highlights after each one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Scenes;

public class ScriptedTutorialTests
{
    [Fact]
    public void TheCoroutineShowsTheTextsDragsTheCameraAndShootsTheBall()
    {
        // The build argument swaps the scripted tutorial in at index 3.
        Start(3, build: TutorialScene.Scripted);
        var text = Get<Text>("TutorialText");
        Host.Run(3.1f);
        Assert.Equal("Next, click and drag on the background.", text.text);
        // While the tutorial moves the camera itself, the camera's follow script is switched off.
        Assert.False(Camera.main.GetComponent<CameraMovement>().enabled);
        var before = Camera.main.transform.position;
        Host.Run(2.5f);
        Assert.NotEqual(before, Camera.main.transform.position);
        Assert.Equal("Double tap to return camera to player", text.text);
        Host.Run(2.6f);
        Assert.Equal("To shoot, click the player and drag in a direction", text.text);
        Host.Run(2);
        Assert.Equal("Try aim for the goal", text.text);
        Assert.True(Variables.PlayerIsFiring);
        Host.Run(1);
        // The tutorial's own shot pulls five units, with a squared length of 25. It uses a factor
        // of 12.5, not level 1's 17.5.
        Assert.Equal(new Vector2(0.6f, 0.8f) * 12.5f * Mathf.Sqrt(25 / 20f), Get<Rigidbody2D>("Player").velocity);
        Assert.Equal(1, Variables.shotsTaken);
        Host.Run(0.5f);
        Assert.Equal("", text.text);
        Assert.Equal(5, Get<ParticleSystem>("HandEmitter").emitted);
    }

    [Fact]
    public void PauseStopsTimeAndResumeRestartsIt()
    {
        Start(3, () => Variables.CameraLocked = false, TutorialScene.Scripted);
        // The extra step unlocked the camera, but the scene locked it again while starting.
        Assert.True(Variables.CameraLocked && Variables.isTutorial);
        Host.Frame();
        var ui = Get<TutorialUIButtons>("Canvas");
        ui.PauseMenu();
        Assert.Equal(0, Time.timeScale);
        Assert.False(GameObject.Find("TutorialText"));
        Assert.True(ui.pauseMenu.activeSelf);
        Assert.False(Get<Rigidbody2D>("Player").simulated);
        var circle = GameObject.Find("BackgroundCircle").transform;
        Host.Run(0.6f);
        // The circle keeps growing while the time scale is zero, reaching a scale of 1000.
        Assert.Equal(1000, circle.localScale.x);
        Camera.main.transform.position = new Vector3(5, 5, -20);
        ui.Resume();
        Assert.Equal((1f, true), (Time.timeScale, Get<Rigidbody2D>("Player").simulated));
        // Resume returns the moved camera to the ball at (0, 0, -20).
        Assert.Equal(new Vector3(0, 0, -20), Camera.main.transform.position);
        Host.Frame();
        // After one frame the circle has shrunk to 940, and half a second later it is gone.
        Assert.Equal(940, circle.localScale.x, 3);
        Host.Run(0.5f);
        Assert.Equal(Vector3.zero, circle.localScale);
        Assert.False(Variables.GamePaused || ui.pauseMenu.activeSelf);

        ui.LockCameraMovement();
        Assert.False(Variables.CameraLocked);
        Assert.Equal("Unlocked", ui.lockButton.GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void TheDeathMenuOpensLaterAndRestartRunsTheTutorialAgain()
    {
        Start(3, build: TutorialScene.Scripted);
        Host.Frame();
        var ui = Get<TutorialUIButtons>("Canvas");
        // The menu opens between 1.4 and 1.6 seconds after death.
        ui.PlayerDied();
        Host.Run(1.4f);
        Assert.False(ui.pauseMenu.activeSelf);
        Host.Run(0.2f);
        Assert.True(ui.pauseMenu.activeSelf);
        Assert.False(ui.PM_resumeButton.gameObject.activeSelf);
        // A death menu hides Resume and moves Restart up to y = 1920 / 6 × 4 = 1280. The division
        // is integer division.
        Assert.Equal(new Vector2(0, 1920 / 6 * 4), ui.PM_restartButton.anchoredPosition);

        // Restart reloads index 3, whose builder is still the scripted one. The new menu is a
        // different instance, and the texts start over.
        ui.RestartLevel();
        Host.Frame();
        Assert.NotSame(ui, Get<TutorialUIButtons>("Canvas"));
        Host.Run(3.1f);
        Assert.Equal("Next, click and drag on the background.", Get<Text>("TutorialText").text);
    }

    [Theory]
    [InlineData("FirstLevel", 4)]
    [InlineData("MainMenu", 0)]
    public void EndMenuButtonsLoadTheirScene(string button, int buildIndex)
    {
        Start(3, build: TutorialScene.Scripted);
        Host.Frame();
        var ui = Get<TutorialUIButtons>("Canvas");
        ui.PauseMenu();
        // The button's method is called by its name through reflection. After the load, the time
        // scale is back to 1 even though the game was paused.
        typeof(TutorialUIButtons).GetMethod(button).Invoke(ui, null);
        Host.Frame();
        Assert.Equal((buildIndex, 1f), (SceneManager.GetActiveScene().buildIndex, Time.timeScale));
    }
}

public class InteractiveTutorialTests
{
    [Fact]
    public void PromptsFollowThePlayerFromTheLockToTheGoal()
    {
        Start(3);
        // The same 1.6 seconds as Play, so the tutorial's first step is showing.
        Host.Run(1.6f);
        var text = Get<Text>("TutorialText");
        var lockImage = Get<Image>("LockButton");
        var shade = lockImage.color;
        Host.Frame();
        // The lock button's colour changes from frame to frame while it is the prompted control.
        // Shooting is ignored at this step.
        Assert.NotEqual(shade, lockImage.color);
        Shoot(new Vector2(0, -2));
        Assert.Equal(0, Variables.shotsTaken);

        Get<UIButtons>("Canvas").LockCameraMovement();
        Assert.Equal("Tap and drag the background to move the camera.", text.text);
        Host.Frame();
        Assert.Equal(Color.white, lockImage.color);
        Drag(new Vector3(540, 1500), new Vector3(640, 1500));
        Assert.Equal("To return camera back to the player, double tap background or lock the camera.", text.text);
        // A second tap right after the drag's release counts as the double tap.
        Host.Press(new Vector3(540, 1500));
        Host.Frame();
        Host.Release();
        Host.Run(1);
        Assert.Equal("Click the player, and drag in a direction.", text.text);
        Assert.False(Get<PlayerMovement>("Player").tutorial);
        // Once the shooting step begins, the ball is tinted and ordinary shooting is back on.
        Assert.NotEqual(Color.white, Get<SpriteRenderer>("Player").color);

        Shoot(new Vector2(0, -2), release: false);
        Assert.Equal("Aim for the goal and let go.", text.text);
        Assert.Equal(Color.white, Get<SpriteRenderer>("Player").color);
        Host.Run(0.1f);
        // Aiming turns the ball white, and the goal takes the highlight within 0.1 seconds.
        Assert.NotEqual(Color.white, Get<SpriteRenderer>("Goal").color);
        Host.Release();
        Host.Run(1);
        Assert.Equal("", text.text);
        Assert.Equal(Color.white, Get<SpriteRenderer>("Goal").color);
    }
}
