/*
 * Holds a public list of GameObjects that can be edited in the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeleportParent : MonoBehaviour
{
    public List<GameObject> teleportedObjects;
}
