/*
 * Runs a boss enemy frame by frame. When no attack is running, Update calls MutantBehaviorLogic,
 * which idles, wakes, chases the nearest object tagged "Player" and picks an attack by distance.
 * While an attack runs, Update calls DestinationReached, which picks the follow-up animation.
 * Nothing in this class calls the animation-event methods directly; they open and close hit
 * colliders, count steps, play sounds, restart movement and advance the dying run, so behaviour
 * depends on the order they arrive in. Arm and charge trigger contacts push players and damage
 * them through Rigidbody and IDamageable. At zero health the Dying state runs a scream, several
 * runs and a stomp, trip or death ending, and after the child BossDissolve finishes a countdown
 * ends in EnemyHealth.Defeated.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using Photon.Pun;

public class Mutant : MonoBehaviour {
    /// <summary>
    /// Set by AttackDecision. Melee and Jump come from casting a random 0 or 1, so their order here
    /// matters.
    /// </summary>
    private enum AttackingStates {
        Melee,
        Jump,
        Charge,
        Walking,
        Dying
    }

    //Multiple animations for the mutant boss
    private enum AnimationStates {
        Idle, //Set State 0
        Walking, //Set State 1
        Attacking, //Set State 2
        ChargeScream, //Set State 3
        Jumping, //Set State 4
        Running, //Set State 5
        Dying, //Set State 6
        Stomping, //Set State 7
        Taunt, //Set State 8
        DyingScream, //Set State 9
        DyingRunning, //Set State 10
        DyingStomp, //Set State 11
        DyingTrip, //Set State 12
        Death, //Set State 13
        Crash, //Set State 14
        GettingUp, //Set State 15
        Dance //Set State 16

    }
    /// <summary>
    /// Photon instantiation data; index 6 must hold the name of the arena object that Start parents
    /// this boss to.
    /// </summary>
    object[] data;

    [Header("MISCELLANEOUS VARIABLES")]
    private GameObject closest;
    public UnityEngine.AI.NavMeshAgent mutantNavMesh;
    public PhotonView PV;
    public Animator mutantAnimation;
    private bool isAlarmed;
    public GameObject weaponHitEffect;
    Rigidbody mutantBody;
    //Range for the mutant to detect a distance from the player before actions take place.
    public float AggroDistance;
    /// <summary>
    /// Raised by the StepCount event; DestinationReached ends the current attack once it reaches 6
    /// and resets it to 0.
    /// </summary>
    public int stepCount;
    public float damageTimer;
    /// <summary>
    /// Seconds counted down in Update after the dissolve finishes; Start sets it to 180.
    /// </summary>
    public float respawnTime;
    /// <summary>
    /// Countdown used by StatusChecks, reset to 3 each time it runs out.
    /// </summary>
    public float transformingTime;
    float stunnedTime;
    public bool isStunned;
    public bool isSlowed;
    public bool isTransforming;


    [Header("AUDIO VARIABLES")]
    //Audio Variables
    public AudioSource mutantSFX;
    public AudioClip HeavySteps;
    public AudioClip SmashGroundAudio;
    public AudioClip MeleeAttackAudio;
    public AudioClip HeavyRunAudio;
    public AudioClip MonsterGrowlAudio;
    public AudioClip DeathScream;
    public AudioClip MonsterLaughAudio;
    public AudioClip HitWallAudio;
    public AudioClip ChargeHitAudio;

    /// <summary>
    /// Lets the charge-hit sound play only once per landing; starting any attack clears it.
    /// </summary>
    bool chargeHiTPlayer;
    public AudioClip DamagedAudio;

    [Header("COLLISION VARIABLES")]
    public BoxCollider leftArmCollider;  //Box Collider to hit the player.
    public BoxCollider ChargeCollider;  //Box Collider to hit the player.
    public BoxCollider groundCollider;  //Box Collider Implemented for ground slamming animations
    public BoxCollider groundMiddleCollider; //Box Collider Implemented for ground slamming animations
    public BoxCollider mutantCollider;
    /// <summary>
    /// Set when a charge meets a wall, a shield or a shielded player; DestinationReached then plays
    /// the fall and get-up sequence.
    /// </summary>
    bool wallCrash;

    [Header("ATTACK VARIABLES")]


    AttackingStates attackingStates;
    public bool isAttacking = false;
    public float Distance = 0;
    /// <summary>
    /// Set when a dying-phase charge reaches a player held at 2 HP; the run then ends with the trip
    /// animation (12) instead of the stomp.
    /// </summary>
    bool tripAfterCollision;
    public GameObject groundSlam;
    public GameObject groundParticle;

    [Header("STATS VARIABLES")]
    //Mutant Heatlh
    public float BossHealth;
    /// <summary>
    /// Cleared by FellDown and DeactivateEverything and set back to true by MovementFunction; while
    /// false the boss only idles.
    /// </summary>
    bool isAlive;
    public bool startDissolving;
    public bool isAlerted;

    //Attack Damages on Enemy
    public float meleeDamage;
    public float jumpDamage;
    public float tackleDamage;
    public float smashDamage;
    /// <summary>
    /// Starts at 1; DyingPhase raises it to 2 once, which moves DestinationReached into its dying
    /// branch.
    /// </summary>
    int dyingState;
    /// <summary>
    /// Counts UpdateDyingPhase calls; after five dying runs the run ends in a trip or the death
    /// pose instead of a stomp.
    /// </summary>
    int runningCounter;


    void Start() {


        respawnTime = 180;
        runningCounter = 0;
        // Reseeds Unity's shared random generator with a fixed seed, so the melee or jump choices
        // in AttackDecision start from the same point on every run.
        UnityEngine.Random.InitState(4);
        mutantNavMesh = GetComponent<NavMeshAgent>();
        mutantAnimation = GetComponent<Animator>();
        mutantSFX = GetComponent<AudioSource>();
        // Hit colliders start switched off; the animation-event methods open them only for each
        // hit window.
        leftArmCollider.enabled = false;
        ChargeCollider.enabled = false;
        groundCollider.enabled = false;
        groundMiddleCollider.enabled = false;

        canJump = true;
        dyingState = 1;
        isAlive = true;
        startDissolving = false;
        wallCrash = false;
        isAlarmed = false;
        chargeHiTPlayer = false;
        data = this.gameObject.GetComponent<PhotonView>().InstantiationData;

        // GameObject.Find returns null for a name it can't find, and the next line would then
        // throw.
        GameObject ArenaParent = GameObject.Find((string)data[6]);
        this.gameObject.transform.SetParent(ArenaParent.transform);

        mutantBody = GetComponent<Rigidbody>(); ;
        isTransforming = false;
        transformingTime = 3;
        damageTimer = 1;
        AggroDistance = defaultAggro;
    }


    void Update()
    {
        // Keeps the body kinematic except during a transformation, so outside that window physics
        // contacts never move the boss.
        if(!mutantBody.isKinematic && !isTransforming)
        {
            mutantBody.isKinematic = true;
        }
        // While isAttacking is set, chasing and attack choice stop until MovementFunction or
        // DeactivateEverything clears the flag.
        if (!isAttacking)
        {

            MutantBehaviorLogic();

        }
        else
        {

            DestinationReached();

        }

        // Once the dissolve value reaches 1 the respawn countdown runs; after it drops below zero,
        // Defeated is called on every later frame.
        if (this.GetComponentInChildren<BossDissolve>().dissolveValue >= 1f)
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
    }

    void OnTriggerEnter(Collider other) {



        //spawn weapon damage dashboard effect on player
        if (other.gameObject.tag == "Player") {

            LeftArmAttackCollider(other);
        }
        // Every trigger contact, player or not, spawns a one-second hit effect, and is also passed
        // to the charge check, which filters by tag on its own.
        Destroy(Instantiate(weaponHitEffect, other.transform.position, other.transform.rotation), 1);
        ChargeAttackCollider(other);

    }

    public float defaultAggro = 10;

    void MutantBehaviorLogic() {
        // FindClosestEnemy searches the whole scene on each call. If it finds nothing, Distance
        // keeps its value from an earlier frame.
        if (FindClosestEnemy() != null)
        {

            Distance = Vector3.Distance(transform.position, FindClosestEnemy().transform.position);
        }

        // An alert widens the wake-up range to 39 until the next attack resets it to defaultAggro.
        if (isAlerted) {
            AggroDistance = 39f;
        }


        // Beyond 40 units the boss stands idle, or holds the death pose once health is gone. It
        // wakes here only if AggroDistance is larger than the distance.
        if (Distance > 40 && isAlive)
        {
            if (this.GetComponent<EnemyHealth>().enemyHealth > 0) {
                mutantAnimation.SetInteger("AnimationState", 0);
                mutantNavMesh.isStopped = true;
                if (Distance < AggroDistance) {
                    isAlarmed = true;
                }
            }
            else {
                mutantAnimation.SetInteger("AnimationState", 13);
            }

        }
        else if (isAlarmed && isAlive)
        {
            if (mutantNavMesh.enabled) {
                mutantNavMesh.isStopped = false;
            }
            if (Distance > 40)
            {
                this.GetComponent<EnemyHealth>().enemyHealth = 150;
                isAlarmed = false;
            }

            if (!isAttacking)
            {
                mutantAnimation.SetInteger("AnimationState", 1);
                if (mutantNavMesh.enabled && FindClosestEnemy() != null) {
                    mutantNavMesh.destination = FindClosestEnemy().transform.position;
                }

                // Writes attackingStates, which the switch below reads in the same frame.
                AttackDecision(Distance); //Chooses which attack needs to be performed

            }
            switch (attackingStates) //Goes through the attack decision and decide which attack needs to be activated.
            {
                case AttackingStates.Melee: //if the distance is less than 3 the mutant is going to attack
                    if (FindClosestEnemy() != null)
                    {

                        transform.LookAt(FindClosestEnemy().transform.position);
                    }
                    // Every attack resets the aggro range and the alert, and rearms the one-shot
                    // charge-hit sound.
                    AggroDistance = defaultAggro;
                    isAlerted = false;
                    chargeHiTPlayer = false;
                    LeftArmAttack();

                    break;
                case AttackingStates.Jump: //if the distance is less than 3 the mutant is going to attack with a jump
                    AggroDistance = defaultAggro;
                    isAlerted = false;
                    chargeHiTPlayer = false;
                    JumpAttack();


                    break;
                case AttackingStates.Charge: //if the player is between 8 and 14 units away the mutant is going to charge
                    AggroDistance = defaultAggro;
                    isAlerted = false;
                    chargeHiTPlayer = false;
                    ChargeAttack();


                    break;
                // DyingPhase sets isAttacking, so the Update loop hands control to
                // DestinationReached after this first call.
                case AttackingStates.Dying:
                    AggroDistance = defaultAggro;
                    isAlerted = false;
                    chargeHiTPlayer = false;
                    DyingPhase();
                    break;
                default: //if the attacks can't be performed make the mutant walk towards the player

                    // Walking, for example a player 5 units away, keeps the boss walking toward
                    // the nearest player.
                    mutantAnimation.SetInteger("AnimationState", 1);
                    if (FindClosestEnemy() != null)
                    {
                        mutantNavMesh.destination = FindClosestEnemy().transform.position;
                    }
                    break;
            }

        }
        else
        {
            // Not alarmed yet: with the default AggroDistance of 10, a player 9 units away wakes
            // the boss on this frame, while one 12 units away does not.
            if (this.GetComponent<EnemyHealth>().enemyHealth > 0)
            {
                mutantAnimation.SetInteger("AnimationState", 0);
                if (mutantNavMesh.enabled) {
                    mutantNavMesh.isStopped = true;
                }
                if (Distance < AggroDistance)
                {
                    isAlarmed = true;
                }

            }
            else
            {
                mutantAnimation.SetInteger("AnimationState", 13);
            }
        }

    }


    public bool canJump = true;
    void AttackDecision(float Distance) {


        // Zero health overrides every distance rule. For example, distance 2 gives Melee or Jump,
        // 10 gives Charge, and 5 or 20 gives Walking.
        if (this.GetComponent<EnemyHealth>().enemyHealth > 0) {
            if (Distance <= 3 && !isAttacking) {
                // Random.Range with int bounds leaves out the maximum, so this gives 0 or 1 (Melee
                // or Jump) with equal chance.
                attackingStates = (AttackingStates)UnityEngine.Random.Range(0, 2); //Decides between melee or jump attack if distance is less than 3

            }
            else if (Distance >= 8 && Distance <= 14 && !isAttacking) {
                attackingStates = AttackingStates.Charge; //Charge Attack if the player is between 8 and 14 units from the mutant
            }
            else {
                attackingStates = AttackingStates.Walking; //if the distance is not said about the mutant will decide not to attack.
            }
        }
        else {
            attackingStates = AttackingStates.Dying;
        }


    }

    GameObject FindClosestEnemy()
    {
        GameObject[] gos;

        gos = GameObject.FindGameObjectsWithTag("Player");
        
        if (gos.Length == 0)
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
        
        // Squared distances give the same order as real distances without taking square roots. The
        // strict < keeps the first of two equally close players.
        float closestDist = Mathf.Infinity;
        Vector3 currentPos = transform.position;
        foreach (GameObject go in gos)
        {
            Vector3 diff = go.transform.position - currentPos;
            float curDist = diff.sqrMagnitude;
            if (curDist < closestDist)
            {
                closest = go;
                closestDist = curDist;
            }
        }
        return closest;

    }

    //Functions Related to if the mutant has been hit
    void StatusChecks() {
        // Counts transformingTime down by frame time. Once it goes below zero, the stun ends, the
        // timer goes back to 3, the agent resumes and the body turns kinematic.
        if (this.transformingTime < 0)
        {
            isStunned = false;
            this.transformingTime = 3;
            if (this.mutantNavMesh.enabled)
            {
                mutantNavMesh.isStopped = false;

            }
            mutantBody.isKinematic = true;
        }
        else
        {
            this.transformingTime -= Time.deltaTime;
        }

    }



    //If the mutant hits the player on the high axis
    void LeftArmAttack() {
        // Commits to the swing only if the target is still within 3 units; otherwise nothing
        // starts this frame.
        if (Distance <= 3) {

                mutantSFX.Stop();
                isAttacking = true;
                if (mutantNavMesh.enabled)
                {
                    mutantNavMesh.isStopped = true;
                }
                mutantAnimation.SetInteger("AnimationState", 2);
        }
    }


    void LeftArmAttackMiss() {
        // Closes the arm's hit window when a swing connects with nothing, so a player who walks in
        // later takes no damage.
        leftArmCollider.enabled = false;
    }




    //Deactivate the mutants collider
    void LeftArmAttackCollider(Collider other) {

        if (leftArmCollider.enabled) {
            // Disabling before applying the hit means one swing damages at most one contact.
            leftArmCollider.enabled = false;
            float force = 3000f;
            // Points from the player toward the boss. Negated below, it pushes the player away
            // with a strength that grows with distance: 2 units apart gives an impulse of 6000.
            Vector3 hitDirection = gameObject.transform.position - other.transform.position;
            // The player needs a Rigidbody and an IDamageable component, or these calls throw.
            other.GetComponent<Rigidbody>().AddForce(-hitDirection * force, ForceMode.Impulse);
            other.gameObject.GetComponent<IDamageable>().Damage(meleeDamage);


        }
    }




    //Functions Related to if the mutant jumps on the player and breaks the ground
   

    void JumpAttack() {
        // Uses the same 3-unit check as the melee swing, then plays the jump animation (state 4)
        // with the agent stopped.
        if (Distance <= 3) {

            mutantSFX.Stop();
            isAttacking = true;
            mutantAnimation.SetInteger("AnimationState", 4); //Jump Attack   
            if (mutantNavMesh.enabled)
            {
                mutantNavMesh.isStopped = true;
            }
        }

    }




    //Functions Related Charge attack on player

    void ChargeAttack() {
        // Starts only the wind-up scream (state 3). The run itself begins in RunningStart, and the
        // hit window opens when ChargeActivateAttack enables ChargeCollider.
        if (!isAttacking) {
            isAttacking = true;
            if (mutantNavMesh.enabled)
            {
                mutantNavMesh.isStopped = true;
            }
            mutantAnimation.SetInteger("AnimationState", 3);
        }
    }

    

    void ChargeAttackCollider(Collider other) {
        if (ChargeCollider.enabled)
        {
            if (other.gameObject.tag == "Player" && other.GetComponent<PlayerStats>() != null)
            {

                // A player hit ends the charge. MovementFunction restores walking speed and clears
                // the attack flags before the push is applied.
                MovementFunction();

                isAttacking = false;
                ChargeCollider.enabled = false;
                // Twice the melee impulse: a player 1.5 units away gets 9000.
                float force = 6000f;
                Vector3 hitDirection = gameObject.transform.position - other.transform.position;
                other.GetComponent<Rigidbody>().AddForce(-hitDirection * force, ForceMode.Impulse);

                // A player with ShieldStats on itself takes tackle damage directly. A player with
                // none on itself or its children goes through the rules below. A player with
                // ShieldStats only on a child takes no damage here.
                if (other.GetComponent<ShieldStats>() == null)
                {
                    if (other.GetComponentInChildren<ShieldStats>() == null)
                    {
                        // During the dying run (boss health at or below zero), a hit that would
                        // kill the player leaves it at 2 HP instead; for example, HP 15 against
                        // tackleDamage 20 gives 2. A player already at 2 takes no damage and sets
                        // tripAfterCollision.
                        if (other.GetComponent<PlayerStats>().currentHP <= tackleDamage && other.GetComponent<PlayerStats>().currentHP != 2 && this.GetComponent<EnemyHealth>().enemyHealth <= 0)
                        {
                            other.GetComponent<PlayerStats>().currentHP = 2;
                        }
                        else if (other.GetComponent<PlayerStats>().currentHP <= 2 && this.GetComponent<EnemyHealth>().enemyHealth <= 0)
                        {
                            Debug.Log("TRIP AFTER COLLISION");
                            tripAfterCollision = true;
                        }
                        else
                        {
                            Debug.Log("PLAYER HIt");
                            wallCrash = false;
                            other.gameObject.GetComponent<IDamageable>().Damage(tackleDamage);
                        }
                    }
                }
                else
                {
                    other.gameObject.GetComponent<IDamageable>().Damage(tackleDamage);
                }




            }

            // && binds before ||, so this reads as Wall, or Shield, or a shielded Player while the
            // boss still has health. A shielded player matches both blocks: it takes damage above
            // and still causes the crash here.
            if (other.gameObject.tag == "Wall" || other.gameObject.tag == "Shield" || other.gameObject.tag == "Player" && other.GetComponent<ShieldStats>() != null && this.GetComponent<EnemyHealth>().enemyHealth > 0) { //Otherwise charge into a wall
                Debug.Log("ENTERING HERE WHEN PLAYER HIT");

                if (mutantNavMesh.enabled)
                {
                    mutantNavMesh.isStopped = true;
                }
                isAttacking = true;
                ChargeCollider.enabled = false;
                wallCrash = true;


            }
        }

    }


    //Rotate the mutant based on where it plans to move
    void RotateMutantModel() {
        // While moving, the boss faces along the agent's velocity; when standing still it faces
        // the nearest player.
        if (isAlive) {
            if (mutantNavMesh.velocity.sqrMagnitude > Mathf.Epsilon) {
                transform.rotation = Quaternion.LookRotation(mutantNavMesh.velocity.normalized);
            }
            else {
                transform.LookAt(FindClosestEnemy().transform.position);

            }
        }


    }

    void MovementFunction() {

        // Restores normal chase speed (3) and acceleration (8) and clears every attack flag.
        // Setting isAlive here is also how a boss that FellDown gets going again.
        mutantNavMesh.acceleration = 8;
        mutantNavMesh.speed = 3;
        if (mutantNavMesh.enabled)
        {
            mutantNavMesh.isStopped = false;
        }

        isAttacking = false;
        wallCrash = false;
        canJump = true;
        isAlive = true;

    }


    void StandUpFunction() {
        mutantAnimation.SetInteger("AnimationState", 1);

    }

    void RunningStart() {
        if (mutantNavMesh.enabled)
        {
            mutantNavMesh.isStopped = false;
        }
        mutantNavMesh.speed = 10;
        mutantNavMesh.acceleration = 100;
        // Aims past the player by the same offset so the charge overshoots: with the boss at 0 and
        // the player at 10, the destination is 20.
        Vector3 dir = FindClosestEnemy().transform.position - transform.position;
        Vector3 destinationpos = FindClosestEnemy().transform.position + dir;

        mutantNavMesh.destination = destinationpos;

        // If no path to the overshoot point exists, the boss heads for the player's own position
        // instead.
        if (!mutantNavMesh.hasPath)
        {
            mutantNavMesh.destination = FindClosestEnemy().transform.position;
        }
        // During the dying run the running animation is left as UpdateDyingPhase set it.
        if (this.GetComponent<EnemyHealth>().enemyHealth > 0) {
            mutantAnimation.SetInteger("AnimationState", 5);
        }
    }

    void ChargeActivateAttack() {
        ChargeCollider.enabled = true;

    }

 

    void DestinationReached() {
        // dyingState stays at 1 until DyingPhase runs, so this branch handles normal attacks and
        // the else branch handles the dying run.
        if (dyingState <= 1) {

            // && binds before ||, so six counted steps alone enter this branch: the boss resumes
            // walking and stomps (state 7). Because this branch takes every case with stepCount >=
            // 6, the next one is reached only at the exact destination with the charge collider
            // off.
            if (transform.position == mutantNavMesh.destination && ChargeCollider.enabled || stepCount >= 6) { //if the charge attack charges through and the mutant reaches the end of it
                AfterStompingAndMissing();
                mutantAnimation.SetInteger("AnimationState", 7);
                stepCount = 0;
            }
            else if (transform.position == mutantNavMesh.destination && !ChargeCollider.enabled || stepCount >= 6) {
                stepCount = 0;
                if (!chargeHiTPlayer)
                {
                    // Played once per landing, because each new attack clears chargeHiTPlayer.
                    mutantSFX.PlayOneShot(ChargeHitAudio, 5);
                    chargeHiTPlayer = true;
                }

                mutantAnimation.SetInteger("AnimationState", 8); //Move to a taunt after landing
               

            }
            else if (mutantNavMesh.isStopped && !ChargeCollider.enabled && wallCrash) //if the mutant stopped at the destination and the charger is disabled and after crashing
            {
                // After a crash the agent is stopped and the charge collider is off. FellDown
                // clears isAlive, and the getting-up animation (15) plays.
                FellDown();
                mutantAnimation.SetInteger("AnimationState", 15);

            }
        }
        else
        {
            // Each dying run ends in the stomp (11) while fewer than five runs have happened and
            // no trip was set, and otherwise in the trip (12). For example, the third run with no
            // player hit ends in a stomp.
            if (transform.position == mutantNavMesh.destination && ChargeCollider.enabled || stepCount >= 6) { //if the charge attack charges through and the mutant reaches the end of it
                stepCount = 0;
                // Stops the agent from turning the boss while the dying ending plays.
                mutantNavMesh.updateRotation = false;
                AfterStompingAndMissing();

                if (runningCounter < 5)
                {

                    if (!tripAfterCollision)
                    {
                        mutantAnimation.SetInteger("AnimationState", 11);
                    }
                    else
                    {
                        mutantAnimation.SetInteger("AnimationState", 12);
                    }
                }
                else
                {
                    mutantAnimation.SetInteger("AnimationState", 12);

                }

            }
            else if (transform.position == mutantNavMesh.destination && !ChargeCollider.enabled || stepCount >= 6) {
                // At the exact destination with the charge collider off, the run after the fifth
                // ends in the death pose (13) instead of the trip.
                stepCount = 0;

                if (runningCounter < 5)
                {

                    if (!tripAfterCollision)
                    {
                        mutantAnimation.SetInteger("AnimationState", 11);
                    }
                    else
                    {
                        mutantAnimation.SetInteger("AnimationState", 12);
                    }
                }
                else
                {
                    mutantAnimation.SetInteger("AnimationState", 13);

                }
            }

        }

    }

    void AfterStompingAndMissing() {
        MovementFunction();
        ChargeCollider.enabled = false;

    }



    void InstantiateGroundSlam() {
        StepParticles();
        // Spawns a 2x2x2 volume tagged BossAttack at the boss's position together with ground
        // particles, and removes the volume after 0.7 seconds.
        GameObject groundSlamObject = Instantiate(groundSlam);
        groundSlamObject.transform.position = transform.position;
        groundSlamObject.GetComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        groundSlamObject.tag = "BossAttack";
        Destroy(groundSlamObject, 0.7f);

    }

    void StepParticles()
    {
        GameObject groundparticleObj = Instantiate(groundParticle);
        groundparticleObj.transform.position = transform.position;

        Destroy(groundparticleObj, 5);
    }



    #region Audios&Animation Events Mutant

    void SwingAttack() {
        // Opens the arm hit window that LeftArmAttackCollider uses and closes on the first
        // contact.
        leftArmCollider.enabled = true;
    }

    void HeavyStepsWalking() {

        // The second argument scales the clip's volume; every sound in this class uses 5.
        mutantSFX.PlayOneShot(HeavySteps, 5);
    }

    void SmashGroundSound() {

        mutantSFX.PlayOneShot(SmashGroundAudio, 5);

    }

    void HeavyRunSound() {

        mutantSFX.PlayOneShot(HeavyRunAudio, 5);
    }

    void MeleeAttackSound() {
        mutantSFX.Stop();
        mutantSFX.PlayOneShot(MeleeAttackAudio, 5);
    }

    void MonsterGrowlSound() {

        mutantSFX.Stop();
        mutantSFX.PlayOneShot(MonsterGrowlAudio, 5);

    }

    void MonsterLaughSound() {

        mutantSFX.PlayOneShot(MonsterLaughAudio, 5);

    }

    void HitWallSound() {
        mutantSFX.PlayOneShot(HitWallAudio, 5);
    }



    void OnTheGroundColliderActivate() {
        groundCollider.enabled = true;
    }

    void OnTheGroundColliderDeactivate() {
        groundCollider.enabled = false;
    }


    void OnTheGroundMiddleColliderActivate() {
        groundMiddleCollider.enabled = true;
    }

    void OnTheGroundMiddleColliderDeactivate() {
        groundMiddleCollider.enabled = false;
    }

    void StepCount() {

        // Each counted step brings DestinationReached closer to its six-step exit. It also forces
        // the body to be kinematic.
        this.GetComponent<Rigidbody>().isKinematic = true;
        stepCount++;
    }


    //When the mutant is dying
    void DyingPhase() {

        // Set on every call so that Update keeps running DestinationReached instead of the chase
        // logic.
        isAttacking = true;
        if (dyingState == 1) { //If it's the first time about to die Make the mutant stand in place, and it's kneeling
            if (mutantNavMesh.enabled)
            {
                mutantNavMesh.isStopped = true;
            }
            mutantAnimation.SetInteger("AnimationState", 9);
            // Moving to 2 makes the kneeling scream happen only once and switches
            // DestinationReached to its dying branch.
            dyingState++;


        }
    }


    void DyingScreamSound() {
        mutantSFX.PlayOneShot(DeathScream, 5);
    }

    void UpdateDyingPhase() {

        // Counts each dying run and plays the dying-run animation (state 10).
        runningCounter++;
        mutantAnimation.SetInteger("AnimationState", 10);
    }

    void DeactivateEverything() {
        // Switches off the agent, the colliders and the attack flags; no code in this class turns
        // the agent or these colliders back on.
        isAlive = false;
        isAttacking = false;
        this.GetComponent<BoxCollider>().enabled = false;
        leftArmCollider.enabled = false;
        mutantNavMesh.enabled = false;
        mutantCollider.enabled = false;
    }

    void FellDown()
    {
        // Only clears isAlive, which sends MutantBehaviorLogic to its idle branch until
        // MovementFunction sets it again.
        isAlive = false;
    }

    void StartDissolving() {
        // Reports one boss kill to the quest manager on each call, then raises startDissolving.
        QuestManager.questManager.AddQuestItem("Kill boss.", 1);
        startDissolving = true;
    }

    public void MutantDamagedSound() {
        //play mutant sound when hit

        mutantSFX.PlayOneShot(DamagedAudio, 5);
    }
}
#endregion
