/*
 * Runs a networked goblin archer as a per-frame state machine. Update runs one of three things:
 * the respawn countdown after death, the stun countdown, or GoblinStateDecision.
 * GoblinStateDecision picks an EnemyStates value from the distance to the nearest visible player
 * and attackingTimer, and GoblinStateMachine then runs that state's behavior, which drives the
 * Animator's AnimationState integer. Methods such as Alarmed, AttackFinished, SpawnProjectile and
 * StartDissolving set the flags that the next decision reads. Spawn settings come from the
 * PhotonView's instantiation data.
 */
using UnityEngine;
using UnityEngine.AI;
using Photon.Pun;

public class GoblinAI : MonoBehaviour
{
    // Animation States
    enum EnemyStates
    {
        Idle,
        Walking,
        RunAway,
        Attack,
        Dying
    }

    /// <summary>
    /// Cast to int for the Animator's AnimationState parameter, so declaration order fixes the
    /// values (Idle 0 through AgainstWall 9) that the Animator must match; reordering or inserting
    /// entries changes them.
    /// </summary>
    enum AnimationStates
    {
        Idle,
        Alarmed,
        Walking,
        Backwards,
        Attack,
        Damaged,
        Dying,
        SittingDown,
        StandingStill,
        AgainstWall
    }

    [Header("MISCELLANEOUS VARIABLES")]
    private GameObject closest;

    public NavMeshAgent goblinNavMesh;
    public Rigidbody goblinBody;

    public PhotonView PV;

    public Animator goblinAnimation;
    public GameObject player; // player that enters goblins aggro radius first THIS IS AN ISSUE KEEPING PVP ALIVE
    /// <summary>
    /// Set in Start to defaultAggroRadius minus 3; it is the agent's stopping distance while
    /// chasing and the base of the run-away threshold.
    /// </summary>
    private float defaultStoppingDistance; //this is where goblin stops at when walking toward player
    public Vector3 SpawnPoint;

    public BoxCollider backCollider;

    public float damageTimer;
    public float respawnTime;
    public float transformingTime;
    /// <summary>
    /// Starts at 0, so the first stun ends on its second frame; ending a stun resets it to 1 s for
    /// the next one.
    /// </summary>
    private float stunnedTime;

    private bool againstWall;
    public bool isStunned;
    public bool isSlowed;
    public bool isTransforming;
    public bool isAlerted;

    [Header("AUDIO VARIABLES")]
    public AudioSource goblinSFX;

    public AudioClip alarmedSound;
    public AudioClip walkingSound;
    public AudioClip attackSound;
    public AudioClip hurtSound;
    public AudioClip dyingSound;

    [Header("ATTACK VARIABLES")]
    private EnemyStates enemyStates;

    public float alarmedAggroRadius;
    public bool isAttacking;
    public bool wasAlarmed;
    public float Distance;
    /// <summary>
    /// Counts down while walking or running away. Once it drops below zero, the next decision
    /// chooses Attack. AttackFinished and a lost target reset it to defaultAttackTimer (1 s).
    /// </summary>
    private float attackingTimer;
    /// <summary>
    /// Set when running away starts and cleared only when an attack starts; while it is set, the
    /// decision never picks Walking or RunAway afresh.
    /// </summary>
    private bool runAway;
    private float defaultAttackTimer;
    public float defaultAggroRadius;
    public RangerProjectile bullet; //Bullet Prefab
    public float projectileSpeed;

    [Header("STATS VARIABLES")]
    public bool startDissolving;
    private bool isAlive;
    public float attackDamage;
    public float maxAngle;// Maxangle in which we have a field of vision to attack player
    public float maxRadius;// Our max distance
    private bool isInFOV;
    private Vector3[] targetPosition;
    private GameObject[] gizmoPlayer;
    private GameObject[] target;


    public GameObject healingOrb;

