using System;
using UnityEngine;

/// <summary>
/// Not a MonoBehaviour, so Unity never calls the collision method or uses the attribute.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class CollisionEvents
{
    //global for all game objects with this script attached
    public static event Action<CollisionEvents, Collision2D> onAllCollisionEnter = delegate { };
    public static event Action<CollisionEvents, Collision2D> onAllCollisionExit = delegate { };
    public static event Action<CollisionEvents, Collision2D> onAllCollisionStay = delegate { };

    //local to this particular object
    public event Action<CollisionEvents, Collision2D> onCollisionEnter = delegate { };
    public event Action<CollisionEvents, Collision2D> onCollisionExit = delegate { };
    public event Action<CollisionEvents, Collision2D> onCollisionStay = delegate { };

    /// <summary>
    /// The empty delegate defaults let the events be raised with no subscribers.
    /// </summary>
    void OnCollisionEnter(Collision2D collision)
    {
        onCollisionEnter(this, collision);
        onAllCollisionEnter(this, collision);
    }
}
