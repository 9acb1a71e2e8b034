/*
 * Drives one player's character as a grid-stepping avatar that is normally hidden. Update reads
 * that player's input only while Properties.playTime is set; a step records startingPoint and sets
 * a 6-unit-per-second rigidbody velocity, and FixedUpdate ends the step one unit from the start
 * and snaps resting positions to whole x and z at height 1. Collision and trigger callbacks set
 * hitWall and hitPig, which FixedUpdate reads, and react to grass, gongs, pigs, waves and water.
 * The model is shown only briefly: at spawn, on the show button, on a gong, and on death. Death
 * reports the score to GameManager and schedules Resurrect.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public GameObject Model;
    public int Player;
    /// <summary>
    /// Each step vector has one non-zero axis of 6 units per second. FixedUpdate stops the step
    /// once it passes one unit, so each input moves one grid cell.
    /// </summary>
    private Vector3 moveUp = new Vector3(0, 0, 6f);
    private Vector3 moveDown = new Vector3(0, 0, -6f);
    private Vector3 moveLeft = new Vector3(-6f, 0, 0);
    private Vector3 moveRight = new Vector3(6f, 0, 0);
    /// <summary>
    /// Set at the start of every step. FixedUpdate measures the step against it and puts the
    /// character back here when a wall is hit.
    /// </summary>
    private Vector3 startingPoint;

    public GameObject body;
    public GameObject head;
    public Material material0;
    public Material material1;
    public Material material2;
    public Material material3;

    /// <summary>
    /// While true, GetCharacterMovement and FixedUpdate do nothing. It is cleared only by
    /// Resurrect.
    /// </summary>
    public bool isDead = false;
    /// <summary>
    /// Set on collision enter and cleared on collision exit. FixedUpdate reads both flags to cancel
    /// a step.
    /// </summary>
    public bool hitWall = false;
    public bool hitPig = false;
    GameObject sceneManager;

    /// <summary>
    /// At most one of these is ever true, because a step starts only when all four are false and
    /// the rigidbody is at rest.
    /// </summary>
    bool movingUp = false;
    bool movingDown = false;
    bool movingLeft = false;
    bool movingRight = false;

    public Rigidbody rb;
    private AudioSource audioSource;
    public AudioClip[] steps;

    public AudioClip smokeClip;
    public ParticleSystem smoke;
    public ParticleSystem mark;
    public Color[] colors;
    /// <summary>
    /// Seconds a touched grass tile keeps its "Moving" animator flag before StopGrass clears it.
    /// </summary>
    private float grassAnimationTime = .6f; 

    /// <summary>
    /// Seconds the model stays visible after the show button, before Hide runs.
    /// </summary>
    public float waitToHide = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        sceneManager = GameObject.FindGameObjectWithTag(Constants.SCENE_MANAGER_TAG);

        rb = GetComponent<Rigidbody>();

        // The disappear flag is set at spawn, and StopSmoking clears it half a second later.
        Animator anim = GetComponentInChildren<Animator>();
        if (anim != null)
        {
            anim.SetBool(Constants.ANIM_DISAP, true);
        }

        audioSource = GetComponent<AudioSource>();

        StartCoroutine(StopSmoking());
    }

    /// <summary>
    /// Half a second after spawn this plays the smoke effect and sound, clears the disappear flag
    /// and hides the model. The character is visible only for that first half second.
    /// </summary>
    IEnumerator StopSmoking()
    {
        yield return new WaitForSeconds(.5f);
        smoke.Play();
        audioSource.clip = smokeClip;
        audioSource.Play();

        Animator anim = GetComponentInChildren<Animator>();
        if (anim != null)
        {
            anim.SetBool(Constants.ANIM_DISAP, false);
        }
        Model.SetActive(false);

    }

    /// <summary>
    /// Must be called after the object is created, with the player index. Indices 0 to 3 pick their
    /// own material and any other index falls back to material0. colors is indexed with p directly,
    /// so it needs an entry at that index.
    /// </summary>
    public void AfterCreation(int p)
    {
        Player = p;
        Material mat;
        switch (Player)
        {
            case 0:
                mat = material0;
                break;
            case 1:
                mat = material1;
                break;
            case 2:
                mat = material2;
                break;
            case 3:
                mat = material3;
                break;
            default:
                mat = material0;
                break;
        }

        body.GetComponent<Renderer>().material = mat;
        // Renderer.materials returns a copy of the array. The array has to be written back for the
        // change to slot 1 to take effect.
        Material[] newMaterials = head.GetComponent<Renderer>().materials;
        newMaterials[1] = mat;
        head.GetComponent<Renderer>().materials = newMaterials;

        mark.startColor = colors[Player];
    }



    // Update is called once per frame
    void Update()
    {
        // playTime is a static flag, so one switch enables or disables input for every player at
        // once.
        if (Properties.playTime)
        {
            GetCharacterMovement();
            UsePower();
        }
    }

    /// <summary>
    /// One second after death, this asks GameManager to reset this player, clears isDead, hides the
    /// model behind a smoke puff, and clears both death animation flags.
    /// </summary>
    IEnumerator Resurrect()
    {
        yield return new WaitForSeconds(1);
        sceneManager.GetComponent<GameManager>().ResetPlayer(Player);
        isDead = false;
        Model.SetActive(false);

        Animator anim = GetComponentInChildren<Animator>();
        smoke.Play();
        audioSource.clip = smokeClip;
        audioSource.Play();

        if (anim != null)
        {
            anim.SetBool(Constants.ANIM_DEAD, false);
            anim.SetBool(Constants.ANIM_FALL, false);
        }
    }

    private void FixedUpdate()
    {
        if (isDead)
        {
            return;
        }

        // A wall or pig contact cancels any step in progress. Only a wall also zeroes velocity and
        // puts the character back at startingPoint. After a pig, velocity stays until
        // OnCollisionExit zeroes it.
        if (hitWall || hitPig)
        {
            movingUp = false;
            movingDown = false;
            movingLeft = false;
            movingRight = false;

            // Undo if hit a wall
            if (hitWall)
            {
                rb.velocity = Vector3.zero;
                transform.position = startingPoint;
            }

        }

        // For example, a step up from z = 3 keeps going until z exceeds 4. Then velocity is zeroed
        // and the character is set exactly at z = 4, which drops any overshoot.
        if (movingUp)
        {
            if (transform.position.z > startingPoint.z + 1)
            {
                movingUp = false;
                rb.velocity = Vector3.zero;
                transform.position = startingPoint + Vector3.forward;
            }
        }
        if (movingDown)
        {
            if (transform.position.z < startingPoint.z - 1)
            {
                movingDown = false;
                rb.velocity = Vector3.zero;
                transform.position = startingPoint + Vector3.back;
            }
        }
        if (movingLeft)
        {
            if (transform.position.x < startingPoint.x - 1)
            {
                movingLeft = false;
                rb.velocity = Vector3.zero;
                transform.position = startingPoint + Vector3.left;
            }
        }
        if (movingRight)
        {
            if (transform.position.x > startingPoint.x + 1)
            {
                movingRight = false;
                rb.velocity = Vector3.zero;
                transform.position = startingPoint + Vector3.right;
            }
        }

        // At rest, x and z round to the nearest integer and y is forced to 1. For example, (2.4,
        // 0.9, 5.6) becomes (2, 1, 6). This keeps every character on the grid after any push.
        if (rb.velocity == Vector3.zero)
        {
            Vector3 pos = transform.position;
            transform.position = new Vector3((Mathf.Round(pos.x)), 1f, (Mathf.Round(pos.z)));
        }

    }

    public void ShowModel()
    {
        Model.SetActive(true);
    }

    /// <summary>
    /// Clears the run flag half a second after the step that set it.
    /// </summary>
    IEnumerator StopRunning()
    {
        yield return new WaitForSeconds(.5f);
        Animator anim = GetComponentInChildren<Animator>();
        if (anim != null)
        {
            anim.SetBool(Constants.ANIM_RUN, false);

        }
    }

    /// <summary>
    /// The button name ends with the player index. The press is ignored while the model is already
    /// visible, so repeated presses don't stack Hide coroutines.
    /// </summary>
    void UsePower()
    {
        if (Input.GetButtonDown(Constants.JOYSTICK_SHOW + Player) && !Model.activeSelf)
        {
            mark.Play();
            Model.SetActive(true);
            StartCoroutine(Hide());
        }
    }

    /// <summary>
    /// The model is hidden only if play is still on, so it stays visible when the round has ended.
    /// </summary>
    IEnumerator Hide()
    {
        yield return new WaitForSeconds(waitToHide);
        if (Properties.playTime)
        {
            Model.SetActive(false);
        }
    }

    void GetCharacterMovement()
    {
        if (isDead)
        {
            return;
        }

        // A new step starts only from rest. Direction priority is up, down, left, then right. A
        // D-pad reading of exactly 1 or -1 while held repeats steps as each one finishes, but the
        // keyboard needs a fresh press each time.
        if (!movingUp && !movingDown && !movingLeft && !movingRight && rb.velocity == Vector3.zero)
        {
            if (Input.GetAxis(Constants.DPAD_VERTICAL + Player) == 1 || Input.GetButtonDown(Constants.KEYBOARD_UP + Player))
            {
                // Move Up
                startingPoint = transform.position;
                rb.velocity = moveUp;
                RotateChar(moveUp);
                movingUp = true;


                Animator anim = GetComponentInChildren<Animator>();
                if (anim != null)
                {
                    anim.SetBool(Constants.ANIM_RUN, true);

                }
                PlayStepAudio();

                StartCoroutine(StopRunning());

            }
            else if (Input.GetAxis(Constants.DPAD_VERTICAL + Player) == -1 || Input.GetButtonDown(Constants.KEYBOARD_DOWN + Player))
            {
                // Move Down
                startingPoint = transform.position;
                rb.velocity = moveDown;
                RotateChar(moveDown);
                movingDown = true;

                Animator anim = GetComponentInChildren<Animator>();
                if (anim != null)
                {
                    anim.SetBool(Constants.ANIM_RUN, true);

                }

                PlayStepAudio();
                StartCoroutine(StopRunning());

            }
            else if (Input.GetAxis(Constants.DPAD_HORIZONTAL + Player) == -1 || Input.GetButtonDown(Constants.KEYBOARD_LEFT + Player))
            {
                // Move Left
                startingPoint = transform.position;
                rb.velocity = moveLeft;
                RotateChar(moveLeft);
                movingLeft = true;

                Animator anim = GetComponentInChildren<Animator>();
                if (anim != null)
                {
                    anim.SetBool(Constants.ANIM_RUN, true);

                }

                PlayStepAudio();
                StartCoroutine(StopRunning());

            }
            else if (Input.GetAxis(Constants.DPAD_HORIZONTAL + Player) == 1 || Input.GetButtonDown(Constants.KEYBOARD_RIGHT + Player))
            {
                // Move Right
                startingPoint = transform.position;
                rb.velocity = moveRight;
                RotateChar(moveRight);
                movingRight = true;

                Animator anim = GetComponentInChildren<Animator>();
                if (anim != null)
                {
                    anim.SetBool(Constants.ANIM_RUN, true);

                }

                PlayStepAudio();
                StartCoroutine(StopRunning());

            }
        }
    }

    void PlayStepAudio()
    {
        // The integer overload of Random.Range excludes its upper bound, so any clip can be
        // chosen. steps must not be empty.
        audioSource.clip = steps[Random.Range(0, steps.Length)];
        audioSource.Play();

    }

    /// <summary>
    /// Characters never block each other: on first contact, collision is switched off for that pair
    /// of colliders for good.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        switch (collision.gameObject.tag)
        {
            case Constants.WALL_TAG:
                hitWall = true;
                break;
            case Constants.PIG_TAG:
                hitPig = true;
                break;
            case Constants.CHARACTER_TAG:
                // No clipping
                Physics.IgnoreCollision(
                    GetComponent<Collider>(), 
                    collision.gameObject.GetComponent<Collider>()
                );
                break;
        }
    }

    /// <summary>
    /// killer is the player index credited through UpdateScore. The isDead guard keeps a single
    /// death from being scored twice, for example when two wave colliders touch in the same frame.
    /// </summary>
    public void DieByPlayer(int killer)
    {
        // A player already dead is neither scored nor killed again.
        if (isDead)
        {
            return;
        }

        // Update score
        sceneManager.GetComponent<GameManager>().UpdateScore(killer, Player);

        Animator anim = GetComponentInChildren<Animator>();
        if (anim != null)
        {
            anim.SetBool(Constants.ANIM_DEAD, true);
        }
        Die();
    }

    /// <summary>
    /// A fall has no killer, so this player only loses a point.
    /// </summary>
    public void DieByFall()
    {
        // A player already dead is neither scored nor killed again.
        if (isDead)
        {
            return;
        }

        // Update score
        sceneManager.GetComponent<GameManager>().LosePoint(Player);

        Animator anim = GetComponentInChildren<Animator>();
        if (anim != null)
        {
            anim.SetBool(Constants.ANIM_FALL, true);
        }
        Die();
    }

    /// <summary>
    /// Shared end of both death paths. It reveals the model, cancels any step, stops the body, and
    /// starts the one-second Resurrect timer.
    /// </summary>
    private void Die()
    {
        isDead = true;
        Model.SetActive(true);

        movingUp = false;
        movingDown = false;
        movingLeft = false;
        movingRight = false;

        rb.velocity = Vector3.zero;
        StartCoroutine(Resurrect());
    }

    /// <summary>
    /// Leaving a pig also zeroes velocity, which ends a step that FixedUpdate had cancelled without
    /// stopping.
    /// </summary>
    private void OnCollisionExit(Collision collision)
    {
        switch (collision.gameObject.tag)
        {
            case Constants.WALL_TAG:
                hitWall = false;
                break;
            case Constants.PIG_TAG:
                hitPig = false;
                rb.velocity = Vector3.zero;
                break;
        }

    }

    /// <summary>
    /// Half a second after a gong hit, this clears the gong flag and hides the model again.
    /// </summary>
    IEnumerator StopGonging()
    {
        yield return new WaitForSeconds(.5f);
        Animator anim = GetComponentInChildren<Animator>();
        if (anim != null)
        {
            anim.SetBool(Constants.ANIM_GONG, false);
        }
        Model.SetActive(false);

    }


    private void OnTriggerEnter(Collider other)
    {

        switch (other.gameObject.tag)
        {
            case Constants.GRASS_TAG:
                other.gameObject.GetComponent<Animator>().SetBool("Moving", true);
                other.gameObject.GetComponent<AudioSource>().Play();
                StartCoroutine(StopGrass(other.gameObject.GetComponent<Animator>()));
                break;
            case Constants.GONG_TAG:
                // TriggerWave's result decides the feedback: the model is shown and the gong sound
                // played only when it returns true.
                if (other.GetComponent<GongTile>().TriggerWave(Player))
                {
                    Model.SetActive(true);
                    other.gameObject.GetComponent<AudioSource>().Play();
                    Animator anim = GetComponentInChildren<Animator>();
                    if (anim != null)
                    {
                        anim.SetBool(Constants.ANIM_GONG, true); 
                    }
                    StartCoroutine(StopGonging());
                }
                break;
            case Constants.PIG_TAG:
                other.GetComponent<PigBehaviour>().TriggerPig();
                break;
            case Constants.WAVE_TAG:
                // The GongTile above the wave records which player started it. That player ignores
                // the wave's collider from then on, and any other player dies with the starter
                // credited.
                int starter = other.gameObject.GetComponentInParent<GongTile>().startedByPlayer;
                if (starter == Player)
                {
                    // No clipping
                    Physics.IgnoreCollision(
                        GetComponent<Collider>(),
                        other.gameObject.GetComponent<Collider>()
                    );
                }
                else
                {
                    DieByPlayer(starter);
                }
                break;
            case Constants.WATER_TAG:
                // Clear before Play restarts the splash from the beginning even if it is still
                // playing.
                ParticleSystem ps = other.gameObject.GetComponentInChildren<ParticleSystem>();
                ps.Clear();
                ps.Play();
                other.gameObject.GetComponent<AudioSource>().Play();
                break;
        }

        
    }


    /// <summary>
    /// The x component is checked first. Right gives yaw 180, left 0, up 90 and down -90. The x and
    /// z tilt is kept, and a zero vector leaves the rotation unchanged.
    /// </summary>
    void RotateChar(Vector3 v)
    {
        if (v.x > 0)
        {
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, 180, transform.eulerAngles.z);
        }
        else if (v.x < 0)
        {
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, 0, transform.eulerAngles.z);
        }
        else if (v.z > 0)
        {
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, 90, transform.eulerAngles.z);
        }
        else if (v.z < 0)
        {
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, -90, transform.eulerAngles.z);
        }
    }

    IEnumerator StopGrass(Animator grassAnimator)
    {
        yield return new WaitForSeconds(grassAnimationTime);
        grassAnimator.SetBool("Moving", false);

    }



    private void OnTriggerExit(Collider other)
    {
        switch (other.gameObject.tag)
        {
            case Constants.GRASS_TAG:
                // Every renderer under the grass tile is tinted green when the character leaves
                // it.
                other.GetComponentsInChildren<Renderer>().ToList().ForEach(r => r.material.color = Color.green);
                break;

        }
    }


    /// <summary>
    /// Lerps the character from its position toward position plus move. timer grows by ten times
    /// the frame time per loop, so the move takes about a tenth of a second. It stops early on a
    /// wall or pig contact, and ends by snapping to the grid and clearing hitWall.
    /// </summary>
    IEnumerator MoveCharacter(Vector3 move)
    {
        float timer = 0f;
        Vector3 startPos = transform.position;
        while (timer < 1)
        {
            transform.position = Vector3.Lerp(startPos, startPos + move, timer);
            timer += Time.deltaTime * 10f;
            if (hitWall || hitPig)
            {
                // If we were stopped because of a collider, get out
                move = Vector3.zero;
                break;
            }
            yield return new WaitForSeconds(Time.deltaTime);
        }
        
        // For example, a start of (2, 1, 3) with move (0, 0, 1) ends at (2, 1, 4).
        transform.position = new Vector3(Mathf.Round((startPos + move).x), 1f, Mathf.Round((startPos + move).z));
        if (hitWall)
        {
            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
        hitWall = false;
    }

}