    private void Start()
    {
        // A goblin rebuilt from a spawn event has no instantiation data and keeps what OnEvent set.
        if (PhotonNetwork.IsConnected && gameObject.GetComponent<PhotonView>().InstantiationData != null)
        {
            // Index 1 is damage, 2 aggro radius, 3 view angle, 4 spawn point, 5 a yaw added to the
            // current rotation, 6 the name of the parent object; index 0 is not read. A cast
            // throws if the creator passed another type.
            object[] instantiationData = gameObject.GetComponent<PhotonView>().InstantiationData;
            attackDamage = (float)instantiationData[1];
            defaultAggroRadius = (float)instantiationData[2];
            maxAngle = (float)instantiationData[3];
            SpawnPoint = (Vector3)instantiationData[4];
            transform.Rotate(0, (float)instantiationData[5], 0);
            // If no active object has this name, spawnParent is null and the next line throws.
            GameObject spawnParent = GameObject.Find((string)instantiationData[6]);
            gameObject.transform.SetParent(spawnParent.transform);


        }

        gizmoPlayer = GameObject.FindGameObjectsWithTag("Player");
        // For example, aggro 10 gives an alarmed radius of 15 and a stopping distance of 7: the
        // goblin approaches to 7 units and backs off when closer than 6.
        maxRadius = defaultAggroRadius;
        alarmedAggroRadius = maxRadius + 5f;
        defaultStoppingDistance = maxRadius - 3f;
        defaultAttackTimer = 1f;
        projectileSpeed = 10f;
        isAlive = true;
        wasAlarmed = false;
        isAttacking = false;
        runAway = false;
        againstWall = false;
        backCollider.enabled = false;
        respawnTime = 10f;
        healingOrb.SetActive(false);
        isStunned = false;
        isTransforming = false;
        transformingTime = 3f;
        damageTimer = 1f;


    }

    void Update()
    {
        if (enemyStates != EnemyStates.Idle && (enemyStates != EnemyStates.Dying))
        {
            RotateGoblinModel();
        }


        // After death the dissolve must reach 1 before the 10 s respawnTime countdown starts. Once
        // that passes zero, Defeated is called on each following frame while both conditions hold.
        if (GetComponentInChildren<GoblinDissolve>().dissolveValue >= 1 && GetComponent<EnemyHealth>().enemyHealth <= 0)
        {
            if (respawnTime < 0)
            {
                GetComponent<EnemyHealth>().Defeated();
            }
            else
                respawnTime -= Time.deltaTime;
        }
        else
        {
            if (isStunned == false)
            {
                GoblinStateDecision();
            }
            else
            {
                StunnedBehavior();
            }


        }

    }

    // When goblin is near the wall and it will not approach
    private void OnTriggerEnter(Collider other)
    {
        // The back collider is enabled only while running away; touching a Wall makes that state
        // hold position until idle or walking clears the flag.
        if (other.tag == "Wall")
        {
            againstWall = true;
        }
    }

    private void GoblinStateMachine()
    {
        switch (enemyStates)
        {
            //The goblin is in a idle state this state happens ONLY when goblin respawnts or spawns the first
            //The if the health of the goblin is above 0 and the goblin is not attacking or dying.
            case EnemyStates.Idle:
                player = null;
                idleBehavior();
                break;
            //When goblin enters the on trigger collider zone, the goblin will move in while alerted
            case EnemyStates.Walking:
                walkingBehavior();
                break;
            //When goblin is inside a minRadius RunAway from the player as if the player has a rocket
            case EnemyStates.RunAway:
                runAwayBehavior();
                break;
            //When goblin inside a radius then it will shoot a projectile repeatedly
            case EnemyStates.Attack:
                attackBehavior();
                break;
            //When health of goblin is below than zero it will die and respawn
            case EnemyStates.Dying:
                dyingBehavior();
                break; }
    }

    private void GoblinStateDecision()
    {
        // Alerted goblins search up to 250 units; the radius returns to defaultAggroRadius when an
        // attack starts or the goblin reaches its spawn point.
        if(isAlerted == true)
        {
            maxRadius = 250f;
        }
     
        player = FindClosestEnemy();


        if (GetComponent<EnemyHealth>().enemyHealth > 0)
        {
            if (player != null)
            {
                goblinNavMesh.stoppingDistance = defaultStoppingDistance;
                if (FindClosestEnemy() != null)
                {
                    // Measured in 3D between pivots; Distance keeps its previous value when no
                    // target is found.
                    Distance = Vector3.Distance(this.transform.position, FindClosestEnemy().transform.position);
                }

                // While the timer is at or above zero, distance chooses the state; otherwise the
                // previous state is kept. With stopping distance 7: 8 gives Walking, 6.5 leaves
                // the state unchanged, and 5 gives RunAway (unless attacking or fleeing).
                if (attackingTimer >= 0)
                {
                    if (Distance > maxRadius)
                    {
                        enemyStates = EnemyStates.Idle;
                    }
                    else if (Distance >= goblinNavMesh.stoppingDistance && !isAttacking && !runAway)
                    {
                        enemyStates = EnemyStates.Walking;
                    }
                    else if (Distance < (defaultStoppingDistance - 1) && !isAttacking && !runAway)
                    {
                        enemyStates = EnemyStates.RunAway;
                    }

                }
                else
                {
                    // A timer below zero overrides distance: the goblin attacks even beyond
                    // maxRadius, and the alert search range ends.
                    maxRadius = defaultAggroRadius;
                    isAlerted = false;
                    enemyStates = EnemyStates.Attack;
                }
            }
            else
            {
                // Losing the target restarts the attack delay, so the next approach waits a full
                // second before shooting.
                attackingTimer = defaultAttackTimer;
                enemyStates = EnemyStates.Idle;
            }

        }
        else
        {
            enemyStates = EnemyStates.Dying;
        }

        GoblinStateMachine();

    }
    #region Enemy Behaviors

