/*
 * Makes any object that collides with this one its child so it moves along, and on exit detaches
 * it only if still parented here.
 */
using UnityEngine;

public class SetParentScript : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D collision)
    {
        collision.gameObject.transform.SetParent(gameObject.transform);
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.transform.parent == gameObject.transform)
            collision.gameObject.transform.SetParent(null);
    }
}
