/*
 * The warrior's basic attack, like MageClass and RogueClass: startAttack plays the attack animation
 * and stopAttack, called by the attack clip's event, ends it and releases the controller's
 * actionFlag. PlayerStats takes 30 % less damage while this class is active.
 */
using UnityEngine;

public class WarriorClass : MonoBehaviour
{
    public PlayerController playerController;
    public Animator playerAnimator;
    public bool attackFlag;

    public void startAttack()
    {
        playerAnimator.SetInteger("Attack", 1);
        attackFlag = playerController.actionFlag;
    }

    public void stopAttack()
    {
        playerAnimator.SetInteger("Attack", 0);
        attackFlag = false;
        playerController.actionFlag = false;
    }
}