    //IDLE STATE
    //When goblin is in a idle state or spawns the first
    private void idleBehavior()
    {
        againstWall = false;
        backCollider.enabled = false;

        // wasAlarmed is set by Alarmed and cleared on reaching the spawn point, so a goblin that
        // was never alarmed idles in place.
        if (wasAlarmed)
        {
            GoingBackToSpawnPoint();
        }
        else
        {
            goblinAnimation.SetInteger("AnimationState", (int)AnimationStates.Idle);
        }
    }

    private void GoingBackToSpawnPoint()
    {
       isAlerted = false;
        goblinNavMesh.stoppingDistance = 0;
        if (goblinNavMesh.enabled)
        {
            goblinNavMesh.isStopped = false;
            goblinNavMesh.destination = SpawnPoint;
        }
        goblinAnimation.SetInteger("AnimationState", (int)AnimationStates.Walking);
        // Within 0.2 units of SpawnPoint it sits down; until then it keeps walking and maxRadius
        // stays widened.
        if (Vector3.Distance(transform.position, goblinNavMesh.destination) < 0.2f)
        {
            goblinAnimation.SetInteger("AnimationState", (int)AnimationStates.SittingDown);
            wasAlarmed = false;
            maxRadius = defaultAggroRadius;
        }
    }

    //WALKING STATE
    //When a goblin detects a player and moving toward the player

    private void walkingBehavior()
    {
        againstWall = false;
        backCollider.enabled = false;

        // Until Alarmed fires, the goblin only plays the alarm and widens maxRadius, which keeps
        // the target in range meanwhile.
        if (!wasAlarmed)
        {
            goblinAnimation.SetInteger("AnimationState", (int)AnimationStates.Alarmed);

            maxRadius = alarmedAggroRadius;
        }
        else
        {
            // Both branches chase the closest target and count down attackingTimer, so about one
            // second after the alarm the decision switches to Attack, whether or not the goblin
            // has stopped.
            if (goblinNavMesh.remainingDistance < goblinNavMesh.stoppingDistance)
            {
                if (goblinNavMesh.enabled)
                {
                    goblinNavMesh.isStopped = true;
                    goblinNavMesh.destination = FindClosestEnemy().transform.position;

                }

                goblinAnimation.SetInteger("AnimationState", (int)AnimationStates.StandingStill);

                attackingTimer -= Time.deltaTime;
            }
            else if (goblinNavMesh.remainingDistance >= goblinNavMesh.stoppingDistance)
            {
                if (goblinNavMesh.enabled)
                {
                    goblinNavMesh.isStopped = false;
                    goblinNavMesh.destination = FindClosestEnemy().transform.position;
                    goblinNavMesh.isStopped = false;
                }
                attackingTimer -= Time.deltaTime;

                goblinAnimation.SetInteger("AnimationState", (int)AnimationStates.Walking);
            }


        }
    }


    //RUNAWAY STATE
    //When goblin is within defaultStopping Distance it will runaway

    private void runAwayBehavior()
    {
        backCollider.enabled = true;
        goblinNavMesh.stoppingDistance = 0;
        goblinNavMesh.speed = 2f;
        runAway = true;

        if (!againstWall)
        {
            // calculating a direction backwards from the player
            Vector3 moveDirection = (transform.position - player.transform.position) / 4;

            // Steps a quarter of the player-to-goblin offset further away: with the goblin at the
            // origin and the player at (0,0,8), the destination is (0,0,-2).
            Vector3 destination = transform.position + moveDirection;

            if (goblinNavMesh.enabled)
            {
                goblinNavMesh.destination = destination;
            }
            transform.LookAt(FindClosestEnemy().transform.position);
            goblinAnimation.SetInteger("AnimationState", (int)AnimationStates.Backwards);

        }
        else
        {
            goblinNavMesh.destination = transform.position;
            goblinAnimation.SetInteger("AnimationState", (int)AnimationStates.AgainstWall);
        }
        // The countdown continues while fleeing, so the goblin turns to shoot about a second after
        // backing away.
        attackingTimer -= Time.deltaTime;

    }

