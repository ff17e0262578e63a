/*
 * Plays level 1 through the input helpers and checks aiming, launching and reaching the goal. The
 * shooting tests pull back from the ball and read the aim line, the ball's velocity and the shot
 * count. The goal tests seed a stored best time, shoot straight at the goal and check the time
 * shown, the time saved and the end menu.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scenes;

public class ShootingTests
{
    [Fact]
    public void DragOnTheBallAimsAndReleaseLaunchesItOppositeThePull()
    {
        Play();
        var start = Player;
        Shoot(new Vector2(0, -2), release: false);
        var line = Get<LineRenderer>("Player");
        Assert.True(Variables.PlayerIsFiring);
        Assert.Equal(2, line.positionCount);
        // The aim line's end follows the mouse, two units below the ball.
        Assert.Equal(start + new Vector3(0, -2, 0), line.GetPosition(1));

        Host.Release();
        Host.Frame();
        // Pulling down launches the ball up. For a pull of length 2, the squared length is 4,
        // giving a speed of 17.5 × √(4/20).
        Assert.Equal(new Vector2(0, 17.5f * Mathf.Sqrt(4 / 20f)), Get<Rigidbody2D>("Player").velocity);
        Assert.Equal(1, Variables.shotsTaken);
        Assert.True(Get<GoalScript>("Goal").playStarted);
        Assert.False(line.enabled);
        Assert.True(GameObject.Find("Particles").GetComponent<ParticleSystem>().isPlaying);
        // So far only one clip has played on the Essentials source.
        Assert.Equal(new[] { "clip2" }, Played());
    }

    [Fact]
    public void PullIsClampedToMaxMouseDistance()
    {
        Play();
        Shoot(new Vector2(-6, -8));
        // A pull of length 10 gives the same speed as a pull of length 2, so the pull is clamped
        // to 2. The direction (0.6, 0.8) is the pull reversed and normalised.
        Assert.Equal(new Vector2(0.6f, 0.8f) * 17.5f * Mathf.Sqrt(4 / 20f), Get<Rigidbody2D>("Player").velocity);
    }

    [Fact]
    public void NoAimWhenNotGroundedOrPaused()
    {
        Play();
        // Moving the ball off the ground for a frame leaves it ungrounded, so the drag fires
        // nothing.
        GameObject.Find("Player").transform.position = new Vector3(5, 5, 0);
        Host.Frame();
        Shoot(new Vector2(0, -2));
        Assert.Equal(0, Variables.shotsTaken);

        // Play reloads the scene and resets the flags, so the second case starts fresh.
        Play();
        Get<UIButtons>("Canvas").PauseMenu();
        Shoot(new Vector2(0, -2));
        Assert.False(Variables.PlayerIsFiring);
        Assert.Equal(0, Variables.shotsTaken);
    }
}

public class GoalTests
{
    static void PlayToGoal(float stored)
    {
        // The stored time is set in the extra step, which runs after the level's objects are
        // built.
        Play(() => PlayerPrefs.SetFloat("Level1", stored));
        Shoot(new Vector2(0, -2));
        Host.Run(2, () => Path("Canvas/EndLevelMenu").activeSelf);
    }

    [Fact]
    public void FirstHitStoresTheRoundedTimeAndShowsTheEndMenu()
    {
        PlayToGoal(0);
        var goal = Get<GoalScript>("Goal");
        Assert.False(GameObject.Find("Player"));
        // A stored 0 is overwritten, while a stored 1.0 in the theory below is replaced only
        // because 0.64 is lower.
        Assert.Equal("0.64", Get<Text>("TimeText").text);
        Assert.Equal(0.64f, PlayerPrefs.GetFloat("Level1"));
        Assert.Equal("Best Time: 0.64", goal.bestTimeText.text);
        Assert.Equal("Goals Completed", goal.nextGoalText.text);
        Assert.Contains("clip4", Played());
        Assert.False(Path("Canvas/PauseButton").activeSelf);
        Assert.True(goal.transform.localScale.x > 1);
    }

    [Theory]
    [InlineData(1.0f, 0.64f)]
    [InlineData(0.5f, 0.5f)]
    public void ABetterTimeReplacesTheStoredOneAndAWorseKeepsIt(float stored, float kept)
    {
        PlayToGoal(stored);
        Assert.Equal(kept, PlayerPrefs.GetFloat("Level1"));
    }

    [Theory]
    [InlineData(0.9f, "Goals Completed")]
    [InlineData(1.5f, "Next Goal: 1.00")]
    [InlineData(3f, "Next Goal: 2.00")]
    [InlineData(0f, "Next Goal: 4.00")]
    public void FindNextGoalNamesTheNextBand(float time, string text)
    {
        Start(4);
        Assert.Equal(text, Variables.FindNextGoal(time));
        Variables.isTutorial = true;
        // With the tutorial flag set, the text is empty whatever the time.
        Assert.Equal("", Variables.FindNextGoal(time));
    }

    [Fact]
    public void GoalSitsOnGoalPositionAndTheEditorHelperMovesTheMarkerOntoIt()
    {
        Start(4);
        Assert.Equal(new Vector3(0, 6, 0), GameObject.Find("Goal").transform.position);
        GameObject.Find("Goal").transform.position = new Vector3(3, 4, 0);
        // The helper copies the goal's current position onto the GoalPosition marker, so it
        // follows the goal after it is moved.
        Get<GoalPositionScript>("GoalPosition").FindGoalPosition();
        Assert.Equal(new Vector3(3, 4, 0), GameObject.Find("GoalPosition").transform.position);
    }
}
