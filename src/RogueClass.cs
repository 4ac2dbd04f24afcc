/*
 * Handles rogue attacks and abilities through the shared PlayerController. On the owning client,
 * holding UseAbility starts the selected ability when no action is running and the ability is
 * ready. Starting it sets actionFlag, plays the ability animation, locks the controller and starts
 * the ability timer and UI cooldown. PlayerController's two-second fallback later releases the
 * lock and clears the animator.
 */
using UnityEngine;
using Photon.Pun;

public class RogueClass : MonoBehaviour
{
    public PlayerController playerController;
    public Animator playerAnimator;
    public PhotonView PV;
    public Weapon currentWeapon;
    public bool holdingFlag = true;
    public GameObject cooldownUIFunctions;
    public AudioSource audioSource;
    public AudioClip[] audioClips;

    public bool attackFlag = false;
    public bool clickedFlag = false;
    private int comboCounter = 0;
    

    public void startAttack()
    {
        // PlayerController.Attack sets actionFlag before calling this, so attackFlag becomes true
        // here.
        playerAnimator.SetInteger("Attack", 1);
        attackFlag = playerController.actionFlag;
    }
    public void stopAttack()
    {
        playerAnimator.SetInteger("Attack", 0);
        attackFlag = false;
        playerController.actionFlag = false;
    }

    /// <summary>
    /// abilityNumber is PlayerController.activeAbility (0–2), so weaponAbilities needs an entry at
    /// that index. The animator gets the slot plus one, so slot 0 plays as 1.
    /// </summary>
    private void UseAbility(int abilityNumber)
    {
        
    

        if (!currentWeapon.weaponAbilities[abilityNumber].abilityActive)
        {
            playerController.setControllerLock(true);
            playerAnimator.SetInteger("Ability", abilityNumber + 1);
            currentWeapon.weaponAbilities[abilityNumber].startTimer();
            if (cooldownUIFunctions != null)
            {
                cooldownUIFunctions.GetComponent<CooldownFadeScript>().StartCooldown(abilityNumber, currentWeapon.weaponAbilities[abilityNumber].abilityCooldown);
            }
        }
        else 
        {

            // If the ability is still active, this only drops the flag LockInput set.
            playerController.actionFlag = false;
        }
        
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetButton("UseAbility") && !playerController.actionFlag && !GetComponentInParent<PlayerController>().isTransforming && !currentWeapon.weaponAbilities[playerController.activeAbility].abilityActive)
        {
            if (PV.IsMine)
            {
                LockInput();
            }
        }
    }
    private void Start()
    {
        // The Canvas supplies the CooldownFadeScript; without it, abilities run with no cooldown
        // display.
        cooldownUIFunctions = GameObject.Find("Canvas");
    }




    private void LockInput()
    {
        if (!playerController.actionFlag)
        {
            playerController.actionFlag = true;
            UseAbility(playerController.activeAbility);
        }

        // The state returns to Idle even when no ability started.
        playerController.currentState = PlayerController.PlayerState.Idle;
    }
}
