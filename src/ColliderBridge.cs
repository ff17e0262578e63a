/*
 * Passes the 2D collision and trigger-enter callbacks of its object to the ColliderListener given
 * to Initialize, which must be called before any callback arrives.
 */
using UnityEngine;

public class ColliderBridge : MonoBehaviour
{
    private ColliderListener _listener = null;

    public void Initialize(ColliderListener l)
    {
        _listener = l;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        _listener.OnCollisionEnter2D(collision);
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        _listener.OnCollisionExit2D(collision);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        _listener.OnTriggerEnter2D(other);
    }
}
