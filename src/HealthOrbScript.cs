/*
 * Shows the health of a PlayerStats component on the same object as a fraction from 0 to 1 on a
 * slider. Start reads maxHP once, so later changes to maxHP are not picked up. Update copies
 * currentHP every frame and calls OutOfHealth on every frame that health is zero or below.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script is our container orb for our health bar. The usage is cool and makes it look pretty.
/// </summary>
public class HealthOrbScript : MonoBehaviour
{
    /// This is our player's current health and maximum health.
    private PlayerStats currentHealth;
    public float UICurrentHealth { get; set; }
    public float maxHealth { get; set; }

    /// This is the effective healthbar orb slider.
    public Slider orbSlider;

    /// This is our photon view to try and make sure our network is working.
    public PhotonView PV;

    // Start is called before the first frame update
    void Start()
    {
        //Gets the current hp and max hp and sets it.
        currentHealth = GetComponent<PlayerStats>();

        maxHealth = currentHealth.maxHP;
        UICurrentHealth = maxHealth;

        orbSlider.value = CalculateHealth();
    }

    // Update is called once per frame
    void Update()
    {
        UICurrentHealth = currentHealth.currentHP;

        orbSlider.value = CalculateHealth();

        if(UICurrentHealth <= 0)
        {
            // This keeps running every frame while health stays at zero or below, so the message
            // is logged repeatedly.
            OutOfHealth();
        }
    }

    float CalculateHealth()
    {
        // For example, 75 current health out of 100 gives 0.75.
        return (UICurrentHealth / maxHealth);
    }

    void OutOfHealth()
    {
        UICurrentHealth = 0;
        Debug.Log("You have died.");
    } //At this time, this script does not reset the player / ui on death.
}
