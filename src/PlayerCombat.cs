/*
 * Holds the player's weapons, one per class in the order of PlayerController.activeWeapon
 * (warrior, mage, rogue), and the one in hand. weaponSwitch makes the weapon of the active class
 * current, shows only its model and puts its animations on the animator. Update counts down the
 * cooldown timer of every active ability and ends it at 0, and the slow area collider is kept here
 * for PlayerController to switch off.
 */
using UnityEngine;

public class PlayerCombat : MonoBehaviour
{
    public Weapon currentWeapon;
    public Weapon[] weapons;
    public BoxCollider slowArea;
    PlayerController playerController;

    void Awake()
    {
        playerController = GetComponent<PlayerController>();
    }

    void Update()
    {
        foreach (Weapon weapon in weapons)
        {
            foreach (Ability ability in weapon.weaponAbilities)
            {
                if (ability.abilityActive)
                {
                    ability.abilityTimer -= Time.deltaTime;
                    if (ability.abilityTimer <= 0f)
                    {
                        ability.endtimer();
                    }
                }
            }
        }
    }

    public void weaponSwitch()
    {
        currentWeapon = weapons[playerController.activeWeapon];
        foreach (Weapon weapon in weapons)
        {
            weapon.weaponModels.SetActive(weapon == currentWeapon);
        }
        currentWeapon.InitWeapon();
    }
}
