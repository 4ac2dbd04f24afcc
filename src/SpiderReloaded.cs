/*
 * Drives a networked spider guard from Update. Each frame, StatusChecks first recovers the spider
 * from knockback, transformation or slowing. The spider then either waits out death and respawn,
 * plays its stunned reaction, or runs SpiderStateDecision. That method picks an EnemyStates value
 * from the distance to the nearest target and to SpawnPoint, and passes it to SpiderStateMachine.
 * The state machine sets the agent's speed and calls one behaviour method, which writes the
 * integer AnimationStates parameter on the Animator. Shared fields such as wasAlarmed,
 * aggroRadius, returnToSpawn and stunnedTime link these steps across frames, and bite damage is
 * dealt through a trigger while biteCollider is on.
 */
using UnityEngine;
using UnityEngine.AI;
using Photon.Pun;

public class SpiderReloaded : MonoBehaviour
{
    [Header("MISCELLANEOUS VARIABLES")]
    GameObject closest;
    public NavMeshAgent spiderNavMesh;
    public Rigidbody spiderBody;
    public PhotonView PV;
    public Animator spiderAnimation;
    public Vector3 SpawnPoint;
    public GameObject weaponHitEffect;
    /// <summary>
    /// Recomputed on every decision. At 30 units or more from SpawnPoint the spider stops chasing
    /// and turns back.
    /// </summary>
    public float distanceFromSpawner;
    GameObject[] shieldTarget;

    /// <summary>
    /// Once the leash check sets this, the spider stays out of chase states until
    /// GoingBackToSpawnPoint reaches the spawn point and clears it.
    /// </summary>
    public bool returnToSpawn;

    #region Boolean
    public bool isStunned;
    public bool isSlowed; 
    public bool isTransforming;
    public bool isAlerted;
    public bool shieldDetected;
    #endregion

    #region counter/timer
    public float transformingTime;
    public float damageTimer;
    public float respawnTime;
    /// <summary>
    /// One-second countdown shared by the stun, knockback and slow recovery checks. Each of them
    /// resets it to 1 once it drops below zero.
    /// </summary>
    private float stunnedTime;
    #endregion

    #region AnimationState
    /// <summary>
    /// Cast to int and written to the Animator's AnimationStates parameter, so the order of these
    /// values must match the controller's transitions.
    /// </summary>
    enum AnimationStates
    {
        Idle,
        Alarmed,
        Walking,
        Attack,
        Damaged,
        Dying,
    }
    #endregion

    #region EnemyStates
    /// <summary>
    /// Logical states chosen by SpiderStateDecision. They are kept separate from AnimationStates,
    /// which also has Alarmed and Damaged.
    /// </summary>
    enum EnemyStates
    {
        Idle,
        Walking,
        Attack,
        Dying,
    }
    #endregion

    #region AUDIO VARIABLES
    [Header("AUDIO VARIABLES")]
    public AudioSource spiderSFX;
    public AudioClip alarmedSound;
    public AudioClip walkingSound;
    public AudioClip biteSound;
    public AudioClip hurtSound;
    public AudioClip dyingSound;
    public AudioClip damagedSound;
    #endregion

    #region COLLISION VARIABLES
    [Header("COLLISION VARIABLES")]
    public BoxCollider biteCollider;
    NavMeshObstacle[] spiderObstacle;
    public BoxCollider pushingPlayer;
    public BoxCollider headCollider;
    #endregion

    #region ATTACK VARIABLES
    [Header("ATTACK VARIABLES")]
    EnemyStates enemyStates = EnemyStates.Idle;

    public float aggroRadius;
    /// <summary>
    /// Set to aggroRadius + 2 in Awake and swapped in on the first sighting, so a spider that has
    /// noticed a player keeps tracking it slightly farther out.
    /// </summary>
    public float alarmedAggroRadius;
    public bool isAttacking;
    /// <summary>
    /// Only Alarmed() sets this. Until then walkingBehavior plays the alarm without moving, and
    /// idleBehavior will not walk home.
    /// </summary>
    public bool wasAlarmed;
    public float Distance;
    public float defaultAggroRadius;
    #endregion

    #region STATS VARIABLES
    [Header("STATS VARIABLES")]
    private bool isAlive;
    public bool startDissolving;
    public float biteDamage;
    public GameObject healingOrb;
    #endregion

