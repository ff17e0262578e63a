/*
 * Turns this object 180° about Y when FlipLevel is 0, unless tutorial.
 */
using UnityEngine;

public class LevelFlip : MonoBehaviour
{
    public bool tutorial;

    void Awake()
    {
        if (PlayerPrefs.GetInt("FlipLevel") == 0 && !tutorial)
        {
            gameObject.transform.Rotate(new Vector3(0f, 180f, 0));
        }
    }
}
