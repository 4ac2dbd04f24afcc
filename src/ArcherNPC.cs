/*
 * Drives an NPC that patrols a loop of waypoints on a NavMesh. It stops and faces the nearest
 * player while one stands in its trigger, and it switches to a calling pose with a one-shot sound
 * whenever its QuestObject reports wasCalled. Update picks one of three branches each frame, in
 * this priority: a player inside the trigger, then patrol while not called, then calling. The
 * Animator integer AnimationStates receives the NpcStates values 0, 1 or 2, so reordering the enum
 * changes the numbers the animator receives.
 */
using UnityEngine.AI;
using UnityEngine;
using Photon.Pun;

public class ArcherNPC : MonoBehaviour
{
    enum NpcStates
    {
        Idle,
        Calling,
        Walking
    }

    public Animator npcAnimator;
    public NavMeshAgent npcNavMesh;
    /// <summary>
    /// Index into moveSpots of the waypoint being walked to; it wraps to 0 after the last one.
    /// </summary>
    private int currentPoint;
    public Transform[] moveSpots;
    public float speed = 2f;
    public float wayPointRadius = 2f;
    public float startWaitTime = 5f;
    /// <summary>
    /// Seconds still to wait at the reached waypoint, counted down by frame time and reset to
    /// startWaitTime on each advance.
    /// </summary>
    private float waitTime;
    public AudioSource npcSound;
    public AudioClip npcClip;
    public AudioClip callingClip;
    /// <summary>
    /// Set once the calling clip has played so it plays only once per call; it is cleared whenever
    /// the NPC is not being called.
    /// </summary>
    private bool callPlayer;
    GameObject closest; // closest enemy
    public BoxCollider interactionBox;
    bool insideCollider;

    void Start()
    {
        callPlayer = false;
        waitTime = startWaitTime;
        npcAnimator = GetComponent<Animator>();

    }

    /// <summary>
    /// Disabling the agent while a player stays inside holds the NPC in place, and the flag makes
    /// Update skip both patrol and calling.
    /// </summary>
    void OnTriggerStay(Collider other) 
    {
        if (other.tag == "Player")
        {
            npcNavMesh.enabled = false;
            insideCollider = true;
        }
    }
    /// <summary>
    /// Any collider leaving, whatever its tag, re-enables the agent and clears the flag.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        npcNavMesh.enabled = true;
        insideCollider = false;
    }

    void Update()
    {
        if (insideCollider) 
        {
            npcAnimator.SetInteger("AnimationStates", (int)NpcStates.Idle);

            if (FindClosestEnemy())
            {
                // LookAt turns the whole transform, so the NPC also tilts when the target stands
                // higher or lower.
                transform.LookAt(FindClosestEnemy().transform.position);
            }
        }
        else if (GetComponent<QuestObject>().wasCalled == false)
        {
            callPlayer = false;
            npcNavMesh.isStopped = false;
            // Coming within wayPointRadius counts as arrival. For example, with 3 spots and
            // startWaitTime 5, the NPC idles 5 seconds at spot 2, then currentPoint becomes 3 and
            // wraps to 0.
            if (Vector3.Distance(moveSpots[currentPoint].transform.position, transform.position) < wayPointRadius)
            {
                npcAnimator.SetInteger("AnimationStates", (int)NpcStates.Idle);
                if (waitTime <= 0)
                {
                    waitTime = startWaitTime;
                    currentPoint++;
                    if (currentPoint >= moveSpots.Length)
                    {
                        currentPoint = 0;
                    }
                }
                else
                {
                    waitTime -= Time.deltaTime;
                }
            }
            else
            {
                npcAnimator.SetInteger("AnimationStates", (int)NpcStates.Walking);
                npcNavMesh.SetDestination(moveSpots[currentPoint].transform.position);
            }
        }
        else
        {
            if (FindClosestEnemy() != null)
            {
                transform.LookAt(FindClosestEnemy().transform.position);
            }
            if (callPlayer == false)
            {
                callPlayer = true;
                npcSound.PlayOneShot(callingClip);
            }

            npcAnimator.SetInteger("AnimationStates", (int)NpcStates.Calling);
            npcNavMesh.isStopped = true;

        }
    }

    GameObject FindClosestEnemy() // find closest enemy
    {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag("Player");
        // FindGameObjectsWithTag returns an empty array rather than null when nothing matches.
        // With no Player present, a PvP1-tagged object is returned, or failing that a Death-tagged
        // one.
        if (gos == null || gos.Length == 0)
        {
            if (GameObject.FindGameObjectWithTag("PvP1") != null)
            {
                return GameObject.FindGameObjectWithTag("PvP1");
            }
            if (GameObject.FindGameObjectWithTag("Death") != null)
            {
                return GameObject.FindGameObjectWithTag("Death");
            }
        }

        // Squared distances are compared so no square roots are needed. Because closest is a
        // field, an empty list with no fallback returns whatever an earlier call stored, or null
        // before any call.
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        // Iterate through them and find the closest one
        foreach (GameObject go in gos)
        {
            Vector3 diff = (go.transform.position - position);
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance)
            {
                closest = go;
                distance = curDistance;
            }
        }
        return closest;
    }
}
