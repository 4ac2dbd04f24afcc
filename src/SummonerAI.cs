/*
 * Drives the golem boss as a small state machine that runs every frame. While isAlarmed is false
 * it idles and stops its NavMeshAgent. Once alarmed, for example by Shield, it plays a reaction
 * sequence. TurnAroundAfterReactingAnimation, SurprisedAfterTurningAnimation and
 * StartRunningAnimation advance that sequence. It then runs to the moveSpots entry picked in Start
 * and, on arrival, casts while facing the nearest Player. The Animator is driven only through the
 * integer parameter AnimationState.
 */
using UnityEngine;
using UnityEngine.AI;
using Photon.Pun;

public class SummonerAI : MonoBehaviour
{
    /// <summary>
    /// The order fixes the integers sent to AnimationState: Idle 0, Reacting 1, TurnAround 2,
    /// Surprised 3, Running 4, Stopping 5, Casting 6, Attacking 7, Summoning 8, Death 9.
    /// </summary>
    private enum AnimationStates{

        Idle,
        Reacting,
        TurnAround,
        Surprised,
        Running,
        Stopping,
        Casting,
        Attacking,
        Summoning,
        Death
    }
    /// <summary>
    /// Selects what SummonerBehaviorLogic runs each alarmed frame; the Melee and Dying cases run
    /// nothing.
    /// </summary>
    private enum AttackingStates{
        Surprise,
        Melee,
        Running,
        Summoning,
        Dying
    }
    [Header("MISCELLANEOUS VARIABLES")]
    
    GameObject closest;
    /// <summary>
    /// 0 until the reaction advances, 1 after TurnAroundAfterReactingAnimation, 2 after
    /// SurprisedAfterTurningAnimation; read by ReactingBehavior.
    /// </summary>
    int  suprisedState;

    public NavMeshAgent summonerNavMesh;
    public PhotonView PV;
    public Animator summonerAnimation;

    public bool isAlarmed;
    public bool firstAlarmed;
    bool rotated;

    BoxCollider summonerCollider;

    /// <summary>
    /// Starts at Surprise, the enum default, then moves to Running and later Summoning.
    /// </summary>
    AttackingStates attackingStates;
    public bool isAttacking;
    public bool isSummoning;
    public bool canSummon;
    public float Distance;


    public GameObject groundSlam;
    public GameObject groundParticle;

    //Hp & DEATH
    [Header("STATS VARIABLES")]
    public float summonerHealth;
    bool isAlive;
    public bool startDissolving;


    public float meleeDamage;
    

    //SPEED
    public float speed;



    public Transform[] moveSpots;
    private int randomSpot;

    void Start()
    {

        // The integer overload excludes the max, giving an index from 0 to Length-1; moveSpots
        // needs at least one entry for RunningBehavior's lookup.
        randomSpot = Random.Range(0, moveSpots.Length);


        isAlive = true;
        canSummon = true;

        isAttacking = false;
        isSummoning = false;

        firstAlarmed = false;

        

    }

    // Update is called once per frame

  
    void Update()
    {        

        SummonerBehaviorLogic();


    }
    void SummonerBehaviorLogic(){


            // This class never clears isAlarmed, so once set the boss stays in the alarmed branch.
            if (isAlarmed){
            

            // Only forces Surprise before the first alarm has finished; afterwards the state set
            // by StartRunningAnimation and RunningBehavior is kept.
            ActionDecision();

            Debug.Log(attackingStates);
            
            switch(attackingStates){

                case AttackingStates.Surprise:
                    ReactingBehavior();
                    break;
                case AttackingStates.Running:
                    RunningBehavior();
                    break;

                case AttackingStates.Melee:

                    break;

                case AttackingStates.Summoning:
                    SummoningBehavior();
                    break;

                case AttackingStates.Dying:

                    break;
            }
                

                

            }

            else {

                // Unalarmed: Idle animation and an agent that doesn't move.
                summonerAnimation.SetInteger("AnimationState", (int)AnimationStates.Idle );
                summonerNavMesh.isStopped = true;


            }





    }

    void ActionDecision(){

        if (firstAlarmed == false){
            
            

            attackingStates = AttackingStates.Surprise;


        }
        

    }


