/*
 * Teleports any Rigidbody2D that enters this trigger to the paired otherSide portal, rotating both
 * its velocity and its offset by otherSideAngle. Each teleported object is recorded in the
 * teleportedObjects list of the TeleportParent above this portal, and this handler ignores it
 * while it is listed. MovePlayer removes it 0.05 s later and plays the teleport sound for the
 * object named Player. Start must run before any trigger, because it sets the angle and
 * references.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GroundTeleportScript : MonoBehaviour
{
    public GameObject otherSide;
    GameObject player;
    BoxCollider2D boxCollider;
    Rigidbody2D rb;
    public LayerMask layermask;
    public List<GameObject> teleportedGameObjects;
    public float otherSideAngle;
    TeleportParent parentScript;

    public bool changeWithLevelFlip;

    VariablesSet variablesSetScript;

    private void Start()
    {
        variablesSetScript = GameObject.Find("Essentials").GetComponent<VariablesSet>();
        var shape = GetComponentInChildren<ParticleSystem>().shape;
        shape.radius = transform.localScale.x / 2;

        parentScript = GetComponentInParent<TeleportParent>();
        player = GameObject.Find("Player");
        rb = player.GetComponent<Rigidbody2D>();
        boxCollider = transform.gameObject.GetComponent<BoxCollider2D>();

        // A pair needs the angle on one side only: if the other side has 90 and this one has 0,
        // this side uses -90.
        if (otherSideAngle == 0f && otherSide.GetComponent<GroundTeleportScript>().otherSideAngle != 0f)
        {
            otherSideAngle = -otherSide.GetComponent<GroundTeleportScript>().otherSideAngle;
        }

        // An unset or zero FlipLevel pref turns the exit direction around by adding 180 degrees to
        // this portal's angle.
        if (PlayerPrefs.GetInt("FlipLevel") == 0 && changeWithLevelFlip)
        {
            otherSideAngle += 180f;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (parentScript.teleportedObjects.Contains(collision.gameObject) || !collision.GetComponent<Rigidbody2D>())
        {
            return;
        }

        parentScript.teleportedObjects.Add(collision.gameObject);

        player = collision.gameObject;
        rb = player.GetComponent<Rigidbody2D>();

        Vector2 tempVelocity = rb.velocity;
        rb.velocity = Vector2.zero;
        // Velocity is replaced by the same velocity rotated by otherSideAngle (the impulse is
        // scaled by mass); with a 90 angle, (1,0) leaves as (0,1).
        rb.AddForce(RotateVector2(tempVelocity, otherSideAngle) * rb.mass, ForceMode2D.Impulse);

        // Example with angle 0: an object at (-1,0), this portal at (0,0) and the other side at
        // (10,0) give offset (1,0), so the object arrives at (11,0).
        Vector2 tempDiff = gameObject.transform.position - player.transform.position;
        player.transform.position = (Vector2)otherSide.transform.position + RotateVector2(tempDiff, otherSideAngle);
        StartCoroutine(MovePlayer(collision.gameObject));
    }

    IEnumerator MovePlayer(GameObject collisionObject)
    {
        yield return new WaitForSeconds(0.05f);
        parentScript.teleportedObjects.Remove(collisionObject);
        if (collisionObject.name == "Player")
        {
            variablesSetScript.GetAudioClip(Variables.AudioClips.TeleportHit);
        }
    }

    public static Vector2 RotateVector2(Vector2 v, float degrees)
    {
        float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
        float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);

        float tx = v.x;
        float ty = v.y;
        v.x = (cos * tx) - (sin * ty);
        v.y = (sin * tx) + (cos * ty);
        return v;
    }
}
