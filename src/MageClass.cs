/*
 * Casts the local player's selected mage ability. Update polls the UseAbility button, LockInput
 * claims the shared PlayerController.actionFlag, and UseAbility plays the ability animation, locks
 * the controller and starts the weapon's cooldown timer and its UI fade. The flag stays set until
 * stopAttack clears it, which blocks further casts in between. PV.IsMine keeps remote copies of
 * the player from casting.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using UnityEngine;
using Photon.Pun;

public class MageClass : MonoBehaviour
{
    public bool holdingFlag = true;
    public PlayerController playerController;
    public Animator playerAnimator;
    public PhotonView PV;
    public Weapon currentWeapon;
    public GameObject cooldownUIFunctions;
    public AudioSource audioSource;
    public AudioClip[] audioClips;
    public bool attackFlag;
    public bool clickedFlag;
    private int comboCounter;
    public int activeAbility;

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

    //function that controls which ability is used, 1 for first thing flame/cold strike
    void UseAbility(int abilityNumber)
    {
        activeAbility = abilityNumber;

        //if ability cooldown is running (flag), cannot attack
        if (!currentWeapon.weaponAbilities[abilityNumber].abilityActive)

        {
            playerController.setControllerLock(true);
            // The animator value is the index plus one, so ability 0 plays as Ability 1 and 0 is
            // left for no ability.
            playerAnimator.SetInteger("Ability", abilityNumber + 1);
            currentWeapon.weaponAbilities[abilityNumber].startTimer();
            if(cooldownUIFunctions != null)
            {
                // Canvas is found by name in Start; without it the cooldown still runs but nothing
                // fades.
                cooldownUIFunctions.GetComponent<CooldownFadeScript>().StartCooldown(abilityNumber, currentWeapon.weaponAbilities[abilityNumber].abilityCooldown);
            }           
        }
        else
        {
            // Releasing the flag when the ability is still cooling down lets a later press try
            // again.
            playerController.actionFlag = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // playerController.activeAbility must be a valid index into weaponAbilities, because it is
        // read here before any cast.
        if (Input.GetButton("UseAbility") && playerController.actionFlag == false && !GetComponentInParent<PlayerController>().isTransforming && !currentWeapon.weaponAbilities[playerController.activeAbility].abilityActive && PV.IsMine)
        {
            LockInput();
        }
    }

    void Start()
    {
        cooldownUIFunctions = GameObject.Find("Canvas");
    }

    void LockInput()
    {
        if (playerController.actionFlag == false)
        {
            playerController.actionFlag = true;
            UseAbility(playerController.activeAbility);
        }
        playerController.currentState = global::PlayerController.PlayerState.Idle;
    }

}