    //ATTACK STATE
    //Once goblin arrives the attack position, it will shoot projectiles

    private void attackBehavior()
    {
        // No projectile is made here; SpawnProjectile does that. isAttacking stays true until
        // AttackFinished clears it, which keeps the decision in Attack.
        if (GetComponent<EnemyHealth>().enemyHealth > 0)
        {
            if (goblinNavMesh.enabled)
            {
                goblinNavMesh.isStopped = true;
            }
           

           

            isAttacking = true;
            runAway = false;

            transform.LookAt(FindClosestEnemy().transform.position);

            goblinAnimation.SetInteger("AnimationState", (int)AnimationStates.Attack);

        }

    }

    //DEAD STATE
    //Once the goblin has no health left it stops moving and plays the dying animation
    
    private void dyingBehavior()
    {
        // Most other behaviors check goblinNavMesh.enabled and skip navigation once it is off; the
        // frozen body and disabled box collider keep the corpse in place.
        goblinNavMesh.enabled = false;
      
        backCollider.enabled = false;
        goblinBody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX |
            RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
        GetComponent<BoxCollider>().enabled = false;

        goblinAnimation.SetInteger("AnimationState", (int)AnimationStates.Dying);


    }

    private void StunnedBehavior()
    {
        goblinAnimation.SetInteger("AnimationState", (int)AnimationStates.Damaged);
        if (goblinNavMesh.enabled == true)
        {
            goblinNavMesh.isStopped = true;
        }
        // Runs every frame while isStunned is true. The stun ends when stunnedTime drops below
        // zero, which also resets it to 1 s and makes the body kinematic again.
        if (stunnedTime < 0)
        {
            isStunned = false;
            stunnedTime = 1f;

            if (goblinNavMesh.enabled == true)
            {
                goblinNavMesh.isStopped = false;
            }

            goblinBody.isKinematic = true;
    
        }
        else
        {
            stunnedTime -= Time.deltaTime;
        }

    }


    #endregion
    #region Unity Animation Events

    private void StatusChecks()
    {
        // Acts only while the body is non-kinematic. Each call subtracts a single deltaTime, so
        // these countdowns advance once per call rather than once per frame; transforming uses its
        // own 3 s timer.
        if (!goblinBody.isKinematic)
        {
            if (!isTransforming)
            {
                if (stunnedTime < 0)
                {
                    isStunned = false;
                    stunnedTime = 1f;

                    if (goblinNavMesh.enabled == true)
                    {
                        goblinNavMesh.isStopped = false;
                    }

                    goblinBody.isKinematic = true;
                }
                else
                {
                    stunnedTime -= Time.deltaTime;
                }

            }
            else
            {
                if (transformingTime < 0)
                {
                    isStunned = false;
                    transformingTime = 3f;

                    if (goblinNavMesh.enabled == true)
                    {
                        goblinNavMesh.isStopped = false;
                    }

                    goblinBody.isKinematic = true;
                }
                else
                {
                    transformingTime -= Time.deltaTime;
                }
            }
        }
    }

    //When goblin model rotates in accordance with the rotation of the game object
    private void RotateGoblinModel()
    {
        if (isAlive)
        {
            if (goblinNavMesh.velocity.sqrMagnitude > Mathf.Epsilon)
            {
                transform.rotation = Quaternion.LookRotation(goblinNavMesh.velocity.normalized);
            }
            else if (FindClosestEnemy() != null)
            {
                transform.LookAt(FindClosestEnemy().transform.position);
            }
        }

    }

    //When goblin is close to the on trigger aggro radius zone, then it will play the alarmed animation
    //When player attacks the goblin from the back, automatically goblin will turn back around
    private void Alarmed()
    {
        wasAlarmed = true;
    }

    //When attack is done, navmesh will be starting auto-pilot (allowing goblin to move toward the player again)
    //also the attackTimer will be (1second)
    private void AttackFinished()
    {
        if(goblinNavMesh.enabled)
        {
            goblinNavMesh.isStopped = false;
        }

        isAttacking = false;
        // Attack stays chosen until this clears isAttacking, and the restarted 1 s timer begins
        // the next approach-and-shoot cycle.
        attackingTimer = defaultAttackTimer;
    }

    private void StartDissolving()
    {
        QuestManager.questManager.AddQuestItem("Kill goblins.",1);

        // Integer Random.Range excludes the upper bound, giving 0–5; 3, 4 and 5 show the orb, a
        // one-in-two chance.
        int random = Random.Range(0, 6);
        if (random > 2)
        {
            healingOrb.SetActive(true);
        }

        startDissolving = true;
    }

