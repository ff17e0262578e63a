/*
 * Implements slingshot launching. MouseDown, which is public and not called from Update, starts
 * aiming when the player is grounded. Update then calls MouseDrag while the button is held, to
 * draw a clamped aiming line, and MouseUp on release, to launch the player away from the drag
 * point. Each frame, Update also sets isGrounded from an overlap circle, sticks the player to
 * sticky ground once PlayerHasFired is set, and starts KillPlayer on damage ground. Static flags
 * in Variables carry this state between calls and other scripts, and collisions sort the touched
 * ground by layer name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerMovement : MonoBehaviour
{
    public bool isGrounded = true;
    public bool tutorial;
    public VariablesSet variablesSetScript;

    GameObject player;
    Rigidbody2D playerRb;

    public bool freezeOneStart;

    public bool dontParent;
    public LayerMask stickyGroundLayer;
    public LayerMask damageGroundLayer;
    public LayerMask groundLayers;
    Variables.GroundType lastTouchedGround;

    public GameObject playerPieces;


    UIButtons UIButtonsScript;

    LineRenderer _lineRenderer;
    Vector3 _initialPosition;
    Vector3 _currentPosition;
    public float maxMouseDistance = 1;
    public Color c1;
    public Color c2;



    private bool flying;
    public ParticleSystem particles;

    RigidbodyConstraints2D originalConstraints;

    Vector2 diff;
    Vector2 mosPos;

    public GoalScript goalScript;

    private bool playerHasMovedYet;

    void Start()
    {
        goalScript = GameObject.Find("Goal").GetComponent<GoalScript>();


        variablesSetScript = GameObject.Find("Essentials").GetComponent<VariablesSet>();

        // Static fields keep their values across scene loads, so each level start clears death,
        // pause and the shot count.
        Variables.PlayerIsDead = false;
        Variables.GamePaused = false;
        Variables.shotsTaken = 0;

        player = GameObject.Find("Player");
        playerRb = player.GetComponent<Rigidbody2D>();
        originalConstraints = playerRb.constraints;

        // The position stays frozen until the first launch restores originalConstraints.
        if (freezeOneStart)
        {
            playerRb.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY;
        }

        UIButtonsScript = GameObject.Find("Canvas").GetComponent<UIButtons>();

        _lineRenderer = player.GetComponent<LineRenderer>();
        _lineRenderer.enabled = false;
        _lineRenderer.startWidth = 0f;
        _lineRenderer.endWidth = 0.25f;
    }

    /// <summary>
    /// Returns the point where the mouse ray crosses the z = 0 plane, or null when the ray runs
    /// parallel to it.
    /// </summary>
    private Vector3? GetCurrentMousePosition()
    {
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        var plane = new Plane(Vector3.forward, Vector3.zero);

        float distance;

        if (plane.Raycast(ray, out distance))
        {
            return ray.GetPoint(distance);
        }

        return null;
    }

    public void MouseDown()
    {
        if (!tutorial && isGrounded && !Variables.GamePaused)
        {
            Variables.PlayerIsFiring = true;
            _initialPosition = player.transform.position;
            _lineRenderer.SetPosition(0, _initialPosition);
            _lineRenderer.positionCount = 1;
            _lineRenderer.enabled = true;
        }
    }

    void MouseDrag()
    {
        if (isGrounded && Variables.PlayerIsFiring && !Variables.GamePaused)
        {
            _initialPosition = player.transform.position;
            _lineRenderer.SetPosition(0, _initialPosition);
            _lineRenderer.positionCount = 1;

            mosPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Clamping caps the aim length: with maxMouseDistance 1 and the mouse 3 units right of
            // the player, the line ends 1 unit right.
            diff = Vector2.ClampMagnitude(mosPos - new Vector2(player.transform.position.x, player.transform.position.y), maxMouseDistance);
            _currentPosition = new Vector2(player.transform.position.x, player.transform.position.y) + diff;
            var dist = Vector3.Distance(_currentPosition, player.transform.position);

            // The texture repeats five times per world unit, so a 1-unit line shows five tiles.
            _lineRenderer.materials[0].mainTextureScale = new Vector3(dist * 5, 1,1);


            _lineRenderer.positionCount = 2;
            _lineRenderer.SetPosition(1, _currentPosition);

            // playerHasMovedYet makes the tutorial notice fire only on the first drag.
            if (Variables.isTutorial && !playerHasMovedYet)
            {
                GameObject.Find("TutorialCanvas").GetComponent<TutorialPlayable>().PlayerClickedAndDragged();
                playerHasMovedYet = true;
            }

        }
        else
        {
            // Hides the line whenever aiming is not allowed, such as in the air or while paused.
            _lineRenderer.enabled = false;
        }
    }

    void MouseUp()
    {
        // The first release of an aimed shot marks the play as started on the goal.
        if (!goalScript.playStarted && Variables.PlayerIsFiring)
        {
            goalScript.playStarted = true;
        }
        if (isGrounded && Variables.PlayerIsFiring && !Variables.GamePaused)
        {

            particles.Play();
            variablesSetScript.GetAudioClip(Variables.AudioClips.PlayerMoving);
            // Detaching first stops a platform the player was parented to from carrying it after
            // launch.
            transform.SetParent(null);
            Variables.shotsTaken++;
            StartCoroutine("GroundCheck");
            Variables.PlayerIsFiring = false;
            flying = true;
            isGrounded = false;
            playerRb.constraints = originalConstraints;
            _lineRenderer.enabled = false;
            Vector3 mousePos = _currentPosition;
            // Get the direction
            Vector3 diffNormalized = (mousePos - player.transform.position).normalized;
            // Calculate the distance between start and finish
            float sqrDistance = (mousePos - player.transform.position).sqrMagnitude;
            // The impulse size is 17.5 * d / √20 for aim length d, about 3.9 at d = 1, and it
            // points opposite to the drag direction.
            playerRb.AddForce(-(diffNormalized * 17.5f * Mathf.Sqrt(sqrDistance / 20)), ForceMode2D.Impulse);
            Camera.main.GetComponent<CameraMovement>().time = 0.0f;
        }
    }

    IEnumerator GroundCheck()
    {
        // Delaying PlayerHasFired keeps the sticky check in Update off for 0.05 s after launch,
        // while the player leaves the surface it fired from.
        yield return new WaitForSeconds(0.05f);
        Variables.PlayerHasFired = true;
    }

    public void StopMovement()
    {
        variablesSetScript.GetAudioClip(Variables.AudioClips.StickyHit);
        particles.Stop();
        playerRb.velocity = Vector3.zero;
        Camera.main.GetComponent<CameraMovement>().shake = 2;
        Camera.main.GetComponent<CameraMovement>().decreaseFactor = 5f;
        // Only position is frozen here, so the player can still rotate while stuck.
        playerRb.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY;
    }

    public void SetParent(GameObject ground)
    {
        getParentRecursive(ground);
    }

    /// <summary>
    /// Climbs from the touched object to the first ancestor with FixPlatforms and parents the
    /// player to it, so the player moves with that platform; with no such ancestor the parent is
    /// left unchanged.
    /// </summary>
    void getParentRecursive(GameObject obj)
    {
        if (obj.GetComponent<FixPlatforms>())
        {
            transform.SetParent(obj.transform);
        }
        else if (obj.transform.parent)
        {
            getParentRecursive(obj.transform.parent.gameObject);
        }
    }

    public IEnumerator KillPlayer()
    {
        // The PlayerIsDead guard makes repeated calls, which Update starts every frame on damage
        // ground, do nothing after the first death.
        if (!Variables.PlayerIsDead)
        {
            particles.Stop(true);
            Variables.PlayerIsDead = true;
            player.GetComponent<SpriteRenderer>().enabled = false;
            player.GetComponent<Rigidbody2D>().simulated = false;
            player.GetComponent<CircleCollider2D>().enabled = false;
            player.GetComponentInChildren<CircleCollider2D>().enabled = false;

            Instantiate(playerPieces, transform.position, Quaternion.identity);

            variablesSetScript.GetAudioClip(Variables.AudioClips.PlayerDied);
            // KillPlayerPiece reads this velocity in its Start to launch the spawned pieces.
            Variables.playerForce = playerRb.velocity;
            Camera.main.GetComponent<CameraMovement>().shake = 20;
            Camera.main.GetComponent<CameraMovement>().decreaseFactor = 60f;
            UIButtonsScript.PlayerDied();
            yield return null;
        }

    }

    // Update is called once per frame
    public void Update()
    {
        if (!tutorial)
        {
            if (Input.GetMouseButton(0))
            {
                MouseDrag();
            }
            if (Input.GetMouseButtonUp(0))
            {
                MouseUp();
            }
        }

        // The grounded radius of 0.7 is larger than the 0.6 used for the sticky and damage checks,
        // so isGrounded turns true slightly farther from a surface than those checks fire.
        if (Physics2D.OverlapCircle(transform.position, 0.7f, groundLayers))
        {
            isGrounded = true;
        }
        else
        {
            isGrounded = false;
        }
        if (Variables.PlayerHasFired)
        {
            if (Physics2D.OverlapCircle(transform.position, 0.6f, stickyGroundLayer))
            {
                StopMovement();
                SetParent(Physics2D.OverlapCircle(transform.position, 0.6f, stickyGroundLayer).gameObject);
                Variables.PlayerHasFired = false;
            }
        }

        if (Physics2D.OverlapCircle(transform.position, 0.6f, damageGroundLayer))
        {
            StartCoroutine("KillPlayer");
            Variables.PlayerHasFired = false;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Layers are matched by name, so renaming GroundSticky, Ground or GroundBounce in the
        // project breaks this routing.
        if (collision.transform.gameObject.layer == LayerMask.NameToLayer("GroundSticky"))
        {
            if (Physics2D.OverlapCircle(transform.position, 0.6f, stickyGroundLayer))
            {
                StopMovement();
                SetParent(Physics2D.OverlapCircle(transform.position, 0.6f, stickyGroundLayer).gameObject);
                Variables.PlayerHasFired = false;
                lastTouchedGround = Variables.GroundType.Sticky;
            }
        }
        else if (collision.transform.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            variablesSetScript.GetAudioClip(Variables.AudioClips.SlideHit);
            // Plain ground parents the player to a FixPlatforms ancestor unless dontParent is set,
            // without stopping its movement.
            if (!dontParent)
            {
                SetParent(Physics2D.OverlapCircle(transform.position, 0.6f, groundLayers).gameObject);
            }
            Variables.PlayerHasFired = false;
            lastTouchedGround = Variables.GroundType.Slide;
        }
        else if (collision.transform.gameObject.layer == LayerMask.NameToLayer("GroundBounce"))
        {
            // Bounce ground only clears PlayerHasFired, records the ground type and plays a sound.
            Variables.PlayerHasFired = false;
            lastTouchedGround = Variables.GroundType.Bounce;
            variablesSetScript.GetAudioClip(Variables.AudioClips.BounceHit);
        }
    }
}
