/*
 * Holds only empty Start and Update; since it is not a MonoBehaviour, Unity never calls them.
 */
using UnityEngine;

public class EnvironmentTypes
{
	void Start ()
    {	
	}
	
	void Update ()
    {
	}
}
