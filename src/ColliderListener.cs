/*
 * On Awake this adds a ColliderBridge to every descendant that has a Collider2D, so hits anywhere
 * in the hierarchy reach this object. Whatever collides is parented here so it rides along, and it
 * is released on exit.
 */
using UnityEngine;

public class ColliderListener : MonoBehaviour
{
    void FindChildren(Transform currentIterationTransform)
    {
        if (currentIterationTransform.childCount > 0)
        {
            for (int i = 0; i < currentIterationTransform.childCount; i++)
            {

                Collider2D child = currentIterationTransform.GetChild(i).GetComponent<Collider2D>();

                if (child != null && child.gameObject != this.gameObject)
                {
                    ColliderBridge bridge = child.gameObject.AddComponent<ColliderBridge>();
                    bridge.Initialize(this);
                }

                FindChildren(currentIterationTransform.GetChild(i));
            }
        }
    }

    void Awake()
    {
        FindChildren(this.gameObject.transform);
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        collision.gameObject.transform.SetParent(this.gameObject.transform);
    }

    public void OnCollisionExit2D(Collision2D collision)
    {
        // Only objects still parented here are released, so one that was moved elsewhere in the
        // meantime keeps its new parent.
        if (collision.gameObject.transform.parent == this.gameObject.transform)
            collision.gameObject.transform.SetParent(null);
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
    }
}
