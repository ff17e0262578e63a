/*
 * Exercises the level pieces: moving and rotating platforms, the platform builder, portal pairs,
 * objects that carry a touching body as a child, and the whole-level flip. Most tests build pieces
 * with Level.Make inside the setup action passed to Start(4), while editor-helper tests use
 * Host.Reset and build without a scene. Tests then advance simulated time with Host.Run and read
 * transforms and component state. MovingPlatformTests.Body is shared with PortalTests and
 * RiderTests to spawn a rigidbody with a circle collider and a starting velocity. The Tree
 * extension collects components from a transform and all its descendants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;
using Kind = RotatingPlatform.RotationType;

public class MovingPlatformTests
{
    /// <summary>
    /// Creates the platform at x = 5 inside scene 4's setup. FlipLevel is written first, and set
    /// configures the fields before the scene runs. The closure hands the platform back, and
    /// flipLevel defaults to 1, the value under which Right moves toward +x.
    /// </summary>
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

    /// <summary>
    /// eulerAngles.z is reported in the 0 to 360 range, so a turn of -20 degrees reads as 340.
    /// </summary>
    static float Turned(RotatingPlatform p, float seconds) { Host.Run(seconds); return p.transform.eulerAngles.z; }

    /// <summary>
    /// The caller places the body with Level.Make and gives it an initial velocity. Without the
    /// added CircleCollider2D it could not touch triggers or platforms.
    /// </summary>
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
        // Speed 2 for 0.2 s gives 20 degrees, which matches ten fixed steps of 0.02 s at 2 degrees
        // each. otherWay turns the same amount the other way.
        Assert.Equal(20, Turned(Platform(p => p.speed = 2), 0.2f), 3);
        Assert.Equal(340, Turned(Platform(p => { p.speed = 2; p.otherWay = true; }), 0.2f), 3);
        // StopAtEnd with limit 10 and speed 3 steps 3, 6, 9, 12. It overshoots to 12 and then
        // stops moving, and StartMovement runs another 10-degree leg to 24 (15, 18, 21, 24).
        var stop = Platform(p => { p.rotationType = Kind.StopAtEnd; p.rotationLimit = 10; p.speed = 3; });
        Assert.Equal(12, Turned(stop, 1), 3);
        Assert.False(stop.groundIsMoving);
        stop.StartMovement();
        Assert.Equal(24, Turned(stop, 1), 3);
        // BackAndForth at the default speed of 1 reaches the 10-degree limit in ten steps, then
        // needs ten more to come back to 0.
        var swing = Platform(p => { p.rotationType = Kind.BackAndForth; p.rotationLimit = 10; });
        Assert.Equal(10, Turned(swing, 0.2f), 3);
        Assert.Equal(0, Turned(swing, 0.2f), 3);
        // RotateAndStop turns 5 degrees in five steps, then waits 0.1 s (five steps), so each 0.2
        // s window adds exactly 5 degrees.
        var pause = Platform(p => { p.rotationType = Kind.RotateAndStop; p.rotationLimit = 5; p.waitingTime = 0.1f; });
        Assert.Equal(5, Turned(pause, 0.2f), 3);
        Assert.Equal(10, Turned(pause, 0.2f), 3);
    }

    [Fact]
    public void SlideRunsToItsEndAndBackWithLeftAndRightSwappedUnflipped()
    {
        // Runs the host and returns the platform's world x after that time.
        Func<RotatingPlatform, float, float> x = (p, s) => { Host.Run(s); return p.transform.position.x; };
        Action<RotatingPlatform> right = p => { p.MovementType = RotatingPlatform.TypeOfMovement.Slide; p.movementDirection = RotatingPlatform.MoveDirection.Right; p.movementDistance = 2; };
        var slide = Platform(right);
        // A Right slide of distance 2 from x = 5 moves 1 unit per 0.5 s, reaching its end at 7
        // after 1 s. It then heads back toward 5.
        Assert.Equal(6, x(slide, 0.5f), 3);
        Assert.Equal(7, x(slide, 0.5f), 3);
        Assert.InRange(x(slide, 1), 5, 5.1f);
        // With FlipLevel 0, Right moves toward -x and ends at 3.
        Assert.Equal(3, x(Platform(right, flipLevel: 0), 1), 3);
        // Adding delegates runs both setups in order. otherWay leaves the first half of the slide
        // unchanged, and stopAtEnd holds the platform at 7.
        Assert.Equal(6, x(Platform(right + (p => p.otherWay = true)), 0.5f), 3);
        Assert.Equal(7, x(Platform(right + (p => p.stopAtEnd = true)), 2), 3);
    }

    [Fact]
    public void DestroyAtEndFreesTheRiderAndRemovesThePlatform()
    {
        var platform = Platform(p =>
        {
            p.MovementType = RotatingPlatform.TypeOfMovement.Slide;
            p.movementDistance = 2;
            p.destroyAtEnd = true;
            // The child collider lets the test see the platform's parts removed before the
            // platform itself.
            Level.Make<BoxCollider2D>("Part", new Vector3(5, 0, 0), p.transform);
        });
        Host.Frame();
        GameObject.Find("Player").transform.SetParent(platform.transform);
        // Just past the 1 s slide, the rider is expected to be unparented and the child collider
        // gone while the platform still exists. The platform is destroyed by the next 0.12 s.
        Host.Run(1.02f);
        Assert.Null(GameObject.Find("Player").transform.parent);
        // A destroyed or missing object converts to false, which is what these Assert calls test.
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
        // The platform starts still. A trigger 3 units above it carries a GroundHitDetect, and the
        // rider crosses it at 10 units per second, which starts a StopAtEnd turn of 10 degrees.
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
        // A partial turn after 0.1 s shows that the trigger started the movement.
        Assert.InRange(Turned(platform, 0.1f), 1, 9);
        // With returnBackToStart the platform is expected back at 0 after 1 s. Otherwise it stays
        // at its 10-degree end. In both cases speed stays 1 and restarting ends false.
        Assert.Equal(end, Turned(platform, 1), 3);
        Assert.Equal(1, platform.speed);
        Assert.False(platform.restarting);
    }

    [Fact]
    public void EditorHelpersStoreTheEndsAndAddGroundHitDetects()
    {
        Host.Reset();
        var platform = Level.Make<RotatingPlatform>("Platform", new Vector3(1, 2, 0));
        // SetLeftSide and SetRightSide record the platform's current position as the start and
        // end, so moving between the calls sets two different ends.
        platform.SetLeftSide();
        platform.transform.position = new Vector3(4, 2, 0);
        platform.SetRightSide();
        Assert.Equal((new Vector3(1, 2, 0), new Vector3(4, 2, 0)), (platform.startSidePosition, platform.endSidePosition));
        var both = Level.Make<BoxCollider2D>("Both", Vector3.zero, platform.transform).gameObject;
        both.AddComponent<CircleCollider2D>();
        Level.Make<PolygonCollider2D>("Polygon", Vector3.zero, both.transform);
        // One GroundHitDetect is expected per collider: two on the object holding a box and a
        // circle, and one on the polygon a level deeper.
        platform.AddGroundHitDetect();
        Assert.Equal(2, both.GetComponents<GroundHitDetect>().Length);
        Assert.Single(GameObject.Find("Polygon").GetComponents<GroundHitDetect>());
    }
}

public class PlatformBuilderTests
{
    /// <summary>
    /// Builds a platform scaled 3 on x around a child rectangle that has a box, a sprite renderer
    /// and a stale OldCap child. It also supplies triangle and circle cap prefabs (the triangle's
    /// collider sits on an inner child), four render materials m0 to m3, and two physics materials.
    /// </summary>
    static FixPlatforms Platform(Variables.GroundType type, bool triangles, FixPlatforms.Side side = FixPlatforms.Side.Top)
    {
        Host.Reset();
        var triangle = new GameObject("Triangle");
        Level.Make<PolygonCollider2D>("Inner", Vector3.zero, triangle.transform);
        var circle = new GameObject("Circle");
        circle.AddComponent<CircleCollider2D>();
        var platform = Level.Make<FixPlatforms>("Platform", Vector3.zero);
        platform.transform.localScale = new Vector3(3, 1, 1);
        var rectangle = Level.Make<BoxCollider2D>("Rectangle", Vector3.zero, platform.transform);
        rectangle.gameObject.AddComponent<SpriteRenderer>();
        new GameObject("OldCap").transform.SetParent(rectangle.transform);
        platform.rectanglePlatform = rectangle.gameObject;
        platform.triangles = Host.Prefab(triangle);
        platform.circles = Host.Prefab(circle);
        platform.useTriangles = triangles;
        platform.side = side;
        platform.groundType = type;
        platform.materialList = Enumerable.Range(0, 4).Select(i => new Material { name = "m" + i }).ToList();
        platform.physicsMatList = new List<PhysicsMaterial2D> { new PhysicsMaterial2D { name = "slide" }, new PhysicsMaterial2D { name = "bounce" } };
        return platform;
    }

    [Theory]
    [InlineData(Variables.GroundType.Slide, "GroundSlide", "Ground", "m0", "slide")]
    [InlineData(Variables.GroundType.Sticky, "GroundSticky", "GroundSticky", "m1", null)]
    [InlineData(Variables.GroundType.Damage, "GroundDamage", "GroundDamage", "m2", null)]
    [InlineData(Variables.GroundType.Bounce, "GroundBounce", "GroundBounce", "m3", "bounce")]
    public void FixPlatformMovesTheScaleAddsCapsAndDressesTheTreeByGroundType(Variables.GroundType type, string name, string layer, string material, string physics)
    {
        var platform = Platform(type, false);
        // Running FixPlatform twice must give the same tree as running it once: scale moved only
        // once, OldCap gone, and exactly two caps.
        platform.FixPlatform();
        platform.FixPlatform();
        var rectangle = platform.transform.GetChild(0);
        // The platform scale of (3, 1, 1) becomes (3, 0.5, 1) on the rectangle, and the platform
        // itself returns to unit scale.
        Assert.Equal((Vector3.one, new Vector3(3, 0.5f, 1)), (platform.transform.localScale, rectangle.localScale));
        Assert.Equal(new[] { "Circle(Clone)", "Circle(Clone)" }, rectangle.Cast<Transform>().Select(c => c.name));
        // The two caps sit at local x = 0.5 and -0.5 under the rectangle.
        Assert.Equal(new[] { 0.5f, -0.5f }, rectangle.Cast<Transform>().Select(c => c.localPosition.x));
        Assert.Equal(name, platform.name);
        var colliders = platform.GetComponentsInTree<Collider2D>();
        // Three colliders means the rectangle's box plus one circle per cap.
        Assert.Equal(3, colliders.Length);
        Assert.All(colliders, c =>
        {
            // Slide ground keeps the plain Ground layer and tag even though it is named
            // GroundSlide. The other types use their own name as layer and tag.
            Assert.Equal((LayerMask.NameToLayer(layer), layer), (c.gameObject.layer, c.gameObject.tag));
            // Only Slide and Bounce get a physics material. The null-conditional read lets Sticky
            // and Damage compare as null.
            Assert.Equal(physics, c.sharedMaterial?.name);
            Assert.Single(c.gameObject.GetComponents<GroundHitDetect>());
        });
        Assert.Equal(material, rectangle.GetComponent<Renderer>().material.name);
    }

    [Theory]
    [InlineData(FixPlatforms.Side.Top, 90, 0, 90, 0)]
    [InlineData(FixPlatforms.Side.Right, -90, 0.25f, 90, -0.25f)]
    [InlineData(FixPlatforms.Side.Left, 90, -0.25f, -90, 0.25f)]
    [InlineData(FixPlatforms.Side.Bottom, 0, 0, 0, 0)]
    public void TriangleCapsAreTurnedAndOffsetBySide(FixPlatforms.Side side, float turn1, float y1, float turn2, float y2)
    {
        var platform = Platform(Variables.GroundType.Sticky, true, side);
        platform.FixPlatform();
        var caps = platform.transform.GetChild(0).Cast<Transform>().ToArray();
        Assert.Equal(new[] { 0.5f, -0.5f }, caps.Select(c => c.localPosition.x));
        Assert.Equal(new[] { Quaternion.Euler(turn1, 0, 0), Quaternion.Euler(turn2, 0, 0) }, caps.Select(c => c.GetChild(0).localRotation));
        Assert.Equal(new[] { y1, y2 }, caps.Select(c => c.GetChild(0).localPosition.y));
    }

    [Fact]
    public void AddMaterialSetsOnlyThePhysicsMaterialAndGroundHitDetect()
    {
        var platform = Platform(Variables.GroundType.Bounce, false);
        // AddMaterial is expected to leave the name and the default layer 0 as they were.
        platform.AddMaterial();
        var rectangle = platform.transform.GetChild(0).gameObject;
        Assert.Equal("bounce", rectangle.GetComponent<BoxCollider2D>().sharedMaterial.name);
        Assert.Single(rectangle.GetComponents<GroundHitDetect>());
        Assert.Equal(("Platform", 0), (platform.name, rectangle.layer));
    }
}

public static class Tree
{
    /// <summary>
    /// Takes the root's own components first, then recurses depth-first through each child in
    /// hierarchy order.
    /// </summary>
    public static T[] GetComponentsInTree<T>(this Component root) =>
        root.GetComponents<T>().Concat(root.transform.Cast<Transform>().SelectMany(c => c.GetComponentsInTree<T>())).ToArray();

    public static T[] GetComponents<T>(this Component c) => c.gameObject.GetComponents<T>();
}

public class PortalTests
{
    /// <summary>
    /// Builds portals A at x = 10 and B at x = 20 under a TeleportParent. Each portal is a trigger
    /// two units wide with a particle child, and A is given a 90-degree turn. The optional set runs
    /// before the rider, either a new body or the scene's player, is placed at x = 8.45 moving +x
    /// at 1 unit per second.
    /// </summary>
    static Rigidbody2D Portals(Action<GroundTeleportScript, GroundTeleportScript> set = null, bool player = false)
    {
        Rigidbody2D rider = null;
        Start(4, () =>
        {
            var parent = new GameObject("Portals").AddComponent<TeleportParent>();
            parent.teleportedObjects = new List<GameObject>();
            // A local function, so each portal gets the same trigger, scale and particle setup.
            GroundTeleportScript Portal(string name, float x)
            {
                var portal = Level.Make<BoxCollider2D>(name, new Vector3(x, 10, 0), parent.transform);
                portal.isTrigger = true;
                portal.transform.localScale = new Vector3(2, 1, 1);
                Level.Make<ParticleSystem>("Particles", Vector3.zero, portal.transform);
                return portal.gameObject.AddComponent<GroundTeleportScript>();
            }
            GroundTeleportScript a = Portal("A", 10), b = Portal("B", 20);
            (a.otherSide, b.otherSide, a.otherSideAngle) = (b.gameObject, a.gameObject, 90);
            set?.Invoke(a, b);
            rider = player ? GameObject.Find("Player").GetComponent<Rigidbody2D>() : MovingPlatformTests.Body("Rider", Vector3.zero, Vector2.zero);
            rider.transform.position = new Vector3(8.45f, 10, 0);
            rider.velocity = new Vector2(1, 0);
        });
        return rider;
    }

    [Fact]
    public void ABodyLeavesThePairAtTheTurnedOffsetAndMayGoAgainAfter50Ms()
    {
        var rider = Portals();
        Host.Run(0.1f);
        // Entering A turns the velocity by A's 90 degrees, from (1, 0) to (0, 1), and puts the
        // rider at B's x with a y offset of 1.45 to 1.6.
        Assert.Equal(new Vector2(0, 1), rider.velocity);
        Assert.Equal(20, rider.transform.position.x, 3);
        Assert.InRange(rider.transform.position.y, 11.45f, 11.6f);
        // B is expected to receive the opposite angle, -90.
        Assert.Equal(new[] { 90f, -90f }, GameObject.Find("Portals").transform.GetComponentsInTree<GroundTeleportScript>().Select(p => p.otherSideAngle));
        // The particle shape radius is expected to match half of the portal's 2-unit x scale.
        Assert.Equal(1, GameObject.Find("A").GetComponentInChildren<ParticleSystem>().shape.radius);
        Host.Run(0.1f);
        // Another 0.1 s inside B leaves the rider at x = 20, so it is not sent straight back.
        // Clip7, the TeleportHit clip in SoundTests, plays only for the player.
        Assert.Equal(20, rider.transform.position.x, 3);
        Assert.DoesNotContain("clip7", Played());

        // After the earlier run the rider can enter A again and is turned once more.
        rider.transform.position = new Vector3(8.45f, 10, 0);
        rider.velocity = new Vector2(1, 0);
        Host.Run(0.1f);
        Assert.Equal(new Vector2(0, 1), rider.velocity);
    }

    [Fact]
    public void ThePlayersTeleportPlaysTheSound()
    {
        var player = Portals(player: true);
        player.velocity = Vector2.zero;
        // SoundTests shows that sounds are dropped during the first second, so the player waits
        // that long before moving into the portal.
        Host.Run(1);
        player.velocity = new Vector2(1, 0);
        Host.Run(0.2f);
        Assert.Contains("clip7", Played());
    }

    [Fact]
    public void LevelFlipAddsAHalfTurnAndABodylessColliderStays()
    {
        // With changeWithLevelFlip and FlipLevel 0, a half turn is added: 90 + 180 = 270, so the
        // velocity comes out as (0, -1).
        var rider = Portals((a, b) => { a.changeWithLevelFlip = true; PlayerPrefs.SetInt("FlipLevel", 0); });
        Host.Run(0.1f);
        Assert.Equal(new Vector2(0, -1), rider.velocity);
        Assert.Equal(270, GameObject.Find("A").GetComponent<GroundTeleportScript>().otherSideAngle);

        rider = Portals();
        var part = Level.Make<CircleCollider2D>("Part", Vector3.zero, rider.transform);
        // Only a child collider remains, with no rigidbody on its own object, and the rider is
        // expected to pass through unchanged.
        rider.gameObject.GetComponent<CircleCollider2D>().enabled = false;
        Host.Run(0.2f);
        Assert.Equal(new Vector2(1, 0), rider.velocity);
    }
}

public class RiderTests
{
    [Fact]
    public void ABodyTouchingASetParentObjectRidesItUntilItLeaves()
    {
        Host.Reset();
        // The mover sits 2 units ahead of a rider moving at 5 units per second, so they touch
        // within 0.3 s. CollisionEvents records what hit the mover.
        var mover = Level.Make<BoxCollider2D>("Mover", new Vector3(2, 0, 0));
        mover.gameObject.AddComponent<SetParentScript>();
        GameObject hit = null;
        mover.gameObject.AddComponent<CollisionEvents>().onCollisionEnter += (events, collision) => hit = collision.gameObject;
        var rider = MovingPlatformTests.Body("Rider", Vector3.zero, new Vector2(5, 0));
        Host.Run(0.3f);
        Assert.Same(mover.transform, rider.transform.parent);
        Assert.Same(rider.gameObject, hit);
        // Once parented, the rider follows the mover at once: raising the mover 1 unit puts the
        // rider at y = 1 with no frame run.
        mover.transform.position += new Vector3(0, 1, 0);
        Assert.Equal(1, rider.transform.position.y, 3);
        Host.Run(0.4f);
        Assert.Null(rider.transform.parent);
    }

    [Fact]
    public void ABodyTouchingADeepColliderRidesTheListener()
    {
        // The collider sits two levels below the object holding the ColliderListener, yet the
        // rider is expected to be parented to that object and not to the collider's own parent.
        Host.Reset();
        var listener = new GameObject("Listener");
        var part = Level.Make<Transform>("Part", Vector3.zero, listener.transform);
        Level.Make<BoxCollider2D>("Deep", new Vector3(2, 0, 0), part);
        listener.AddComponent<ColliderListener>();
        var rider = MovingPlatformTests.Body("Rider", Vector3.zero, new Vector2(5, 0));
        Host.Run(0.3f);
        Assert.Same(listener.transform, rider.transform.parent);
        Host.Run(0.4f);
        Assert.Null(rider.transform.parent);
    }
}

public class LevelFlipTests
{
    [Theory]
    [InlineData(0, false, 180)]
    [InlineData(1, false, 0)]
    [InlineData(0, true, 0)]
    public void TheLevelTurnsAboutYWhileFlipLevelIsZero(int flipLevel, bool tutorial, float y)
    {
        Host.Reset();
        PlayerPrefs.SetInt("FlipLevel", flipLevel);
        new GameObject("Level").AddComponent<LevelFlip>().tutorial = tutorial;
        Host.Frame();
        Assert.Equal(y, GameObject.Find("Level").transform.eulerAngles.y, 3);
    }
}
