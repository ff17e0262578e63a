using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;
using Kind = RotatingPlatform.RotationType;

public class MovingPlatformTests
{
    static RotatingPlatform Platform(Action<RotatingPlatform> set, int flipLevel = 1)
    {
        RotatingPlatform platform = null;
        Start(4, () =>
        {
            PlayerPrefs.SetInt("FlipLevel", flipLevel);
            platform = Level.Make<RotatingPlatform>("Platform", new Vector3(5, 0, 0));
            set(platform);
        });
        return platform;
    }

    static float Turned(RotatingPlatform p, float seconds) { Host.Run(seconds); return p.transform.eulerAngles.z; }

    public static Rigidbody2D Body(string name, Vector3 at, Vector2 velocity, Transform parent = null)
    {
        var body = Level.Make<Rigidbody2D>(name, at, parent);
        body.velocity = velocity;
        body.gameObject.AddComponent<CircleCollider2D>();
        return body;
    }

    [Fact]
    public void RotationTypesTurnSpeedDegreesAFixedStep()
    {
        Assert.Equal(20, Turned(Platform(p => p.speed = 2), 0.2f), 3);
        Assert.Equal(340, Turned(Platform(p => { p.speed = 2; p.otherWay = true; }), 0.2f), 3);
        var stop = Platform(p => { p.rotationType = Kind.StopAtEnd; p.rotationLimit = 10; });
        Assert.Equal(10, Turned(stop, 1), 3);
        Assert.False(stop.groundIsMoving);
        var swing = Platform(p => { p.rotationType = Kind.BackAndForth; p.rotationLimit = 10; });
        Assert.Equal(10, Turned(swing, 0.2f), 3);
        Assert.Equal(0, Turned(swing, 0.2f), 3);
        var pause = Platform(p => { p.rotationType = Kind.RotateAndStop; p.rotationLimit = 5; p.waitingTime = 0.1f; });
        Assert.Equal(5, Turned(pause, 0.2f), 3);
        Assert.Equal(10, Turned(pause, 0.2f), 3);
    }

    [Fact]
    public void SlideRunsToItsEndAndBackWithLeftAndRightSwappedUnflipped()
    {
        Func<RotatingPlatform, float, float> x = (p, s) => { Host.Run(s); return p.transform.position.x; };
        Action<RotatingPlatform> right = p => { p.MovementType = RotatingPlatform.TypeOfMovement.Slide; p.movementDirection = RotatingPlatform.MoveDirection.Right; p.movementDistance = 2; };
        var slide = Platform(right);
        Assert.Equal(6, x(slide, 0.5f), 3);
        Assert.Equal(7, x(slide, 0.5f), 3);
        Assert.InRange(x(slide, 1), 5, 5.1f);
        Assert.Equal(3, x(Platform(right, flipLevel: 0), 1), 3);
        Assert.Equal(6, x(Platform(right + (p => p.otherWay = true)), 0.5f), 3);
        Assert.InRange(x(Platform(right + (p => p.stopAtEnd = true)), 1), 5, 5.05f);
    }

    [Fact]
    public void DestroyAtEndFreesTheRiderAndRemovesThePlatform()
    {
        var platform = Platform(p =>
        {
            p.MovementType = RotatingPlatform.TypeOfMovement.Slide;
            p.movementDistance = 2;
            p.destroyAtEnd = true;
            Level.Make<BoxCollider2D>("Part", new Vector3(5, 0, 0), p.transform);
        });
        Host.Frame();
        GameObject.Find("Player").transform.SetParent(platform.transform);
        Host.Run(1.02f);
        Assert.Null(GameObject.Find("Player").transform.parent);
        Assert.False(GameObject.Find("Part"));
        Assert.True(platform);
        Host.Run(0.12f);
        Assert.False(platform);
    }

    [Theory]
    [InlineData(true, 0)]
    [InlineData(false, 10)]
    public void ATriggerStartsAStillPlatformAndLeavingRestartsIt(bool returnBackToStart, float end)
    {
        var platform = Platform(p =>
        {
            p.rotationType = Kind.StopAtEnd;
            p.rotationLimit = 10;
            p.startWithMovement = false;
            p.returnBackToStart = returnBackToStart;
            var trigger = Level.Make<BoxCollider2D>("Trigger", new Vector3(5, 3, 0), p.transform);
            trigger.isTrigger = true;
            trigger.gameObject.AddComponent<GroundHitDetect>();
            Body("Rider", new Vector3(3.5f, 3, 0), new Vector2(10, 0));
        });
        Assert.InRange(Turned(platform, 0.1f), 1, 9);
        Assert.Equal(end, Turned(platform, 1), 3);
        Assert.Equal(1, platform.speed);
        Assert.False(platform.restarting);
    }

    [Fact]
    public void EditorHelpersStoreTheEndsAndAddGroundHitDetects()
    {
        Host.Reset();
        var platform = Level.Make<RotatingPlatform>("Platform", new Vector3(1, 2, 0));
        platform.SetLeftSide();
        platform.transform.position = new Vector3(4, 2, 0);
        platform.SetRightSide();
        Assert.Equal((new Vector3(1, 2, 0), new Vector3(4, 2, 0)), (platform.startSidePosition, platform.endSidePosition));
        var both = Level.Make<BoxCollider2D>("Both", Vector3.zero, platform.transform).gameObject;
        both.AddComponent<CircleCollider2D>();
        Level.Make<PolygonCollider2D>("Polygon", Vector3.zero, both.transform);
        platform.AddGroundHitDetect();
        Assert.Equal(2, both.GetComponents<GroundHitDetect>().Length);
        Assert.Single(GameObject.Find("Polygon").GetComponents<GroundHitDetect>());
    }
}