    /// <summary>
    /// When connected and given instantiation data, reads spawn settings from it: index 1 is bite
    /// damage, 2 the aggro radius, 4 the spawn point, 5 the yaw in degrees and 6 the name passed to
    /// GameObject.Find for the parent. The casts require exactly those types at those indices.
    /// Offline, or without data (an EnemySpawner spider, one rebuilt from a spawn event), the
    /// Inspector values stay.
    /// </summary>
    private void Awake()
    {
        stunnedTime = 1f;
        damageTimer = 1f;
        transformingTime = 3f;
        isStunned = false;

        if (PhotonNetwork.IsConnected && gameObject.GetComponent<PhotonView>().InstantiationData != null)
        {
            object[] objectData = gameObject.GetComponent<PhotonView>().InstantiationData;

            defaultAggroRadius = (float)objectData[2];
            biteDamage = (float)objectData[1];
            SpawnPoint = (Vector3)objectData[4];

            transform.Rotate(0f, (float)objectData[5], 0f);

            GameObject myParent = GameObject.Find((string)objectData[6]);
            gameObject.transform.SetParent(myParent.transform);
        }

        // Runs after the network read so the alarmed radius derives from the received value; for
        // example, 8 gives 10.
        aggroRadius = defaultAggroRadius;
        alarmedAggroRadius = aggroRadius + 2;
        spiderNavMesh = GetComponent<NavMeshAgent>();
        spiderAnimation = GetComponent<Animator>();
        spiderSFX = GetComponent<AudioSource>();
        startDissolving = false;
        isAlive = true;

        wasAlarmed = false;

        biteCollider.enabled = false;
        returnToSpawn = false;

        // The orb starts hidden and is revealed only by StartDissolving.
        healingOrb.SetActive(false);
        isTransforming = false;

        // Seconds to wait after the body has fully dissolved before EnemyHealth.Defeated() is
        // called.
        respawnTime = 25f;

    }

    #region UpdateMethod
    void Update()
    {
        // Runs before the branch below so that knockback recovery can clear isStunned in the same
        // frame.
        StatusChecks();

        // When dead and fully dissolved, counts respawnTime down and then calls Defeated() on
        // every later frame, since nothing here resets respawnTime.
        if (GetComponentInChildren<SpiderDissolve>().dissolveValue >= 1 && GetComponent<EnemyHealth>().enemyHealth <= 0)
        {
            if (respawnTime < 0)
            {
                GetComponent<EnemyHealth>().Defeated();
                
            }
            else
            {
                respawnTime -= Time.deltaTime;
            }

        }
        else
        {
            if (!isStunned)
            {
                SpiderStateDecision();
            }
            else
            {
                StunnedBehavior();
            }        
        }

        
        
    }
    #endregion


