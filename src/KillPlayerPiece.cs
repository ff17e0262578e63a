/*
 * On start, launches this piece with Variables.playerForce as an impulse.
 */
using UnityEngine;

public class KillPlayerPiece : MonoBehaviour
{
    void Start()
    {
        gameObject.GetComponent<Rigidbody2D>().AddForce(Variables.playerForce, ForceMode2D.Impulse);
    }

    void Update()
    {

    }
}
