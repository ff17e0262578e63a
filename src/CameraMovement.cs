/*
 * Moves the main camera. It starts at the goal, then after one second eases toward the player, or
 * toward the midpoint of two pieces once the player is dead, with a random shake that fades out. A
 * press stops the follow and lets the pointer drag the view, and a second press soon after release
 * resumes following. Pause, death, firing and camera-lock come from the static Variables flags.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraMovement : MonoBehaviour {

    public bool unlockTutorial;
    Transform player, piece1, piece2;
    public float dragSpeed = 2f;
    public float speed, time;
    public bool startMove;
    
    private Vector3 hit_position = Vector3.zero;
    private Vector3 current_position = Vector3.zero;
    private Vector3 camera_position = Vector3.zero;
    private Vector3 dragOrigin;
    float z;

    public float shake = 0f;
    public float decreaseFactor = 1f;
    bool useScreenShake;

    public bool tapping;
    float tapTime = 0.15f;
    float lastTap;

    public bool returnTutorial;

    // Use this for initialization
    void Start () {
        player = GameObject.Find("Player").transform;
        // The 20-unit step back on z is the same offset every follow target below uses.
        transform.position = GameObject.Find("Goal").transform.position - new Vector3(0,0,20) ;
        StartCoroutine("StartMove");

        // The setting is read only here, so changing it later has no effect until the next Start.
        if (PlayerPrefs.GetInt("ScreenShake") == 1)
            useScreenShake = true;
        else
            useScreenShake = false;
    }

    public IEnumerator StartMove()
    {
        yield return new WaitForSeconds(1);
        time = 0;
        startMove = true;
    }

    // Update is called once per frame
    void Update () {
        // Other code sets shake, and it counts down by decreaseFactor per second; with the setting
        // off it is forced to zero, which removes the follow offset.
        if (shake > 0 && useScreenShake)
        {
            shake -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shake = 0f;
        }
        
        if (!Variables.GamePaused)
        {
            if (startMove)
            {
                // Tutorial player movement starts only after the first drag has set
                // unlockTutorial, and returnTutorial makes it happen once.
                if (Variables.isTutorial && !returnTutorial && unlockTutorial)
                {
                    GameObject.Find("TutorialCanvas").GetComponent<TutorialPlayable>().StartPlayerMovement();
                    returnTutorial = true;
                }
                // time is the Lerp factor, and Lerp clamps it to 1: with speed 2 the camera eases
                // for about half a second and then sits on the target each frame.
                time += Time.deltaTime * speed;

                if (!Variables.PlayerIsDead)
                {
                    Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, (player.position - new Vector3(0, 0, 20)) + new Vector3(Random.insideUnitCircle.x, Random.insideUnitCircle.y, 0f) * shake, time);
                }
                else
                {
                    if (piece1 == null)
                    {
                        // The pieces are looked up only while piece1 is unset; if either is
                        // missing, the camera stays where it is.
                        piece1 = GameObject.Find("Piece")?.transform;
                        piece2 = GameObject.Find("Piece (9)")?.transform;
                    }

                    if (piece1 && piece2)
                        Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, ((piece1.position + piece2.position) / 2) - new Vector3(0, 0, 20) + new Vector3(Random.insideUnitCircle.x, Random.insideUnitCircle.y, 0f) * shake, time);
                }
            }

            if (!Variables.PlayerIsFiring && !Variables.CameraLocked)
            {
                if (!tapping)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        // A press stops following and records the pointer and camera positions,
                        // which LeftMouseDrag measures from.
                        startMove = false;
                        hit_position = Input.mousePosition;
                        camera_position = transform.position;
                    }

                    if (Input.GetMouseButton(0))
                    {
                        current_position = Input.mousePosition;
                        LeftMouseDrag();
                    }

                    if (Input.GetMouseButtonUp(0))
                    {
                        time = .05f;
                        // After release, tapping stays true for tapTime (0.15 s), and during that
                        // time a new press resumes following instead of starting a drag.
                        StartCoroutine("SingleTap");
                    }
                }
                else
                {
                    // Presses over UI are ignored, and this return also skips the rest of the
                    // frame.
                    if (EventSystem.current.IsPointerOverGameObject())
                        return;

                    if (Input.GetMouseButtonDown(0))
                    {
                        time = .05f;
                        startMove = true;
                    }
                }
            }
        }
    }

    public IEnumerator SingleTap()
    {
        tapping = true;
        yield return new WaitForSeconds(tapTime);

        if (tapping) tapping = false;
    }
    
    void LeftMouseDrag()
    {
        current_position.z = hit_position.z = camera_position.y;
        // Moving the pointer right gives a positive world difference; negating it sends the camera
        // left, so the scene seems to follow the pointer.
        Vector3 difference = Camera.main.ScreenToWorldPoint(current_position) - Camera.main.ScreenToWorldPoint(hit_position);
        difference *= -1;

        Vector3 move_to_position = camera_position + difference;

        transform.position = move_to_position;

        if (Variables.isTutorial && !unlockTutorial)
        {
            GameObject.Find("TutorialCanvas").GetComponent<TutorialPlayable>().CameraMoved();
            unlockTutorial = true;
        }
    }
}