    #region EnemyCombatMethod
    /// <summary>
    /// Fires for trigger contacts on this object. Disabling the bite collider first means each
    /// activation of it hurts at most one player, once. The hit-effect clone is destroyed after one
    /// second.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if ((other.gameObject.tag == "Player") && isAlive)
        {

            biteCollider.enabled = false;
            spiderSFX.PlayOneShot(biteSound, 1f);

            if (other.gameObject.GetComponent<IDamageable>() != null)
            {
                other.gameObject.GetComponent<IDamageable>().Damage(biteDamage); 
            }

            GameObject clone = Instantiate(weaponHitEffect, other.transform.position, other.transform.rotation);
            Destroy(clone, 1f);
        }
    }
    #endregion


    #region Methods
    /// <summary>
    /// Applies per-state agent settings before the behaviour runs. Attack raises acceleration to 60
    /// and zeroes velocity so the spider halts instead of sliding. Idle and Walking restore speed
    /// 3.5, unless a slow holds it at 0.5 or less until StatusChecks lifts it, and acceleration 8.
    /// </summary>
    void SpiderStateMachine()
    {
        switch (enemyStates)
        {
            case EnemyStates.Idle:
                if (spiderNavMesh.speed > .5f)
                {
                    spiderNavMesh.speed = 3.5f;
                }
                spiderNavMesh.acceleration = 8f;
                idleBehavior();
                break;
            case EnemyStates.Walking:
                if (spiderNavMesh.speed > .5f)
                {
                    spiderNavMesh.speed = 3.5f;
                }
                spiderNavMesh.acceleration = 8f;
                walkingBehavior();
                break;
            case EnemyStates.Attack:
                spiderNavMesh.acceleration = 60f;
                spiderNavMesh.velocity = Vector3.zero;
                if (spiderNavMesh.enabled)
                {
                    spiderNavMesh.isStopped = true;
                }
                attackBehavior();
                break;
            case EnemyStates.Dying:
                dyingBehavior();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Distance keeps its previous value when no target exists. Attack is chosen only once Distance
    /// is at most both 2 and the agent's stoppingDistance. For example, with aggroRadius 10 and
    /// stoppingDistance 1, Distance 12 gives Idle, 1.5 still gives Walking and 0.9 gives Attack.
    /// </summary>
    void SpiderStateDecision()
    {
        
        if (FindClosestEnemy() != null)
        {
            Distance = Vector3.Distance(transform.position, FindClosestEnemy().transform.position);
        }

        distanceFromSpawner = Vector3.Distance(transform.position, SpawnPoint);

        if (GetComponent<EnemyHealth>().enemyHealth <= 0)
        {          
            enemyStates = EnemyStates.Dying;
        }
        else if (distanceFromSpawner < 30f && !(returnToSpawn))
        {
            

            // An alert widens the aggro radius to 100 until the spider reaches attack range, where
            // it is reset.
            if (isAlerted)
            {
                aggroRadius = 100;
            }

            if (GetComponent<EnemyHealth>().enemyHealth > 0)
            {
                
                if (Distance > aggroRadius)
                {
                    enemyStates = EnemyStates.Idle;
                    
                }
                else
                {
                    if ((Distance <= aggroRadius && Distance > 2f) 
                    || Distance > spiderNavMesh.stoppingDistance)
                    {

                        enemyStates = EnemyStates.Walking;
                        
                    }
                    else if (Distance <= 2f  || Distance <= spiderNavMesh.stoppingDistance)
                    {
                        aggroRadius = defaultAggroRadius;
                        isAlerted = false;

                        enemyStates = EnemyStates.Attack;
                        
                    }
                }           
            }

            else
            {
                enemyStates = EnemyStates.Dying;
            }       
        }
        else
        {
            // Leash: chasing stops and Idle takes over. With wasAlarmed set, idleBehavior then
            // walks the spider back to SpawnPoint.
            returnToSpawn = true;
            enemyStates = EnemyStates.Idle;
        }

        SpiderStateMachine();       
    }
    #endregion

    /// <summary>
    /// Returns the nearest Player-tagged object by squared distance, which ranks targets the same
    /// as true distance without a square root. With no players, it tries single objects tagged PvP1
    /// to PvP4, then Death, then ArenaCheckedIn, in that order. If none of those exist either, it
    /// returns the cached closest, which may be null.
    /// </summary>
    private GameObject FindClosestEnemy()
    {
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");

        if (players == null || players.Length == 0)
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
            else if (GameObject.FindGameObjectWithTag("PvP4") != null)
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
            
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject target in players)
        {
            Vector3 diff = target.transform.position - position;
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance)
            {
                closest = target;
                distance = curDistance;
            }
        }
        return closest;
    }

    #region StateMachineMethods

    void idleBehavior()
    {
        if (wasAlarmed)
        {

            GoingBackToSpawnPoint();
        }
        else
        {
            spiderAnimation.SetInteger("AnimationStates", (int)AnimationStates.Idle);
        }       
    }

    /// <summary>
    /// Sets the destination to SpawnPoint every frame. Within 0.2 units it drops the alarm, the
    /// return flag and the widened radius so the spider guards again. The agent calls are guarded
    /// so a disabled agent, as after death, is left untouched.
    /// </summary>
    void GoingBackToSpawnPoint()
    {
        if (spiderNavMesh.enabled)
        {
            spiderNavMesh.isStopped = false;
        }
        
        if (spiderNavMesh.enabled)
        {
            spiderNavMesh.destination = SpawnPoint;
        }

        spiderAnimation.SetInteger("AnimationStates", (int)AnimationStates.Walking);

        if (Vector3.Distance(transform.position, spiderNavMesh.destination) < 0.2f)
        {
            spiderAnimation.SetInteger("AnimationStates", (int)AnimationStates.Idle);

            wasAlarmed = false;
            returnToSpawn = false;
            aggroRadius = defaultAggroRadius;
        }     
    }

    /// <summary>
    /// On the first sighting, plays the Alarmed animation and widens aggroRadius without moving.
    /// Once wasAlarmed is set, it chases the nearest target's current position every frame.
    /// </summary>
    void walkingBehavior()
    {
        if (!wasAlarmed)
        {
            

            spiderAnimation.SetInteger("AnimationStates", (int)AnimationStates.Alarmed);
            aggroRadius = alarmedAggroRadius;
            
        }
        else
        {
            if (spiderNavMesh.enabled)
            {
                spiderNavMesh.isStopped = false;
            }
            
            spiderAnimation.SetInteger("AnimationStates", (int)AnimationStates.Walking);


            if (spiderNavMesh.enabled && FindClosestEnemy() != null)
            {
                spiderNavMesh.destination = FindClosestEnemy().transform.position;
            }
                
        }
                
        
    }
    /// <summary>
    /// Faces the target and holds position. The bite itself is dealt through biteCollider, which
    /// biteColliderActivate switches on.
    /// </summary>
    void attackBehavior()
    {
        if (FindClosestEnemy())
        {
            transform.LookAt(FindClosestEnemy().transform.position);
        }

        if (spiderNavMesh.enabled)
        {
            spiderNavMesh.isStopped = true;
        }
        spiderAnimation.SetInteger("AnimationStates", (int)AnimationStates.Attack);

    }
    /// <summary>
    /// Turns off navigation and the head, bite and own box colliders so the corpse no longer moves
    /// or collides through them. Setting isAlive to false also blocks OnTriggerEnter and
    /// RotateSpiderModel.
    /// </summary>
    void dyingBehavior()
    {
        spiderNavMesh.enabled = false;
        headCollider.enabled = false;
        isAlive = false;
        biteCollider.enabled = false;
        GetComponent<BoxCollider>().enabled = false;

        spiderAnimation.SetInteger("AnimationStates", (int)AnimationStates.Dying);
    }

    /// <summary>
    /// Holds the Damaged animation for the one-second stunnedTime, then clears isStunned, resumes
    /// the agent and makes the body kinematic again. During a knockback StatusChecks counts the
    /// time instead.
    /// </summary>
    void StunnedBehavior()
    {
        spiderNavMesh.speed = 3.5f;
        spiderNavMesh.acceleration = 8f;
        spiderAnimation.SetInteger("AnimationStates", (int)AnimationStates.Damaged);

        if (spiderNavMesh.enabled)
        {
            spiderNavMesh.isStopped = true;
        }

        if (stunnedTime < 0)
        {
            isStunned = false;
            stunnedTime = 1f;
            if (spiderNavMesh.enabled)
            {
                spiderNavMesh.isStopped = false;
            }

            spiderBody.isKinematic = true;

        }
        else if (spiderBody.isKinematic)
        {
            stunnedTime -= Time.deltaTime;
        }
    }
    #endregion
    /// <summary>
    /// A non-kinematic body marks knockback. After 1 s (or 3 s of transformingTime when
    /// isTransforming is set), the agent resumes and the body becomes kinematic, which ends this
    /// check. A speed of 0.5 or less marks slowing, and speed returns to 3.5 once stunnedTime runs
    /// out.
    /// </summary>
    void StatusChecks()
    {
        if (!(spiderBody.isKinematic))
        {
            if (!isTransforming)
            {
                if (stunnedTime < 0)
                {
                    isStunned = false;
                    stunnedTime = 1f;
                    if (spiderNavMesh.enabled)
                    {
                        spiderNavMesh.isStopped = false;
                    }

                    spiderBody.isKinematic = true;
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
                    if (spiderNavMesh.enabled)
                    {
                        spiderNavMesh.isStopped = false;
                    }

                    spiderBody.isKinematic = true;
                }
                else
                {
                    transformingTime -= Time.deltaTime;
                }
            }
           
        }

        

        if (spiderNavMesh.speed <= .5f)
        {
            if (stunnedTime < 0)
            {
                spiderNavMesh.speed = 3.5f;
                stunnedTime = 1f;
            }
            else
            {
                stunnedTime -= Time.deltaTime;
            }
        }     
    }

    /// <summary>
    /// Faces along the agent's velocity while moving; when still, it faces the nearest target.
    /// </summary>
    void RotateSpiderModel()
    {
        if (isAlive)
        {
            if (spiderNavMesh.velocity.sqrMagnitude > Mathf.Epsilon)
            {
                transform.rotation = Quaternion.LookRotation(spiderNavMesh.velocity.normalized);
            }
            else
            {
                transform.LookAt(FindClosestEnemy().transform.position);
            }
        }
        
    }

    void Alarmed()
    {        
        wasAlarmed = true;
    }


    #region AnimatorMethod
    void biteColliderActivate()
	{
        biteCollider.enabled = true;
	}

	void biteColliderDeactivate()
	{
		biteCollider.enabled = false;
	}

    /// <summary>
    /// The integer overload of Random.Range excludes the upper bound, so it yields 0 to 5. Values
    /// 3, 4 and 5 reveal the orb, giving a 50% drop chance.
    /// </summary>
    void StartDissolving()
    {
        startDissolving = true;

        if (Random.Range(0, 6) > 2)
        {
            healingOrb.SetActive(true);
        }
    }

    /// <summary>
    /// Adds one kill toward the quest entry identified by this string.
    /// </summary>
    void addQuestItem()
    {
        QuestManager.questManager.AddQuestItem("Kill spiders.", 1);
    }

    #endregion

    #region AudioMethod

    void alarmedSpiderSound()
    {
        spiderSFX.PlayOneShot(alarmedSound, 1f);
    }

    void SpiderWalkingSound()
    {
        spiderSFX.PlayOneShot(walkingSound, 0.25f);
    }

    /// <summary>
    /// Stops whatever is playing so the hurt clip is heard alone, at volume scale 3.
    /// </summary>
    public void SpiderDamagedSound()
    {
        spiderSFX.Stop();
        spiderSFX.PlayOneShot(damagedSound, 3f);
    }

    void StopSounds()
    {
        spiderSFX.Stop();
    }

    #endregion
}
