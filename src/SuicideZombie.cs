/*
 * Drives a networked exploding zombie from Update. StatusChecks first recovers it from knockback,
 * transformation or slowing. The zombie then either waits out death and respawn, plays its stunned
 * reaction, or runs TrollStateDecision, which picks an EnemyStates value from the distance to the
 * nearest PvP-tagged target and passes it to TrollStateMachine. Unlike the spider, it has no spawn
 * leash, and its agent is switched off in Idle and Attack and on again when walking. The attack is
 * a sequence counted by explosionTimer across SetKinematicOn, ChargingParticleInstantiation and
 * ZombieExplosion. It ends with a damage volume and health set to zero, which drives the Dying
 * state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Photon.Pun;


public class SuicideZombie : MonoBehaviour
{
    [Header("MISCELLANEOUS VARIABLES")]
    GameObject closest;
    public NavMeshAgent zombieNavMesh;
    public Rigidbody zombieBody;
    public PhotonView PV;
    public Animator zombieAnimation;
    public GameObject weaponHitEffect;

    #region Boolean
    public bool isStunned;
    public bool isSlowed;
    public bool isTransforming;
    public bool isAlerted;
    #endregion

    #region counter/timer
    /// <summary>
    /// Counts SetKinematicOn calls. Below 2 the charge effect spawns, from 2 the charge ends, and
    /// at 3 or more ZombieExplosion goes off.
    /// </summary>
    public int explosionTimer;
    /// <summary>
    /// Limits the scream to once; only Awake clears this flag.
    /// </summary>
    public bool hasScreamed;
    /// <summary>
    /// Set by the explosion so that zombieDeathSound stays silent for a death by explosion.
    /// </summary>
    public bool hasExploded;
    public float transformingTime;
    public float damageTimer;
    public float respawnTime;
    private float stunnedTime;
   #endregion

    #region AnimationState
    /// <summary>
    /// Cast to int and written to the Animator's AnimationStates parameter, so the order must match
    /// the controller. Unlike the spider's enum, it has no Alarmed value.
    /// </summary>
    enum AnimationStates
    {
        Idle,
		Walking,
		Attack,
		Damaged,
		Dying,
    }
    #endregion

    #region EnemyStates
    enum EnemyStates
    {
        Idle,
		Walking,
		Attack,
		Dying,
    }
    #endregion

    #region AudioVariables
    [Header("AUDIO VARIABLES")]
    public AudioSource zombieSFX;
    public AudioClip alarmedSound;
    public AudioClip walkingSound;
    public AudioClip screamSound;
    public AudioClip hurtSound;
    public AudioClip explosionSound;
    public AudioClip dyingSound;
    public AudioClip damagedSound;
    public AudioClip deathSound;
    #endregion

    #region ColliderVariables
    [Header("COLLISION VARIABLES")]
    public BoxCollider explosionCollider;
    /// <summary>
    /// Prefab spawned as the blast's damage volume; its BoxCollider is resized to 3 units per side.
    /// </summary>
    public GameObject explosionDamage;
    NavMeshObstacle[] zombieObstacle;
    #endregion

    #region AttackVariables
    [Header("ATTACK VARIABLES")]
    EnemyStates enemyStates = EnemyStates.Idle;
    public bool isAttacking;
    public float Distance;
    #endregion

    #region Stat
    [Header("STATS VARIABLES")]
    private bool isAlive;
    public bool startDissolving;
    public float biteDamage;
    public float defaultAggroRadius;
    public Vector3 SpawnPoint;
    public GameObject chargingParticle;
    public GameObject explosionParticle;
    public GameObject healingOrb;
    #endregion

    /// <summary>
    /// When connected, reads the Photon instantiation data in the same layout as the spider: index
    /// 1 is bite damage, 2 the aggro radius, 4 the spawn point, 5 the yaw and 6 the parent's name.
    /// The casts require those exact types. Offline, the Inspector values stay.
    /// </summary>
    void Awake()
    {
        stunnedTime = 1f;
        damageTimer = 1f;
        transformingTime = 3f;

        if (PhotonNetwork.IsConnected)
        {
            object[] objectData = gameObject.GetComponent<PhotonView>().InstantiationData;
            defaultAggroRadius = (float)objectData[2];
            biteDamage = (float)objectData[1];
            SpawnPoint = (Vector3)objectData[4];

            transform.Rotate(0f, (float)objectData[5], 0f);

            GameObject myParent = GameObject.Find((string)objectData[6]);
            gameObject.transform.SetParent(myParent.transform);
        }

        isStunned = false;
        zombieNavMesh = GetComponent<NavMeshAgent>();
        zombieAnimation = GetComponent<Animator>();
        zombieSFX = GetComponent<AudioSource>();
        startDissolving = false;
        isAlive = true;

        explosionCollider.enabled = false;
        healingOrb.SetActive(false);
        isTransforming = false;

        hasScreamed = false;
        hasExploded = false;

        // Seconds between a full dissolve and the call to EnemyHealth.Defeated().
        respawnTime = 25f;

    }

    #region UpdateMethod
    void Update()
    {
        StatusChecks();

        // Same death gate as the spider: once dissolved and at zero health, it counts respawnTime
        // down, then calls Defeated() every frame after.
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
                TrollStateDecision();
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
    /// Runs every physics step while a Player or PvP-tagged object stays inside a trigger. It
    /// enables explosionCollider and applies an impulse of 80 pointing from the zombie to the
    /// target, so targets are blasted away.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if ((other.gameObject.tag == "PvP1") || (other.gameObject.tag == "PvP2") || (other.gameObject.tag == "PvP3") || (other.gameObject.tag == "PvP4") || other.gameObject.tag == "Player")
        {
            explosionCollider.enabled = true;
            int radialForce = 80;
            Vector3 explosionPos = (other.transform.position - transform.position).normalized;

            if (other.gameObject.GetComponent<Rigidbody>() != null)
            {
                other.GetComponent<Rigidbody>().AddForce(explosionPos * radialForce, ForceMode.Impulse);
            }
        }
    }
    #endregion


    #region Methods
    /// <summary>
    /// Idle switches the agent off, so an idle zombie stands still; walkingBehavior turns the agent
    /// back on. Attack disables the agent and makes the body kinematic to plant the zombie for the
    /// blast, so the isStopped guard after it does not run. Idle and Walking restore speed 3.5,
    /// unless a slow holds it at 0.5 or less until StatusChecks lifts it.
    /// </summary>
    void TrollStateMachine()
    {
        switch (enemyStates)
        {
            case EnemyStates.Idle:
                zombieNavMesh.enabled = false;
                if (zombieNavMesh.speed > .5f)
                {
                    zombieNavMesh.speed = 3.5f;
                }
                zombieNavMesh.acceleration = 8f;
                idleBehavior();
                break;
            case EnemyStates.Walking:
                if (zombieNavMesh.speed > .5f)
                {
                    zombieNavMesh.speed = 3.5f;
                }
                zombieNavMesh.acceleration = 8f;
                walkingBehavior();
                break;
            case EnemyStates.Attack:
                zombieNavMesh.enabled = false;
                zombieBody.isKinematic = true;
                zombieNavMesh.acceleration = 60f;
                zombieNavMesh.velocity = Vector3.zero;
                if (zombieNavMesh.enabled)
                {
                    zombieNavMesh.isStopped = true;
                }
                attackBehavior();
                break;
            case EnemyStates.Dying:
                zombieBody.isKinematic = true;
                if (zombieNavMesh.enabled)
                {
                    zombieNavMesh.acceleration = 60f;
                    zombieNavMesh.velocity = Vector3.zero;
                    if (zombieNavMesh.enabled)
                    {
                        zombieNavMesh.isStopped = true;
                    }
                }
                dyingBehavior();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Example with defaultAggroRadius 10 and stoppingDistance 1, not attacking: Distance 12 gives
    /// Idle, 1.2 gives Walking and 0.8 gives Attack. While isAttacking is true, neither Idle nor
    /// Walking can be chosen, so a charging zombie keeps its current state until it is within
    /// attack range. Distance keeps its last value when no target exists.
    /// </summary>
    void TrollStateDecision()
    {

        if (FindClosestPvPPlayer() != null)
        {
            Distance = Vector3.Distance(transform.position, FindClosestPvPPlayer().transform.position);
        }

        if (GetComponent<EnemyHealth>().enemyHealth <= 0)
        {
            enemyStates = EnemyStates.Dying;
        }
        else if (GetComponent<EnemyHealth>().enemyHealth > 0)
        {

            if (Distance > defaultAggroRadius && !(isAttacking))
            {
                enemyStates = EnemyStates.Idle;

            }
            else
            {
                if ((Distance > 1.5f || Distance > zombieNavMesh.stoppingDistance) && (Distance < defaultAggroRadius && !(isAttacking)))
                {
                    Debug.Log("WALKKING");
                    enemyStates = EnemyStates.Walking;
                }
                else if (Distance <= 1.5f || Distance <= zombieNavMesh.stoppingDistance)
                {
                    isAlerted = false;

                    enemyStates = EnemyStates.Attack;

                }

            }           
        }
        else
        {
            enemyStates = EnemyStates.Dying;
        }
        

        TrollStateMachine();
    }
    #endregion


    /// <summary>
    /// Returns the nearest Player-tagged object by squared distance, or the cached closest when
    /// there are none.
    /// </summary>
    private GameObject FindClosestEnemy()
    {
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");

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

    /// <summary>
    /// Gathers at most one object for each of PvP1 to PvP4, because FindGameObjectWithTag returns a
    /// single match. With none, it falls back to one Player, then Death, then ArenaCheckedIn
    /// object, or null when there is none. With several, a linear scan keeps whichever is nearer;
    /// for example, PvP1 at 8 units and PvP3 at 5 returns PvP3.
    /// </summary>
    private GameObject FindClosestPvPPlayer()
    {
        GameObject target1 = GameObject.FindGameObjectWithTag("PvP1");
        GameObject target2 = GameObject.FindGameObjectWithTag("PvP2");
        GameObject target3 = GameObject.FindGameObjectWithTag("PvP3");
        GameObject target4 = GameObject.FindGameObjectWithTag("PvP4");

        List<GameObject> targetList = new List<GameObject>();
        if (target1 != null)
        {
            targetList.Add(target1);
        }

        if (target2 != null)
        {
            targetList.Add(target2);
        }

        if (target3 != null)
        {
            targetList.Add(target3);
        }
        if (target4 != null)
        {
            targetList.Add(target4);
        }

        if (targetList.Count == 0)
        {
            if (GameObject.FindGameObjectWithTag("Player") != null)
            {
                return GameObject.FindGameObjectWithTag("Player");
            }
            else if (GameObject.FindGameObjectWithTag("Death") != null)
            {
                return GameObject.FindGameObjectWithTag("Death");
            }
            else if (GameObject.FindGameObjectWithTag("ArenaCheckedIn") != null)
            {
                return GameObject.FindGameObjectWithTag("ArenaCheckedIn");
            }
            return null;
        }

        if (targetList.Count == 1)
        {
            Debug.Log(targetList[0]);

            return targetList[0];
        }
        else
        {
            GameObject target = targetList[0];

            for (int i = 1; i < targetList.Count; i++)
            {
                float distance = Vector3.Distance(transform.position, target.transform.position);
                float currentDistance = Vector3.Distance(transform.position, targetList[i].transform.position);

                if (distance > currentDistance)
                {
                    target = targetList[i];
                }
            }

            return target;
        }

    }


    #region StateMachineMethods

    void idleBehavior()
    {
        zombieAnimation.SetInteger("AnimationStates", (int)AnimationStates.Idle);
    }

    /// <summary>
    /// Re-enables the agent that Idle and Attack switched off, then chases the nearest PvP target's
    /// current position every frame.
    /// </summary>
    void walkingBehavior()
    {
        zombieNavMesh.enabled = true;
        if (zombieNavMesh.enabled)
        {
            zombieNavMesh.isStopped = false;
        }

        zombieAnimation.SetInteger("AnimationStates", (int)AnimationStates.Walking);


        if (zombieNavMesh.enabled && FindClosestPvPPlayer() != null)
        {
            zombieNavMesh.destination = FindClosestPvPPlayer().transform.position;
        }

    }
    /// <summary>
    /// In practice this only sets the Attack animation, because the state machine has already
    /// disabled the agent.
    /// </summary>
    void attackBehavior()
    {
        if (zombieNavMesh.enabled)
        {
            zombieNavMesh.isStopped = true;
        }
        zombieAnimation.SetInteger("AnimationStates", (int)AnimationStates.Attack);

    }
    /// <summary>
    /// Disables the agent and the colliders and sets the Dying animation. Setting isAlive to false
    /// stops RotateZombieModel from turning the body.
    /// </summary>
    void dyingBehavior()
    {
        zombieNavMesh.enabled = false;
        isAlive = false;

        explosionCollider.enabled = false;
        GetComponent<BoxCollider>().enabled = false;
        Debug.Log("TROLL DIED");

        zombieAnimation.SetInteger("AnimationStates", (int)AnimationStates.Dying);
    }

    /// <summary>
    /// Holds the Damaged animation for the one-second stunnedTime, then clears isStunned, resumes
    /// the agent and makes the body kinematic.
    /// </summary>
    void StunnedBehavior()
    {
        zombieSFX = GetComponent<AudioSource>();

        zombieNavMesh.speed = 3.5f;
        zombieNavMesh.acceleration = 8f;
        zombieAnimation.SetInteger("AnimationStates", (int)AnimationStates.Damaged);

        if (zombieNavMesh.enabled)
        {
            zombieNavMesh.isStopped = true;
        }

        if (stunnedTime < 0)
        {
            isStunned = false;
            stunnedTime = 1f;
            if (zombieNavMesh.enabled)
            {
                zombieNavMesh.isStopped = false;
            }

            zombieBody.isKinematic = true;

        }
        else
        {
            stunnedTime -= Time.deltaTime;
        }
    }
    #endregion
    /// <summary>
    /// A non-kinematic body marks knockback. It counts down 1 s (or 3 s of transformingTime when
    /// isTransforming is set), then resumes the agent and restores kinematic, which ends the check.
    /// A speed at or below 0.5 marks slowing and returns to 3.5 once stunnedTime runs out, which
    /// then restarts at 1.
    /// </summary>
    void StatusChecks()
    {
        if (!(zombieBody.isKinematic))
        {
            if (!isTransforming)
            {
                if (stunnedTime < 0)
                {
                    isStunned = false;
                    stunnedTime = 1f;
                    if (zombieNavMesh.enabled)
                    {
                        zombieNavMesh.isStopped = false;
                    }

                    zombieBody.isKinematic = true;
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
                    if (zombieNavMesh.enabled)
                    {
                        zombieNavMesh.isStopped = false;
                    }

                    zombieBody.isKinematic = true;
                }
                else
                {
                    transformingTime -= Time.deltaTime;
                }
            }

        }



        if (zombieNavMesh.speed <= .5f)
        {
            if (stunnedTime < 0)
            {
                zombieNavMesh.speed = 3.5f;
                stunnedTime = 1f;
            }
            else
            {
                stunnedTime -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// While alive, faces along the agent's velocity when moving and otherwise faces the nearest
    /// PvP target.
    /// </summary>
    void RotateZombieModel()
    {
        if (isAlive)
        {
            if (zombieNavMesh.velocity.sqrMagnitude > Mathf.Epsilon)
            {
                transform.rotation = Quaternion.LookRotation(zombieNavMesh.velocity.normalized);
            }
            else
            {
                transform.LookAt(FindClosestPvPPlayer().transform.position);
            }
        }


    }

    #region AnimatorMethod
    /// <summary>
    /// Setting isAttacking here keeps TrollStateDecision from leaving Attack for Idle or Walking
    /// until explosionColliderDeactivate clears it.
    /// </summary>
    void explosionColliderActivate()
    {
        isAttacking = true;
        explosionCollider.enabled = true;
    }

    void explosionColliderDeactivate()
    {
        isAttacking = false;
        explosionCollider.enabled = false;
    }

    /// <summary>
    /// Random.Range(0, 6) yields 0 to 5, so values 3 to 5 reveal the orb, giving a 50% drop chance.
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
    /// While explosionTimer is 0 or 1, spawns the charge effect as a child so it follows the
    /// zombie, and destroys it after 3 s. From a count of 2 on, it clears the attack flag and
    /// collider instead.
    /// </summary>
    void ChargingParticleInstantiation()
    {
        if (explosionTimer < 2)
        {
            GameObject go = Instantiate(chargingParticle, transform.position, transform.rotation) as GameObject;

            go.transform.SetParent(transform);

            Destroy(go, 3f);
        }
        else
        {
            explosionColliderDeactivate();
        }
    }

    /// <summary>
    /// Each call advances explosionTimer and pins the zombie in place: no agent rotation, frozen
    /// Rigidbody rotation, mass 9000 and a kinematic body, so physics pushes cannot move it while
    /// charging. The third call arms ZombieExplosion.
    /// </summary>
    void SetKinematicOn()
    {

        explosionTimer++;

        zombieNavMesh.updateRotation = false;
        zombieNavMesh.angularSpeed = 0f;
        zombieNavMesh.GetComponent<Rigidbody>().freezeRotation = true;
        zombieNavMesh.GetComponent<Rigidbody>().mass = 9000;
        zombieNavMesh.GetComponent<Rigidbody>().isKinematic = true;
    }

    /// <summary>
    /// Fires only once explosionTimer reaches 3. It plays the blast, spawns the effect and a
    /// 3-second damage volume tagged ZombieAttack, clears isAttacking and sets health to 0 so the
    /// next decision enters Dying.
    /// </summary>
    void ZombieExplosion()
    {
        if (explosionTimer >= 3)
        {
            hasExploded = true;
            zombieSFX.PlayOneShot(explosionSound, 1f);
            Instantiate(explosionParticle, transform.position, transform.rotation);
            GameObject go = Instantiate(explosionDamage, transform.position, transform.rotation) as GameObject;

            go.tag = "ZombieAttack";
            go.GetComponent<BoxCollider>().size = new Vector3(3f, 3f, 3f);

            isAttacking = false;

            GetComponent<EnemyHealth>().enemyHealth = 0f;

            Destroy(go, 3f);
        }
    }
    #endregion

    #region AudioMethod

    void alarmedZombieSound()
    {
        zombieSFX.PlayOneShot(alarmedSound, 1f);
    }

    void zombieWalkingSound()
    {
        zombieSFX.PlayOneShot(walkingSound, 0.25f);
    }

    public void ZombieDamagedSound()
    {
        zombieSFX.PlayOneShot(damagedSound, 3f);
    }

    void zombieScreamSound()
    {           
        if (!hasScreamed)
        {
            hasScreamed = true;
            zombieSFX.PlayOneShot(screamSound, 1f);
        }
    }

    void StopSounds()
    {
        zombieSFX.Stop();
    }

    void zombieDeathSound()
    {
        // Skipped after an explosion so the death cry does not play over the blast.
        if (!hasExploded)
        {
            zombieSFX.Stop();
            zombieSFX.PlayOneShot(deathSound, 1f);
        }  
    }
    #endregion
}
