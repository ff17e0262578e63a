/*
 * Moves a platform each physics step, either turning it about its z axis or sliding it between two
 * points. Start fixes the slide end points or the rotation target from the Inspector settings, and
 * FixedUpdate then advances the motion by speed while groundIsMoving is true. groundIsMoving,
 * alreadyRotatedFloat and swapDirection are shared state. StartMovement, RestartMovement and the
 * coroutines change that state outside the physics step to pause, resume or reverse the motion. A
 * sliding platform with destroyAtEnd detaches a carried player and then destroys itself when it
 * reaches an end.
 */
using System.Collections;
using UnityEngine;

public class RotatingPlatform : MonoBehaviour
{
    private GameObject player;
    [Range(0.1f, 4f)]
    public float speed = 1f;
    [HideInInspector]
    public bool groundIsMoving;
    public enum MoveDirection { Up, Down, Left, Right }
    public enum RotationType { StopAtEnd, BackAndForth, Continuous, RotateAndStop }
    public enum TypeOfMovement { Rotate, Slide }
    public TypeOfMovement MovementType;
    /// <summary>
    /// Speed applied in a step: 0 while groundIsMoving is false, otherwise speed, so a paused
    /// platform still runs its per-step checks without moving.
    /// </summary>
    private float finalSpeed;
    public bool otherWay;
    public MoveDirection movementDirection;
    public float movementDistance;
    [HideInInspector]
    public Vector3 startSidePosition;
    [HideInInspector]
    public Vector3 endSidePosition;
    public bool stopAtEnd;
    private float slideTimeFraction;
    public bool destroyAtEnd;
    [HideInInspector]
    public RotationType rotationType = RotationType.Continuous;
    [HideInInspector]
    public float rotationLimit;
    /// <summary>
    /// Degrees turned so far, summed from the absolute step size so it grows even when speed is
    /// negative.
    /// </summary>
    public float alreadyRotatedFloat;
    /// <summary>
    /// Target z angle in degrees: rotationLimit added to the starting z angle, set only when
    /// rotationLimit is non-zero.
    /// </summary>
    private float rotateToLimit;
    [HideInInspector]
    public bool returnBackToStart;
    public float waitingTime;
    public bool stopRotationMovement;
    /// <summary>
    /// Marks the return half of a back-and-forth rotation or of a slide.
    /// </summary>
    private bool swapDirection;
    public bool restarting;
    public bool startWithMovement = true;

    public void SetSlideEndPosition()
    {
        // PlayerPrefs returns 0 for a missing key, so Left and Right are swapped unless FlipLevel
        // was set to 1; each call made while it is 0 swaps them again.
        if (PlayerPrefs.GetInt("FlipLevel") == 0)
        {
            if (movementDirection == MoveDirection.Right)
            {
                movementDirection = MoveDirection.Left;
            }
            else if (movementDirection == MoveDirection.Left)
            {
                movementDirection = MoveDirection.Right;
            }
        }
        // The end point is the start plus movementDistance along one axis; for example start
        // (2,0,0), Left and distance 3 give (-1,0,0).
        switch (movementDirection)
        {
            case MoveDirection.Up:
                endSidePosition = startSidePosition + new Vector3(0, movementDistance, 0);
                break;
            case MoveDirection.Down:
                endSidePosition = startSidePosition + new Vector3(0, -movementDistance, 0);
                break;
            case MoveDirection.Right:
                endSidePosition = startSidePosition + new Vector3(movementDistance, 0, 0);
                break;
            case MoveDirection.Left:
                endSidePosition = startSidePosition + new Vector3(-movementDistance, 0, 0);
                break;
        }
    }

    void Start()
    {
        player = GameObject.Find("Player");
        groundIsMoving = startWithMovement;
        switch (MovementType)
        {
            case TypeOfMovement.Rotate:
                if (rotationLimit != 0)
                {
                    // Example: a limit of 90 and a start angle of 30 give a target of 120.
                    rotateToLimit = rotationLimit + gameObject.transform.rotation.eulerAngles.z;
                }
                if (otherWay)
                {
                    speed = -speed;
                }
                break;
            case TypeOfMovement.Slide:
                // These two steps leave startSidePosition equal to the platform's current
                // position, whatever was stored before.
                var distance = startSidePosition - transform.position;
                startSidePosition = startSidePosition - distance;
                SetSlideEndPosition();
                // Swapping the ends makes the first slide run from the computed end back toward
                // the current position.
                if (otherWay)
                {
                    var backupStartPosition = startSidePosition;
                    startSidePosition = endSidePosition;
                    endSidePosition = backupStartPosition;
                }
                break;
        }
    }

