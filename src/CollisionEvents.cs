using System;
using UnityEngine;

/// <summary>
/// Raises events for the 2D collisions of the object it is on.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class CollisionEvents : MonoBehaviour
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
    void OnCollisionEnter2D(Collision2D collision)
    {
        onCollisionEnter(this, collision);
        onAllCollisionEnter(this, collision);
    }
}
