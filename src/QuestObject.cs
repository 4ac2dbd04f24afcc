/*
 * Marks an NPC as a quest giver: questToGive while it has a quest to hand out, wasCalled while it
 * calls the player over. ArcherNPC and KnighNPC read these to pick their animation.
 */
using UnityEngine;

public class QuestObject : MonoBehaviour
{
    public bool questToGive;
    public bool wasCalled;
}