    /// <summary>
    /// Scans all Player-tagged objects and compares squared distances, so no square roots are
    /// needed. The winner is stored in the closest field, so with no players this returns the
    /// previous result, or null before any was found.
    /// </summary>
    GameObject FindClosestEnemy()
    {
        GameObject[] gos = GameObject.FindGameObjectsWithTag("Player");
        float closestDistanceSqr = Mathf.Infinity;
        Vector3 currentPosition = transform.position;
        foreach(GameObject go in gos)
        {
            Vector3 directionToTarget = go.transform.position - currentPosition;
            float dSqrToTarget = directionToTarget.sqrMagnitude;
            if(dSqrToTarget < closestDistanceSqr)
            {
                closestDistanceSqr = dSqrToTarget;
                closest = go;
            }
         }

        return closest;
        
    

    }



    /// <summary>
    /// Plays Reacting (1) while suprisedState is 0, TurnAround at 1, and at 2 faces the nearest
    /// player and plays Surprised.
    /// </summary>
    void ReactingBehavior(){

        if (suprisedState == 1){

            summonerAnimation.SetInteger("AnimationState", (int)AnimationStates.TurnAround);

        }

        else if (suprisedState == 2){

            transform.LookAt(FindClosestEnemy().transform.position);

            summonerAnimation.SetInteger("AnimationState", (int)AnimationStates.Surprised);

        }

        else {

            summonerAnimation.SetInteger("AnimationState", 1 );

            }

    }

    void RunningBehavior(){

        summonerNavMesh.isStopped = false;

                
        // Reassigned every frame, but always to the same spot chosen in Start.
        summonerNavMesh.destination = moveSpots[randomSpot].position;

        Debug.Log(moveSpots[randomSpot].position);

        // Arrival within 0.2 units sets animation 5 (Stopping) and switches to Summoning, so
        // casting starts on the next frame.
        if (Vector3.Distance(transform.position, summonerNavMesh.destination) < 0.2f)
            {
                
                summonerAnimation.SetInteger("AnimationState", 5);

                attackingStates = AttackingStates.Summoning;
                
            }
        else 
        {
            summonerAnimation.SetInteger("AnimationState", (int)AnimationStates.Running);

            
        }
        
    }

    void SummoningBehavior(){

        // Turns to the nearest player every frame while casting.
        transform.LookAt(FindClosestEnemy().transform.position);       

        summonerAnimation.SetInteger("AnimationState", (int)AnimationStates.Casting);


    }


    //SUBSCRIBERS

    void StepParticles(){

        GameObject particles = Instantiate(groundParticle);
        particles.transform.position = transform.position;
        Destroy(particles, 5f);

    }

    /// <summary>
    /// Creates step particles, then a box hit volume of 2x2x2 tagged EnemyAttack at the boss
    /// position that is destroyed after 0.7 s.
    /// </summary>
    void InstantiateGroundSlam(){

        StepParticles();

        GameObject slam = Instantiate(groundSlam);
        
        slam.transform.position = transform.position;

        slam.GetComponent<BoxCollider>().size = new Vector3 (2f, 2f,2f);

        slam.tag = "EnemyAttack";

        Destroy(slam, .7f);

    }


    /// <summary>
    /// While alive, faces the agent's movement direction when it has any velocity, otherwise the
    /// nearest player.
    /// </summary>
    void RotateModel(){

        if(isAlive){

            if (summonerNavMesh.velocity.sqrMagnitude > Mathf.Epsilon)
            {
                transform.rotation = Quaternion.LookRotation(summonerNavMesh.velocity.normalized);

            }

            else {

                transform.LookAt(FindClosestEnemy().transform.position);
            }


        }

    }

    void TurnAroundAfterReactingAnimation(){

        suprisedState = 1;

    }

    void SurprisedAfterTurningAnimation(){

        suprisedState = 2;
    
    }

    /// <summary>
    /// Marks the reaction as done so ActionDecision stops forcing Surprise, and starts the run.
    /// </summary>
    void StartRunningAnimation(){

        firstAlarmed = true;

        attackingStates = AttackingStates.Running;

        }



}
