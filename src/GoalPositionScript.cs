/*
 * Moves this object onto the object named Goal whenever FindGoalPosition is called.
 */
using UnityEngine;

public class GoalPositionScript : MonoBehaviour
{
    #region Public
    public void FindGoalPosition()
	{
		gameObject.transform.position = GameObject.Find("Goal").transform.position;
	}
	#endregion
}
