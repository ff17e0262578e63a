/*
 * Keeps this object at the player's position, offset by -5 on z, and passes mouse clicks on it to
 * the player's PlayerMovement.MouseDown.
 */
using UnityEngine;

public class StartShootingScript : MonoBehaviour
{
    private GameObject player;
    private PlayerMovement playerMovement;

    private void OnMouseDown()
    {
        playerMovement.MouseDown();
    }

    void Start ()
    {
        player = GameObject.Find("Player");
        playerMovement = player.GetComponent<PlayerMovement>();
    }

    void Update ()
    {
        if (player)
        {
            gameObject.transform.position = player.transform.position + new Vector3(0, 0, -5);
        }
    }
}