    void FixedUpdate()
    {
        if (!groundIsMoving)
        {
            finalSpeed = 0;
        }
        else
        {
            finalSpeed = speed;
        }
        switch (MovementType)
        {
            case TypeOfMovement.Rotate:
                // Rotate adds finalSpeed degrees per physics step, not scaled by time, so the turn
                // rate follows the fixed timestep.
                switch (rotationType)
                {
                    case RotationType.Continuous:
                        gameObject.transform.Rotate(Vector3.forward * finalSpeed);
                        break;
                    case RotationType.StopAtEnd:
                        // With a rotationLimit of 0 this never stops, so the platform turns like
                        // Continuous. Example: speed 1 and limit 90 rotate for 90 steps, then the
                        // next step clears groundIsMoving.
                        if (alreadyRotatedFloat >= rotationLimit && rotationLimit != 0)
                        {
                            gameObject.transform.rotation.eulerAngles.Set(0, 0, rotateToLimit);
                            groundIsMoving = false;
                            return;
                        }
                        alreadyRotatedFloat = alreadyRotatedFloat + Mathf.Abs(finalSpeed);
                        gameObject.transform.Rotate(Vector3.forward * finalSpeed);
                        break;
                    case RotationType.BackAndForth:
                        // The count rises to rotationLimit and falls back to 0, turning the
                        // opposite way while swapDirection is set.
                        if (alreadyRotatedFloat >= rotationLimit && !swapDirection)
                        {
                            swapDirection = true;
                        }
                        if (alreadyRotatedFloat <= 0 && swapDirection)
                        {
                            swapDirection = false;
                        }
                        if (!swapDirection)
                        {
                            alreadyRotatedFloat = alreadyRotatedFloat + Mathf.Abs(finalSpeed);
                            gameObject.transform.Rotate(Vector3.forward * finalSpeed);
                        }
                        else
                        {
                            alreadyRotatedFloat = alreadyRotatedFloat - Mathf.Abs(finalSpeed);
                            gameObject.transform.Rotate(-Vector3.forward * finalSpeed);
                        }
                        break;
                    case RotationType.RotateAndStop:
                        // The coroutine sets startWithMovement before its first wait, so it is not
                        // started again on the next step; after waitingTime it sets
                        // groundIsMoving.
                        if (!startWithMovement)
                        {
                            StartCoroutine("RotateAndStopCoroutine");
                        }
                        // The count grows before the check, so the step that would pass the limit
                        // is not applied. Example: speed 1, limit 90: steps that bring the count
                        // to 1 through 90 rotate, and the count of 91 stops it. While paused,
                        // finalSpeed is 0, so the count stays above the limit until the coroutine
                        // resets it.
                        alreadyRotatedFloat = alreadyRotatedFloat + Mathf.Abs(finalSpeed);
                        if (alreadyRotatedFloat <= rotationLimit)
                        {
                            gameObject.transform.Rotate(Vector3.forward * finalSpeed);
                            return;
                        }
                        else
                        {
                            if (groundIsMoving)
                            {
                                groundIsMoving = false;
                                StartCoroutine("RotateAndStopCoroutine");
                            }
                        }
                        break;
                }
                break;
            case TypeOfMovement.Slide:
                if (!swapDirection)
                {
                    // In FixedUpdate Time.deltaTime is the fixed timestep, so speed counts full
                    // paths per second: speed 0.5 takes 2 seconds from start to end. Lerp clamps
                    // the fraction, so the position holds at an end even after the fraction passes
                    // 0 or 1.
                    slideTimeFraction += Time.deltaTime * finalSpeed;
                    gameObject.transform.position = Vector3.Lerp(startSidePosition, endSidePosition, slideTimeFraction);
                    // With stopAtEnd the direction never flips, so the platform stays at the end.
                    if (slideTimeFraction >= 1 && !stopAtEnd)
                    {
                        swapDirection = true;
                    }
                }
                else
                {
                    slideTimeFraction -= Time.deltaTime * finalSpeed;
                    gameObject.transform.position = Vector3.Lerp(startSidePosition, endSidePosition, slideTimeFraction);
                    if (slideTimeFraction <= 0)
                    {
                        swapDirection = false;
                    }
                }
                // The fraction changes before this check, so a moving platform starting at 0 does
                // not trigger it on its first step.
                if (slideTimeFraction <= 0 || slideTimeFraction >= 1)
                {
                    if (destroyAtEnd && groundIsMoving)
                    {
                        // Destroying the platform also destroys its children, so the player is
                        // detached first.
                        if (!player.activeInHierarchy || player.transform.parent == gameObject.transform)
                        {
                            player.transform.SetParent(null);
                        }
                        StartCoroutine("DestroyGround");
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Pauses for waitingTime, then clears the count and starts the next RotateAndStop turn.
    /// </summary>
    public IEnumerator RotateAndStopCoroutine()
    {
        startWithMovement = true;
        yield return new WaitForSeconds(waitingTime);

        alreadyRotatedFloat = 0;
        groundIsMoving = true;
    }

    /// <summary>
    /// Start recomputes endSidePosition for Slide platforms, so a value stored here before Start is
    /// replaced.
    /// </summary>
    public void SetRightSide()
    {
        endSidePosition = gameObject.transform.position;
    }

    /// <summary>
    /// Start overwrites startSidePosition with the position the platform has at that time.
    /// </summary>
    public void SetLeftSide()
    {
        startSidePosition = gameObject.transform.position;
    }

    public void AddGroundHitDetect()
    {
        AddGroundHitDetectRecursively(gameObject);
    }

    /// <summary>
    /// Walks the object and all its descendants depth-first, adding one GroundHitDetect for each
    /// box, polygon or circle collider type found, so an object with two of these types gets two
    /// components.
    /// </summary>
    private void AddGroundHitDetectRecursively(GameObject obj)
    {
        if (null == obj)
        {
            return;
        }
        if (obj.GetComponent<BoxCollider2D>())
        {
            obj.AddComponent<GroundHitDetect>();
        }
        if (obj.GetComponent<PolygonCollider2D>())
        {
            obj.AddComponent<GroundHitDetect>();
        }
        if (obj.GetComponent<CircleCollider2D>())
        {
            obj.AddComponent<GroundHitDetect>();
        }

        foreach (Transform child in obj.transform)
        {
            if (null == child)
            {
                continue;
            }
            AddGroundHitDetectRecursively(child.gameObject);
        }
    }

    /// <summary>
    /// Acts only for Rotate platforms that did not start moving; restarting keeps a second call
    /// from starting another reset while one runs.
    /// </summary>
    public void RestartMovement()
    {
        if (!startWithMovement)
        {
            switch (MovementType)
            {
                case TypeOfMovement.Rotate:
                    if (!restarting)
                    {
                        restarting = true;
                        StartCoroutine("ResetMovementEnumerator");
                    }
                    break;
                case TypeOfMovement.Slide:
                    break;
            }
        }
    }

    public void StartMovement()
    {
        // RotateAndStop drives itself through its coroutine, so outside starts are ignored.
        if (rotationType == RotationType.RotateAndStop)
        {
            return;
        }

        groundIsMoving = true;
        switch (MovementType)
        {
            case TypeOfMovement.Rotate:
                // The count resets once it has reached the limit, also when the last step overshot it.
                if (alreadyRotatedFloat >= rotationLimit)
                {
                    alreadyRotatedFloat = 0;
                }
                break;
            case TypeOfMovement.Slide:
                break;
        }
    }

    /// <summary>
    /// Polls once per frame until the platform stops, then resets the count. With returnBackToStart
    /// it reverses speed and runs again, leaving ResetMovementValues to undo the reversal;
    /// otherwise restarting is cleared here.
    /// </summary>
    public IEnumerator ResetMovementEnumerator()
    {
        while (groundIsMoving)
            yield return new WaitForEndOfFrame();
        alreadyRotatedFloat = 0;
        if (returnBackToStart)
        {
            speed = -speed;
            groundIsMoving = true;
            StartCoroutine("ResetMovementValues");
            StopCoroutine("ResetMovementEnumerator");
        }
        else
        {
            restarting = false;
        }
    }

    /// <summary>
    /// Waits for the reverse run to stop, then restores the sign of speed, clears the count and
    /// allows another restart.
    /// </summary>
    public IEnumerator ResetMovementValues()
    {
        while (groundIsMoving)
            yield return new WaitForEndOfFrame();
        speed = -speed;
        alreadyRotatedFloat = 0;
        restarting = false;
        StopCoroutine("ResetMovementValues");
    }

    /// <summary>
    /// Needs at least one child; destroys that child first and the platform itself 0.1 seconds
    /// later.
    /// </summary>
    public IEnumerator DestroyGround()
    {
        Destroy(transform.GetChild(0).gameObject);
        yield return new WaitForSeconds(0.1f);
        Destroy(this.gameObject);
    }
}