    public void SpawnProjectile()
    {
        if (player != null)
        {
            // The shot starts 0.5 units above the pivot and 1.5 units ahead along the goblin's
            // facing. It uses local Instantiate rather than PhotonNetwork, so each client creates
            // its own copy. The EnemyAttack tag selects the enemy branch in RangerProjectile.
            Vector3 spawnPosition;
            spawnPosition.x = transform.position.x;
            spawnPosition.y = transform.position.y + 0.5f;
            spawnPosition.z = transform.position.z;
            RangerProjectile projectileObj = Instantiate(bullet, spawnPosition + transform.forward * 1.5f, transform.rotation);
            projectileObj.attackDamage = attackDamage;
            projectileObj.projectileSpeed = projectileSpeed;
            projectileObj.tag = "EnemyAttack";



        }
    }
    #endregion
    #region Detecting of Player

    // It will find player PVP/Multiplayer if players are in the PVP/Multiplayer area
    private GameObject FindClosestEnemy()
    {
        // Player-tagged objects come first. Only when none exist does a fixed order of PvP1–PvP4,
        // Death and ArenaCheckedIn tags decide, returning the first object found with no view or
        // range test.
        target = GameObject.FindGameObjectsWithTag("Player");

        if (target == null || target.Length == 0)
        {
            if (GameObject.FindGameObjectWithTag("PvP1") != null)
            {
                return GameObject.FindGameObjectWithTag("PvP1");
            }
            else if (GameObject.FindGameObjectWithTag("PvP2") != null)
            {
                return GameObject.FindGameObjectWithTag("PvP2");
            }
            else if (GameObject.FindGameObjectWithTag("PvP3") != null)
            {
                return GameObject.FindGameObjectWithTag("PvP3");
            }
            else if(GameObject.FindGameObjectWithTag("PvP4") != null)
            {
                return GameObject.FindGameObjectWithTag("PvP4");
            } 
            else if (GameObject.FindGameObjectWithTag("Death") != null)
            {
                return GameObject.FindGameObjectWithTag("Death");
            }
            else if (GameObject.FindGameObjectWithTag("ArenaCheckedIn") != null)
            {
                return GameObject.FindGameObjectWithTag("ArenaCheckedIn");
            }
        }

        // Among Player objects, keeps the nearest by squared distance that passes inFOV; squaring
        // preserves the order without square roots.
        float closestDistance = Mathf.Infinity;
        Vector3 position = transform.position;

        foreach (GameObject go in target)
        {
            if (go != null)
            {
                isInFOV = inFOV(this.transform, go.transform, maxAngle, maxRadius);

                if (isInFOV)
                {
                    Vector3 diff = go.transform.position - position;
                    float currentDistance = diff.sqrMagnitude;
                    if (currentDistance < closestDistance)
                    {
                        closest = go;
                        closestDistance = currentDistance;
                    }
                }

            }
        }
        // closest is a field kept between calls, so when nothing passes inFOV the previous result
        // is returned again; it is null only until a first target is seen.
        return closest;
    }

    public bool inFOV(Transform checkingObject, Transform target, float maxAngle, float maxRadius)
    {
        Vector3 direction = (target.position - checkingObject.position).normalized;
        direction.y *= 0;
        RaycastHit hit;

        // The ray starts one unit above the checker and runs up to maxRadius; its first hit must
        // be on the Player layer, possibly not target itself. The angle uses a flattened
        // direction, so maxAngle 60 allows a 120° horizontal cone.
        if (Physics.Raycast(checkingObject.position + Vector3.up, (target.position - checkingObject.position).normalized, out hit, maxRadius) && (LayerMask.LayerToName(hit.transform.gameObject.layer) == "Player"))
        {
            if (Vector3.Angle(checkingObject.forward, direction) <= maxAngle)
            {
                return true;
            }
        }

        return false;
    }

    #endregion

    #region Audio Sourcing

    //***** Walking Sound from Animation Events.
    //The script calls the function from the animation using the string
    void WalkingSFX()
    {
        goblinSFX.PlayOneShot(walkingSound, 1f);
    }

    void ThrowingKnifeSFX()
    {
        goblinSFX.PlayOneShot(attackSound, 1f);
    }

    void DyingSoundEffect()
    {
        goblinSFX.PlayOneShot(dyingSound, 1f);
    }

    /// <summary>
    /// Stop cuts any clip still playing on this source before the hurt clip plays at triple volume
    /// scale.
    /// </summary>
    public void GoblinDamagedSound()
    {
        Debug.Log("DAMAGED SOUND");
        goblinSFX.Stop();
        goblinSFX.PlayOneShot(hurtSound, 3f);
    }


    #endregion

}
