/*
 * Each frame, sets the knight's animator to the calling pose while its QuestObject has a quest to
 * give, and to idle otherwise.
 */
using UnityEngine;

public class KnighNPC : MonoBehaviour
{
    enum NpcStates
    {
        Idle,
        Calling,
        Walking
    }

    public Animator knightNpcAnimator;

    void Update()
    {
        if (GetComponent<QuestObject>().questToGive == true)
        {
            knightNpcAnimator.SetInteger("AnimationStates", (int)NpcStates.Calling);
        }
        else
        {
            knightNpcAnimator.SetInteger("AnimationStates", (int)NpcStates.Idle);
        }
    }
}
