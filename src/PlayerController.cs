/*
 * Drives a networked top-down player each frame. Update first runs timers that undo slows, release
 * stuck actions and react to a child Shield, and shows the owner's class action bar. It then calls
 * PlayerLoop unless the player is transforming, and online only for the owning client. PlayerLoop
 * picks the ability slot, aims and moves through Aim, handles death and a timed respawn, and steps
 * the PlayerState machine. actionFlag and controllerLock are shared with class scripts such as
 * RogueClass, and activeWeapon is synced to remote copies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
public class PlayerController : MonoBehaviourPunCallbacks, IPunObservable
{
    [HeaderAttribute("Player Variables")]  
    private bool _isGrounded = true;
    private  PhotonView PV;
    private EchoEffect dashEcho;
    public bool canDash = true;
    public float speed = 6.0f;
    public float gravity = -9.81f;
    /// <summary>
    /// Dash strength; Aim scales the impulse so that, with drag, a dash along a unit move direction
    /// travels roughly this many units.
    /// </summary>
    public float dash = 5.0f;

    public float forwardsBackwards;
    public float leftRight;
    /// <summary>
    /// Point under the mouse on the y = 0 ground plane, refreshed by Aim; Move measures the walk
    /// direction against it.
    /// </summary>
    public Vector3 pointToLook;
    public Vector3 lookingAtTarget;
    /// <summary>
    /// Velocity that Aim integrates: gravity on y and dash impulses on x and z. Aim divides it down
    /// by _Drag every frame and applies it with CharacterController.Move.
    /// </summary>
    public Vector3 _Velocity;
    /// <summary>
    /// Per-axis drag rates used in Aim; a zero component means no slowing on that axis and no dash
    /// impulse on it.
    /// </summary>
    public Vector3 _Drag;

    public PlayerState currentState;

    private GameObject mainCamera;
    public Animator anim;
    private CharacterController moveCharacter;
    private PlayerCombat combatManager;
    private PlayerStats statManager;
    
    public int activeWeapon =0;
    public int activeAbility = 0;
    /// <summary>
    /// True while an attack or ability runs, and it blocks new ones. Class scripts clear it, or the
    /// fallback in Update does after two seconds.
    /// </summary>
    public bool actionFlag = false;
    /// <summary>
    /// While true, Aim and the state machine are skipped. Death and abilities set it; respawn or
    /// the two-second fallback clears it.
    /// </summary>
    public bool controllerLock = false;

    /// <summary>
    /// Countdown until the next dash is allowed; the first wait is 2 seconds, later waits start
    /// from dashCooldown.
    /// </summary>
    private float dashTime = 2f;
    /// <summary>
    /// How long the dash echo stays visible; set to 0.5 seconds when a dash starts.
    /// </summary>
    private float dashDuration = 1.5f;
    public float dashCooldown = 2.0f;

    public AudioSource audioSource;
    public AudioClip audioClip;

    public bool startRespawnTimer = false;
    public GameObject[] respawnPoints;

    public GameObject warriorBar;
    public GameObject mageBar;
    public GameObject rogueBar;

    private Vector3 moveVector = Vector3.zero;
    public float respawnTime = 5.0f;
    public bool isAlive = true;
    public bool activeActionBar = true;
    public float damageTimer = 2f;
    public float speedTimer = 2f;
    /// <summary>
    /// Seconds the PlayerCombat slow area stays enabled before Update switches it off.
    /// </summary>
    public float slowTimer = 15f;
    /// <summary>
    /// Grace period after which a still-set actionFlag is forced off.
    /// </summary>
    public float frozenPlayerTimer = 2f;

    public bool shieldOn;
    public bool isTransforming;

    public UnityEngine.AI.NavMeshObstacle npcEvade;

    public bool inTown;

    private string currentStateString;
    public CooldownFadeScript cooldownScript;

    private void Awake()
    {
        if (GetComponent<PhotonView>())
        {
            PV = GetComponent<PhotonView>();
        }
        else
        {
            Debug.Log("There is not PhotonView on this player?");
        }
    }

    void Start()
    {
        npcEvade = GetComponent<UnityEngine.AI.NavMeshObstacle>();
        if (GetComponent<PhotonView>())
        {
            PV = GetComponent<PhotonView>();
        }
        else
        {
            Debug.Log("There is not PhotonView on this player?");
        }

        if (GetComponent<CharacterController>())
        {
            moveCharacter = GetComponent<CharacterController>();
        }
        else
        { 
            Debug.LogError("No CharacterController attached"); 
        }
        


        // The camera is looked up by tag; PlayerLoop retries later if it is not found yet.
        if (mainCamera == null)
        {
            mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        }
        else
        { 
            Debug.LogError("PlayerController Script: camera error"); 
        }
        anim = GetComponent<Animator>();
        combatManager = GetComponent<PlayerCombat>();
        if (GetComponent<EchoEffect>())
        {
            dashEcho = GetComponent<EchoEffect>();
            dashEcho.enabled = false;
        }
        currentState = PlayerState.Idle;
      
       
        GetComponent<AudioSource>();

        // Bars are found by exact scene name. While activeActionBar is true, the warrior bar
        // starts shown and the mage and rogue bars hidden.
        if (GameObject.Find("!Action Warrior Bar") != null)
        {
            warriorBar = GameObject.Find("!Action Warrior Bar");
            warriorBar.gameObject.SetActive(activeActionBar);
        }
        
        if (GameObject.Find("!Action Mage Bar") != null)
        {
           
            mageBar = GameObject.Find("!Action Mage Bar");
            mageBar.gameObject.SetActive(!activeActionBar);

        }

        if (GameObject.Find("!Action Rogue Bar") != null)
        {
           
            rogueBar = GameObject.Find("!Action Rogue Bar");
            rogueBar.gameObject.SetActive(!activeActionBar);

        }

        // Only the model at index activeWeapon stays on, so classModels needs more entries than
        // activeWeapon's value.
        for (int i = 0; i < classModels.Count; i++)
        {
            classModels[i].SetActive(false);
        }
        classModels[activeWeapon].SetActive(true);
    }




    void Update() 
    {
        // Fallback for actions that never report their end. After two seconds with actionFlag set,
        // the flag, the controller lock and the Ability and Attack animator integers are all
        // cleared. While actionFlag is false, the timer stays at its full 2 seconds.
        if (actionFlag)
        {
            if (frozenPlayerTimer <= 0f)
            {
                frozenPlayerTimer = 2f;
                actionFlag = false;
                
                if (controllerLock)
                {
                    controllerLock = false;
                }
                if (anim.GetInteger("Ability") != 0)
                {
                    anim.SetInteger("Ability", 0);
                }
                if (anim.GetInteger("Attack") != 0)
                {
                    anim.SetInteger("Attack", 0);
                }
            }
            else
            {
                frozenPlayerTimer -= Time.deltaTime;
            }
        }
        else
        {
            frozenPlayerTimer = 2f;
        }

        // A speed of 3.5 or lower counts as slowed, and after two seconds of it speed goes back to
        // 6. Example: speed 3 is restored to 6 two seconds later.
        if (speed <= 3.5f)
        {
            speedTimer -= Time.deltaTime;
            if (speedTimer <= 0f)
            {
                speed = 6f;
                speedTimer = 2f;
            }
        }

        if (GetComponent<PlayerCombat>().slowArea.enabled)
        {
            slowTimer -= Time.deltaTime;
            if (slowTimer <= 0f)
            {
                GetComponent<PlayerCombat>().slowArea.enabled = false;
                slowTimer = 15f;
            }
        }

        if (inTown == true)
        {
            npcEvade.enabled = true;
        }
        else
        {
            npcEvade.enabled = false;
        }

        // A Shield anywhere under the player sets shieldOn, which stops Move, and further down
        // makes the Rigidbody kinematic.
        if (GetComponentInChildren<Shield>() != null)
        {
            Debug.Log("SHIELD IS ACTIVE");

            shieldOn = true;
        }
        else
        {
            shieldOn = false;
        }

        // On the owner only, the bar of the class found in the children gets activeActionBar and
        // the other two get its negation, but only if they are currently active.
        if (PV.IsMine)
        {
            if (GetComponentInChildren<WarriorClass>() != null)
            {
                if(warriorBar !=null)         
                warriorBar.gameObject.SetActive(activeActionBar);
                if (mageBar != null)
                {
                    if (mageBar.gameObject.activeInHierarchy)
                    mageBar.gameObject.SetActive(!activeActionBar);
                }
                if (rogueBar != null)
                {
                    if (rogueBar.gameObject.activeInHierarchy)
                    rogueBar.gameObject.SetActive(!activeActionBar);
                }
            }
            if (GetComponentInChildren<MageClass>() != null)
            {
                if (warriorBar != null)
                {
                    if (warriorBar.gameObject.activeInHierarchy)
                    warriorBar.gameObject.SetActive(!activeActionBar);
                }
                if (mageBar != null)
                mageBar.gameObject.SetActive(activeActionBar);
                if (rogueBar != null)
                {
                    if (rogueBar.gameObject.activeInHierarchy)
                    rogueBar.gameObject.SetActive(!activeActionBar);
                }
            }
            if (GetComponentInChildren<RogueClass>() != null)
            {
                if (warriorBar != null)
                {
                    if (warriorBar.gameObject.activeInHierarchy)
                    warriorBar.gameObject.SetActive(!activeActionBar);
                }
                if (mageBar != null)
                {
                    if (mageBar.gameObject.activeInHierarchy)
                    mageBar.gameObject.SetActive(!activeActionBar);
                }
                if (rogueBar != null)
                rogueBar.gameObject.SetActive(activeActionBar);

            }
        }

        if (GetComponentInChildren<Shield>() != null)
        {
            GetComponent<Rigidbody>().isKinematic = true;
        }
        else
        {
            GetComponent<Rigidbody>().isKinematic = false;
        }




        if (!isTransforming)
        {
            if (PhotonNetwork.IsConnected)
            {
                if (PV.IsMine)
                {
                    // When UIManager exists, an open quest panel or quest log also blocks input.
                    // With only a Canvas, just the pause menu does, and with neither, input always
                    // runs.
                    if (GameObject.Find("UIManager") != null && GameObject.Find("Canvas") != null)
                    {
                        if (!GameObject.Find("Canvas").transform.Find("Pause Menu").gameObject.activeInHierarchy && !GameObject.Find("UIManager").transform.Find("QuestCanvas").Find("QuestPanel").gameObject.activeInHierarchy && !GameObject.Find("UIManager").transform.Find("QuestCanvas").Find("QuestLogPanel").gameObject.activeInHierarchy)
                        {
                            PlayerLoop();
                        }
                    }
                    else if(GameObject.Find("Canvas") != null)
                    {    
                        if (!GameObject.Find("Canvas").transform.Find("Pause Menu").gameObject.activeInHierarchy)
                        {  
                            PlayerLoop();
                        }
                    }
                    else
                    {
                        PlayerLoop();
                    }
                }
            }
            else
            {
                if (GetComponent<PauseMenu>() != null)
                {
                    PlayerLoop();
                }
                else 
                {
                    PlayerLoop();
                }
            }
        }
    }

    private void PlayerLoop()
    {

        // Buttons are checked in order, so with several held the later one wins: Ability1 and
        // Ability3 together select slot 2.
        if (Input.GetButton("Ability1")) {
            activeAbility = 0;
        }
        if (Input.GetButton("Ability2")) {
            activeAbility = 1;
        }
        if (Input.GetButton("Ability3")) {
            activeAbility = 2;
        }

        



        // Aim holds gravity, velocity, dashing and weapon switching, so all of them stop while
        // controllerLock is set. When no camera is known, this frame only looks one up by tag, and
        // aiming resumes next frame.
        if (!controllerLock)
        {
            if (mainCamera != null)
            {
                Aim();
            }
            else if (mainCamera = GameObject.FindGameObjectWithTag("MainCamera"))
            {
                mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
            }
        }

        

        // Death is detected once. The Death tag matches neither PlayerDetection's nor PvPArena's
        // checks, and the Dead state locks the controller in this frame's switch.
        if (GetComponent<PlayerStats>().currentHP <= 0f)
        {
            if (isAlive)
            {
                isAlive = false;
                transform.tag = "Death";
                currentState = PlayerState.Dead;
            }
        }

        if (!isAlive)
        {
            // The respawn countdown runs even while locked. After 5 seconds, HP is set to a flat
            // 100 regardless of PlayerStats.maxHP, and the player moves to respawnPoints[0], which
            // must exist.
            if (respawnTime <= 0f)
            {
                controllerLock = false;
                GetComponent<PlayerStats>().currentHP = 100;
                transform.tag = "Player";
                transform.position = respawnPoints[0].transform.position;
                respawnTime = 5f;
                isAlive = true;
                anim.SetInteger("DeadState", 0);
                currentState = PlayerState.Idle;
            }
            else 
            {
                respawnTime -= Time.deltaTime; 
            }
        }


        // Ability, UsingItem and Hurt have no behaviour here; a state set to one of them stays
        // until something else changes it.
        if (!controllerLock)
        {
            
            switch (currentState)
            {
                case PlayerState.Idle:
                    Idle();
                    break;
                case PlayerState.Moving:
                    Move();
                    break;
                case PlayerState.Attacking:
                    Attack();
                    break;
                case PlayerState.Ability:
                    break;
                case PlayerState.UsingItem:
                    break;
                case PlayerState.Hurt:
                    break;
                case PlayerState.Dead:
                    DeathBehavior();
                    break;
                default:
                    break;
            }
        }


    }

    

    /// <summary>
    /// DeadState 6 starts the death animation; the lock stops further state handling until respawn
    /// clears it.
    /// </summary>
    private void DeathBehavior()
    {
        anim.SetInteger("DeadState", 6);
        controllerLock = true;
    }

    /// <summary>
    /// Runs every unlocked frame, not only when aiming. It also integrates gravity and drag, starts
    /// dashes, moves the controller and handles weapon switching.
    /// </summary>
    private void Aim()
    {
        _isGrounded = moveCharacter.isGrounded;
        // Resetting downward speed on the ground keeps gravity from accumulating while standing,
        // so a step off a ledge starts falling from zero.
        if (_isGrounded && _Velocity.y < 0)
        {
            _Velocity.y = 0f;
        }

        _Velocity.y += gravity * Time.deltaTime;
        Ray ray = mainCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
        Plane groundplane = new Plane(Vector3.up, Vector3.zero);
        float rayDistance;

        // If the ray misses the y = 0 plane, because the camera looks parallel to it or away from
        // it, pointToLook keeps its last value.
        if (groundplane.Raycast(ray, out rayDistance))
        {
            pointToLook = ray.GetPoint(rayDistance);
            Debug.DrawLine(ray.origin, pointToLook, Color.red);
            // The target keeps the player's own height, so the character turns only around the
            // vertical axis.
            transform.LookAt(new Vector3(pointToLook.x, transform.position.y, pointToLook.z));

        }

        if (!canDash)
        {
            dashClock();
        }
        // The dash direction is the moveVector left by Move. After Move has returned to Idle, that
        // vector is zero, so the dash plays the roll and echo without adding horizontal speed.
        if (Input.GetButtonDown("Dash") && canDash)
        {
            
            canDash = false;
            dashDuration = 0.5f;
            dashEcho.enabled = true;
            anim.SetBool("Roll", true);
            cooldownScript.DashCooldown(dashCooldown);
             // The impulse per axis is dash · ln(1 + dt·drag) / dt. With drag 5 and dt 0.02 that
             // is 5 · ln(1.1) / 0.02 ≈ 23.8. The drag below then divides velocity by 1.1 each
             // frame, so the summed travel is 23.8 / 5 ≈ 4.77 units, close to dash.
             _Velocity += Vector3.Scale(moveVector, dash * new Vector3((Mathf.Log(1f / (Time.deltaTime * _Drag.x + 1)) / -Time.deltaTime), 0, (Mathf.Log(1f / (Time.deltaTime * _Drag.z + 1)) / -Time.deltaTime)));
        }

        // Discrete drag: each frame every component is divided by 1 + drag·dt, so with drag 5 at
        // 0.02 s a speed of 11 drops to 10.
        _Velocity.x /= 1 + _Drag.x * Time.deltaTime;
        _Velocity.y /= 1 + _Drag.y * Time.deltaTime;
        _Velocity.z /= 1 + _Drag.z * Time.deltaTime;

        // Applied once per frame, separately from the walking move in Move.
        moveCharacter.Move(_Velocity * Time.deltaTime);
        


        if (Input.GetButtonDown("ChangeWeapon"))
        {
            changeWeapon();
        }
    }

    

    /// <summary>
    /// Attack is checked after movement, so pressing a direction while holding Attack still ends in
    /// Attacking this frame.
    /// </summary>
    private void Idle()
    {
        if (Mathf.Abs(Input.GetAxis("Vertical")) > 0 || Mathf.Abs(Input.GetAxis("Horizontal")) > 0)
        {
            if (!controllerLock)
            {
                currentState = PlayerState.Moving;
            }
            
            
        }

        if (Input.GetButton("Attack"))
        {
            if (!actionFlag)
            {
                currentState = PlayerState.Attacking;
            }
        }

    }

    /// <summary>
    /// With a shield up nothing here runs: no movement, no animation update and no return to Idle.
    /// </summary>
    private void Move()
    {
        if (!shieldOn) {

            moveVector = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical"));
            // Clamping keeps diagonal input from being faster: (1, 0, 1) has length 1.41 and
            // becomes about (0.71, 0, 0.71).
            moveVector = Vector3.ClampMagnitude(moveVector, 1);

            moveCharacter.Move(moveVector * Time.deltaTime * speed);

            if (moveVector.magnitude > 0)
            {

                // The blend values measure the walk direction against the facing direction:
                // forwardsBackwards along it, leftRight across it.
                lookingAtTarget = pointToLook - transform.position;
                lookingAtTarget.Normalize();
                forwardsBackwards = Mathf.Clamp(Vector3.Dot(moveVector, lookingAtTarget), -1, 1);
                // (z, 0, −x) turns the look direction a quarter turn to its right. Looking along
                // +z gives (1, 0, 0), so walking +x yields leftRight 1 and forwardsBackwards 0.
                Vector3 perpendicular = new Vector3(lookingAtTarget.z, 0, -(lookingAtTarget.x));
                leftRight = Mathf.Clamp(Vector3.Dot(moveVector, perpendicular), -1, 1);
            }

            else
            {
                forwardsBackwards = 0;
                leftRight = 0;
            }
            
         
            if (moveVector == Vector3.zero)
            {
                currentState = PlayerState.Idle;
            }
            
            // Unlike Idle, attacking from Moving needs a fresh press, not a held button.
            if (Input.GetButtonDown("Attack"))
            {
                if (!actionFlag)
                {
                    currentState = PlayerState.Attacking;
                }
            }
            
            anim.SetFloat("moveLR", leftRight);
            anim.SetFloat("moveFB", forwardsBackwards);
        }
        
    }

    /// <summary>
    /// Starts the attack on every class component found in the children, then returns to Idle in
    /// the same frame. actionFlag stays set until the class script or the two-second fallback
    /// clears it.
    /// </summary>
    private void Attack()
    {

        if (!actionFlag)
        {
            actionFlag = true;
            if (GetComponentInChildren<WarriorClass>() != null)
                GetComponentInChildren<WarriorClass>().startAttack();
            if (GetComponentInChildren<MageClass>() != null)
                GetComponentInChildren<MageClass>().startAttack();
            if (GetComponentInChildren<RogueClass>() != null)
                GetComponentInChildren<RogueClass>().startAttack();
        }

        currentState = PlayerState.Idle;
    }

    /// <summary>
    /// Cycles 0 → 1 → 2 → 0 and lets PlayerCombat switch the weapon to match.
    /// </summary>
    private void changeWeapon()
    {
        activeWeapon++;

        if (activeWeapon > 2)
        {
            activeWeapon = 0;
        }
        combatManager.weaponSwitch();
    }
    /// <summary>
    /// Class scripts such as RogueClass call this to freeze the controller while an ability plays.
    /// </summary>
    public void setControllerLock(bool TF)
    {
        controllerLock = TF;
    }
    public enum PlayerState
    {
        Idle,
        Moving,
        Attacking,
        Ability,
        UsingItem,
        Hurt,
        Dead
    }

    /// <summary>
    /// Called only while canDash is false. Once dashTime drops below zero, it is rearmed to
    /// dashCooldown and dashing is allowed again. The echo turns off once dashDuration runs out.
    /// </summary>
    private void dashClock()
    {
        if (dashTime < 0)
        {
            dashTime = dashCooldown;
            canDash = true;
            

        }
        else
        {
            dashTime -= Time.deltaTime;
        }

        if (dashDuration < 0)
        {
            dashEcho.enabled = false;
        }
        else
        {
            dashDuration -= Time.deltaTime;
        }


    }


    private void RespawnPlayer()
    {
        startRespawnTimer = true;
    }

    /// <summary>
    /// The owner writes activeWeapon and remote copies read it in the same order, so the weapon
    /// index follows the owner.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(activeWeapon);
 

               


        }
        else
        {
            activeWeapon = (int)stream.ReceiveNext();
   
        }
    }

    [SerializeField] private List<GameObject> classModels;

    /// <summary>
    /// Turns off every active model other than the one at activeWeapon; it does not switch the
    /// right model on.
    /// </summary>
    private void classModelMayGlitchCheck()
    {
        Debug.Log("MODEL UPDATING");
        for (int i = 0; i < classModels.Count; i++)
        {
            if (classModels[i].activeInHierarchy && i != activeWeapon)
            {
                classModels[i].SetActive(false);
            }
        }
    }

}
