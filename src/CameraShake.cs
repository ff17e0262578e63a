/*
 * While shake is above zero and the ScreenShake setting is on, this pulls the camera from this
 * object's position toward a point 20 units back from the player, or from the midpoint of two
 * pieces after death, plus a random offset of up to shakeAmount per axis.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

    public Camera camera;
    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1f;

    public float shake = 0f;

    GameObject player;
    Transform piece, piece1, piece2;
    bool useScreenShake;

    public void Start()
    {
        player = GameObject.Find("Player");
        camera = Camera.main;
        if (PlayerPrefs.GetInt("ScreenShake") == 1)
            useScreenShake = true;
        else
            useScreenShake = false;
    }

    public void Update()
    {
        if (shake > 0 && useScreenShake)
        {
            if (Variables.PlayerIsDead && piece1 == null)
            {
                piece1 = GameObject.Find("Piece").transform;
                piece2 = GameObject.Find("Piece (9)").transform;
            }

            // shake is also the Lerp factor, so the pull weakens as it counts down.
            if (piece1 != null)
                camera.transform.position = Vector3.Lerp(transform.position, (((piece1.position + piece2.position) / 2) - new Vector3(0, 0, 20)) + new Vector3(Random.insideUnitCircle.x, Random.insideUnitCircle.y, 0f) * shakeAmount, shake);
            else
                camera.transform.position = Vector3.Lerp(transform.position, (player.transform.position - new Vector3(0, 0, 20)) + new Vector3(Random.insideUnitCircle.x, Random.insideUnitCircle.y, 0f) * shakeAmount, shake);

            shake -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shake = 0f;
        }
    }
}
