/*
 * Starts the nearest RotatingPlatform on this object or its ancestors when any 2D trigger is
 * entered, and calls its RestartMovement when a trigger is left. The search climbs one parent per
 * recursive call and stops at the first match; if it reaches the root with none, nothing happens.
 */
using UnityEngine;

public class GroundHitDetect : MonoBehaviour
{
    public enum StartStop
    {
        Start,
        Stop
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        getParentRecursive(gameObject, StartStop.Start);
    }

    private void getParentRecursive(GameObject obj, StartStop action)
    {
        if (!obj.GetComponent<RotatingPlatform>() && obj.transform.parent)
        {
            getParentRecursive(obj.transform.parent.gameObject, action);
        }
        else if (obj.GetComponent<RotatingPlatform>())
        {
            if (action == StartStop.Start)
            {
                obj.GetComponent<RotatingPlatform>().StartMovement();
            }
            else
            {
                obj.GetComponent<RotatingPlatform>().RestartMovement();
            }
        }

    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        getParentRecursive(gameObject, StartStop.Stop);
    }
}
