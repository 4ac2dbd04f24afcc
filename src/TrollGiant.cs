/*
 * Runs a networked troll enemy's AI each frame: StatusChecks timers first, then either the
 * one-second stun state or TrollStateDecision. TrollStateDecision measures the distance to the
 * closest target and picks Idle, Walking, Attack or Dying, and TrollStateMachine then applies the
 * nav settings and animator state. Spawn settings come from Photon instantiation data, health
 * comes from the sibling EnemyHealth, and bites land through trigger contact while handCollider is
 * on. Once dead and fully dissolved, it waits respawnTime seconds and then asks EnemyHealth to
 * remove it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Photon.Pun;

public class TrollGiant : MonoBehaviour
{
    #region ENUMERATORS
    private enum AnimationStates { Idle, Walking, Attack, Damaged, Dying };
    enum EnemyStates { Idle, Walking, Attack, Dying };
    #endregion

    #region MISCELLANEOUS VARIABLES
    [Header("MISCELLANEOUS VARIABLES")]
    GameObject closest;
    public NavMeshAgent trollNavMesh;
    public Rigidbody trollBody;
    public PhotonView PV;
    public Animator trollAnimation;
    public GameObject weaponHitEffect;
    public Vector3 SpawnPoint;
    /// <summary>
    /// Distance beyond which the troll idles; set from instantiation data index 2 when connected.
    /// </summary>
    public float defaultAggroRadius;
    public bool isStunned;
    public bool isSlowed;
    public bool isTransforming;
    public bool isAlerted;
    public float transformingTime;
    public float damageTimer;
    public float respawnTime;
    /// <summary>
    /// stunnedTime is shared by the stun state, the knockback recovery and the slow recovery in
    /// StatusChecks, so in a frame where the slow recovery runs beside another it drops twice.
    /// </summary>
    float stunnedTime;
    #endregion

    #region AUDIO VARIABLES
    [Header("AUDIO VARIABLES")]
    public AudioSource trollSFX;
    public AudioClip alarmedSound;
    public AudioClip walkingSound;
    public AudioClip biteSound;
    public AudioClip hurtSound;
    public AudioClip dyingSound;
    public AudioClip damagedSound;
    #endregion

    #region COLLISION VARIABLES
    [Header("COLLISION VARIABLES")]
    public BoxCollider handCollider;
    NavMeshObstacle[] trollObstacle;
    #endregion

    #region ATTACK VARIABLES
    [Header("ATTACK VARIABLES")]
    EnemyStates enemyStates;
    public bool isAttacking;
    public float Distance;
    public float attackDamage;
    #endregion

    #region STATS VARIABLES
    [Header("STATS VARIABLES")]
    bool isAlive;
    public bool startDissolving;
    public float biteDamage;
    public GameObject healingOrb;
    #endregion

    void Awake()
    {
        stunnedTime = 1.0f;
        damageTimer = 1.0f;
        transformingTime = 3.0f;


        if (PhotonNetwork.IsConnected)
        {
            // Layout read here: index 1 bite damage, 2 aggro radius, 4 spawn point, 5 yaw in
            // degrees, 6 name of the scene object to parent under; EnemyHealth reads index 0 as
            // health.
            object[] instantiationData = this.gameObject.GetComponent<PhotonView>().InstantiationData;

            defaultAggroRadius = (float)instantiationData[2];
            biteDamage = (float)instantiationData[1];
            SpawnPoint = (Vector3)instantiationData[4];
            this.transform.Rotate(0, (float)instantiationData[5], 0);

            GameObject Spawn = GameObject.Find((string)instantiationData[6]);

            this.gameObject.transform.SetParent(Spawn.transform);

        }



        isStunned = false;
        trollNavMesh = GetComponent<NavMeshAgent>();
        trollAnimation = GetComponent<Animator>();
        trollSFX = GetComponent<AudioSource>();
        startDissolving = false;
        isAlive = true;
        // The hand starts disarmed, so nothing is bitten until handColliderActivate opens the
        // window.
        handCollider.enabled = false;
        healingOrb.SetActive(false);
        isTransforming = false;
        respawnTime = 25f;
    }

    void Update()
    {
        StatusChecks();
        // Once dead and fully dissolved, only the respawnTime countdown runs, starting at 25
        // seconds, and then EnemyHealth.Defeated removes the object; the early return halts all AI
        // meanwhile.
        if (GetComponentInChildren<SpiderDissolve>().dissolveValue >= 1 && GetComponent<EnemyHealth>().enemyHealth <= 0)
        {
            if(respawnTime < 0f)
            {
                GetComponent<EnemyHealth>().Defeated();
            }
            else
            {
                respawnTime -= Time.deltaTime;
            }
            return;
        }

        // A stun replaces the decision step for that frame, so the troll neither chases nor
        // attacks until stunnedTime runs out.
        if (!isStunned)
        {
            TrollStateDecision();
        }
        else
        {
            StunnedBehavior();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Only objects tagged PvP1 to PvP4 can be bitten, and only while the troll is alive.
        if (other.gameObject.tag == "PvP1" || other.gameObject.tag == "PvP2" || other.gameObject.tag == "PvP3" || other.gameObject.tag == "PvP4")
        {
            if (isAlive)
            {
                // Turning handCollider off at the first contact keeps one swing from biting again.
                handCollider.enabled = false;
                trollSFX.PlayOneShot(biteSound, 1f);
                if (other.gameObject.GetComponent<IDamageable>() != null)
                {
                    other.gameObject.GetComponent<IDamageable>().Damage(biteDamage);
                }
                Destroy(Instantiate(weaponHitEffect, other.transform.position, other.transform.rotation), 1.0f);
            }

        }
    }
    void TrollStateMachine()
    {
        switch (enemyStates)
        {
            // Idle and Walking restore speed 3.5, unless a slow holds it at 0.5 or less until
            // StatusChecks lifts it.
            case EnemyStates.Idle:
                if (trollNavMesh.speed > 0.5f)
                {
                    trollNavMesh.speed = 3.5f;
                }
                trollNavMesh.acceleration = 8;
                idleBehavior();
                break;
            case EnemyStates.Walking:
                if (trollNavMesh.speed > 0.5f)
                {
                    trollNavMesh.speed = 3.5f;
                }
                trollNavMesh.acceleration = 8;
                walkingBehavior();
                break;
            // Acceleration 60 with zero velocity brakes the agent at once, so the bite plays in
            // place.
            case EnemyStates.Attack:
                trollNavMesh.acceleration = 60;
                trollNavMesh.velocity = Vector3.zero;
                if (trollNavMesh.enabled)
                {
                    trollNavMesh.isStopped = true;
                }
                attackBehavior();
                break;
            case EnemyStates.Dying:
                trollBody.isKinematic = true;
                trollNavMesh.acceleration = 60;
                trollNavMesh.velocity = Vector3.zero;
                if (trollNavMesh.enabled)
                {
                    trollNavMesh.isStopped = true;
                }
                dyingBehavior();
                break;
        }
    }

    void TrollStateDecision()
    {
        if (FindClosestPvPPlayer() != null)
        {
            // If no target is found, Distance keeps its previous value and the decision below
            // reuses it.
            Distance = Vector3.Distance(this.transform.position, FindClosestPvPPlayer().transform.position);
        }

        if (GetComponent<EnemyHealth>().enemyHealth <= 0)
        {

            enemyStates = EnemyStates.Dying;
        }

        else if (GetComponent<EnemyHealth>().enemyHealth > 0)
        {
            if (Distance > defaultAggroRadius)
            {

                enemyStates = EnemyStates.Idle;

            }

            else
            {
                // Because of the ORs, walking starts above the smaller of 2 and stoppingDistance,
                // and attacking happens at or below the larger. With stoppingDistance 3 and
                // Distance 2.5 the troll walks unless isAttacking is set, in which case it keeps
                // attacking. Past the larger bound with isAttacking set, neither branch runs and
                // the previous state stays.
                if ((Distance > 2f || Distance > trollNavMesh.stoppingDistance) && !isAttacking)
                {
                    //Approach
                    enemyStates = EnemyStates.Walking;
                }
                else if (Distance <= 2f || Distance <= trollNavMesh.stoppingDistance)
                {

                    isAlerted = false;
                    //Attack!
                    enemyStates = EnemyStates.Attack;

                }


            }
        }

        else
        {

            enemyStates = EnemyStates.Dying;
        }

        // Runs every non-stunned frame, so the chosen state's settings and animator value are
        // reapplied each frame.
        TrollStateMachine();

    }

    GameObject FindClosestEnemy()
    {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag("Player");
        // Compares squared distances, which keep the same order as real distances without a square
        // root.
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject go in gos)
        {
            Vector3 diff = go.transform.position - position;
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance)
            {
                // closest is a field, so with no tagged players the previous result is returned.
                closest = go;
                distance = curDistance;
            }
        }

        return closest;
    }

    GameObject FindClosestPvPPlayer()
    {

        // FindGameObjectWithTag returns one object per tag, so at most one player per PvP tag is
        // considered.
        GameObject pvp1 = GameObject.FindGameObjectWithTag("PvP1");
        GameObject pvp2 = GameObject.FindGameObjectWithTag("PvP2");
        GameObject pvp3 = GameObject.FindGameObjectWithTag("PvP3");
        GameObject pvp4 = GameObject.FindGameObjectWithTag("PvP4");
        List<GameObject> listOfPlayers = new List<GameObject>();

        
        if (pvp1 != null)
        {
            listOfPlayers.Add(pvp1);
        }
        if (pvp2 != null)
        {
            listOfPlayers.Add(pvp2);
        }
        if (pvp3 != null)
        {
            listOfPlayers.Add(pvp3);
        }
        if (pvp4 != null)
        {
            listOfPlayers.Add(pvp4);
        }
        

        // Without PvP players it falls back, in order, to an object tagged Player, then Death,
        // then ArenaCheckedIn, and returns null when there is none.
        if(listOfPlayers.Count == 0)
        {
            if (GameObject.FindGameObjectWithTag("Player") != null)
            {
                return GameObject.FindGameObjectWithTag("Player");
            }
            if (GameObject.FindGameObjectWithTag("Death") != null)
            {
                return GameObject.FindGameObjectWithTag("Death");
            }
            if (GameObject.FindGameObjectWithTag("ArenaCheckedIn") != null)
            {
                return GameObject.FindGameObjectWithTag("ArenaCheckedIn");
            }
            return null;
        }
        else if (listOfPlayers.Count == 1)
        {
            Debug.Log(listOfPlayers[0]);
            return listOfPlayers[0];
        }

        GameObject closest = listOfPlayers[0];

        // Linear scan that keeps the nearest so far by true distance; ties keep the earlier tag.
        for (int i = 1; i < listOfPlayers.Count; i++)
        {
            if(Vector3.Distance(this.transform.position, closest.transform.position) > Vector3.Distance(this.transform.position, listOfPlayers[i].transform.position))
            {
                closest = listOfPlayers[i];
            }
        }

        return closest;
    }

    void idleBehavior()
    {
        trollAnimation.SetInteger("AnimationStates", (int)AnimationStates.Idle);
    }

    void walkingBehavior()
    {

        if (trollNavMesh.enabled)
        {
            trollNavMesh.isStopped = false;
        }

        trollAnimation.SetInteger("AnimationStates", (int)AnimationStates.Walking);

        if (trollNavMesh.enabled && FindClosestPvPPlayer() != null)
        {
            // The destination is reset each frame to the target's current position, so the path
            // tracks a moving player.
            trollNavMesh.destination = FindClosestPvPPlayer().transform.position;
        }


    }

    void attackBehavior()
    {
        // Faces the target each frame, so the bite points at it while the agent stands still.
        if (FindClosestPvPPlayer() != null)
        {
            this.transform.LookAt(FindClosestPvPPlayer().transform.position);
        }

        if (trollNavMesh.enabled)
        {
            trollNavMesh.isStopped = true;
        }

        trollAnimation.SetInteger("AnimationStates", (int)AnimationStates.Attack);

    }

    void dyingBehavior()
    {
        // Disabling the agent and both colliders stops movement and trigger contact; isAlive false
        // also makes OnTriggerEnter ignore any contact that remains.
        trollNavMesh.enabled = false;

        isAlive = false;
        handCollider.enabled = false;
        GetComponent<BoxCollider>().enabled = false;

        Debug.Log("TROLL DIED");

        trollAnimation.SetInteger("AnimationStates", (int)AnimationStates.Dying);
    }

    void StunnedBehavior()
    {
        trollNavMesh.speed = 3.5f;
        trollNavMesh.acceleration = 8;
        trollAnimation.SetInteger("AnimationStates", (int)AnimationStates.Damaged);

        if (trollNavMesh.enabled)
        {
            trollNavMesh.isStopped = true;
        }

        // After about one second the stun ends, the timer resets to 1 and the agent resumes.
        if (stunnedTime < 0.0f)
        {
            isStunned = false;
            stunnedTime = 1.0f;

            if (trollNavMesh.enabled)
            {
                trollNavMesh.isStopped = false;
            }
            trollBody.isKinematic = true;


        }
        else if (trollBody.isKinematic)
        {
            // During a knockback StatusChecks counts the time instead.
            stunnedTime -= Time.deltaTime;
        }
    }

    void StatusChecks()
    {
         
        // A non-kinematic body means physics is moving the troll; after stunnedTime, or
        // transformingTime while transforming, it becomes kinematic again and navigation resumes.
        if (!trollBody.isKinematic)
        {
            if (!isTransforming)
            {
                if (stunnedTime < 0.0f)
                {
                    isStunned = false;
                    stunnedTime = 1.0f;

                    if (trollNavMesh.enabled)
                    {
                        trollNavMesh.isStopped = false;
                    }
                    trollBody.isKinematic = true;
                }

                else
                {
                    stunnedTime -= Time.deltaTime;
                }
            }

            else
            {
                if (transformingTime < 0.0f)
                {
                    isStunned = false;
                    transformingTime = 3.0f;

                    if (trollNavMesh.enabled)
                    {
                        trollNavMesh.isStopped = false;
                    }
                    trollBody.isKinematic = true;
                }

                else
                {
                    transformingTime -= Time.deltaTime;
                }
            }
        }

        // Speed at or under 0.5 counts as slowed; once stunnedTime runs out the speed returns to
        // 3.5 and the timer to 1.
        if (trollNavMesh.speed <= 0.5f)
        {

            if (stunnedTime < 0.0f)
            {
                trollNavMesh.speed = 3.5f;
                stunnedTime = 1.0f;
                return;
            }

            else
            {
                stunnedTime -= Time.deltaTime;
            }
        }
    }

    void RotateTrollModel()
    {
        if (isAlive)
        {
            // Faces the movement direction while the agent moves, otherwise the closest target;
            // the epsilon check avoids LookRotation on a zero vector.
            if (trollNavMesh.velocity.sqrMagnitude > Mathf.Epsilon)
            {
                transform.rotation = Quaternion.LookRotation(trollNavMesh.velocity.normalized);
            }

            else
            {
                transform.LookAt(FindClosestPvPPlayer().transform.position);
            }
        }
    }

    void handColliderActivate()
    {
        // While isAttacking is true, TrollStateDecision will not switch to Walking, so the bite is
        // not cut short by the target stepping back a little.
        isAttacking = true;
        handCollider.enabled = true;
    }

    void handColliderDeactivate()
    {
        isAttacking = false;
        handCollider.enabled = false;
    }

    void StartDissolving()
    {
        startDissolving = true;

        // The int overload returns 0 to 5, so values 3, 4 and 5 show the healing orb: a one-in-two
        // chance.
        if ((int)UnityEngine.Random.Range(0, 6) > 2)
        {
            healingOrb.SetActive(true);
        }
        
    }
    #region SOUND EVENTS

    void alarmedTrollSound()
    {
        trollSFX.PlayOneShot(alarmedSound, 1.0f);
    }

    void TrollWalkingSound()
    {
        trollSFX.PlayOneShot(walkingSound, 0.25f);
    }

    public void TrollDamagedSound()
    {
        // Stopping first cuts any playing clip, so the damaged sound, at three times volume, is
        // heard alone.
        trollSFX.Stop();
        trollSFX.PlayOneShot(damagedSound, 3.0f);
    }

    void TrollDyingSound()
    {
        trollSFX.PlayOneShot(dyingSound, 2.0f);
    }
    #endregion

    void StopSounds()
    {
        trollSFX.Stop();
    }
}
