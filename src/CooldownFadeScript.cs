/*
 * Draws fill overlays for three ability cooldowns and a dash cooldown. Other code calls
 * StartCooldown(index, seconds) or DashCooldown(seconds), which set a flag and a duration. Update
 * then grows each flagged overlay's Image fill by the frame time divided by its duration, and when
 * the fill reaches 1 it clears the flag and resets the fill to 0. The overlays are found by name
 * in Start and hidden while the pointer is over this element.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public class CooldownFadeScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    #region Variables
    /// These are our images from our character panel. Starting with the overlay color.
    public PlayerController controller;
    public PlayerCombat combatForCooldowns;
    public GameObject cooldownOverlay1;
    public GameObject cooldownOverlay2;
    public GameObject cooldownOverlay3;
    public GameObject cooldownDashOverlay;
    [SerializeField] private PhotonView PV;

    /// These are floats for how long each cooldown is.
    private float abilityCooldown1 = 10; //Basic Attack Cooldown.
    private float abilityCooldown2 = 5;
    private float abilityCooldown3 = 5;
    private float dashCooldown = 2;

    /// These our bools for whether we are on cooldown or not for the indexs we have. As an example, cooldown 1 is our basic attack.
    private bool isCooldown1;
    private bool isCooldown2;
    private bool isCooldown3;
    private bool isDashCooldown;

    /// Ability indexs, these will tell which ability index will be starting its respected cooldowns.
    int abilityIndex1;
    int abilityIndex2;
    int abilityIndex3;

    #endregion Variables
    void Start()
    {
        //Find our cooldown overlays for the 3 active abilities and our dash ability.
        cooldownOverlay1 = GameObject.Find("Cooldown Overlay 1");
        // Each overlay must exist under its exact name, or GetComponent on the null result throws
        // here. Setting the fill to 0 means nothing shows at first.
        cooldownOverlay1.GetComponent<Image>().fillAmount = 0;

        cooldownOverlay2 = GameObject.Find("Cooldown Overlay 2");
        cooldownOverlay2.GetComponent<Image>().fillAmount = 0;

        cooldownOverlay3 = GameObject.Find("Cooldown Overlay 3");
        cooldownOverlay3.GetComponent<Image>().fillAmount = 0;

        cooldownDashOverlay = GameObject.Find("Cooldown Overlay (Dash)");
        cooldownDashOverlay.GetComponent<Image>().fillAmount = 0;


        //Make sure they don't start out in cooldown.
        isCooldown1 = false;
        isCooldown2 = false;
        isCooldown3 = false;
        isDashCooldown = false;
    }

    /// <summary>
    /// Hiding the overlays does not stop the timers, because Update on this component keeps
    /// changing the Image fill of the inactive objects.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        //Disable our overlays when the mouse enter our box collider.
        cooldownOverlay1.SetActive(false);
        cooldownOverlay2.SetActive(false);
        cooldownOverlay3.SetActive(false);
        cooldownDashOverlay.SetActive(false);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        //Enable our overlays when the mouse leaves our box collider.
        cooldownOverlay1.SetActive(true);
        cooldownOverlay2.SetActive(true);
        cooldownOverlay3.SetActive(true);
        cooldownDashOverlay.SetActive(true);
    }

    /// <summary>
    /// With a 5-second cooldown at 60 fps, each frame adds 1/5 × 1/60 ≈ 0.0033, so the fill reaches
    /// 1 after about 300 frames, or 5 seconds.
    /// </summary>
    void Update()
    {
        ///If our cooldown is active, start up our cooldown overlays depending on our cooldown timer for each one.
        if (isCooldown1 == true)
        {
            //Basic Attack Cooldown.
            cooldownOverlay1.GetComponent<Image>().fillAmount += 1.0f / abilityCooldown1 * Time.deltaTime;
        }

        if (isCooldown2 == true)
        {
            cooldownOverlay2.GetComponent<Image>().fillAmount += 1.0f / abilityCooldown2 * Time.deltaTime;
        }

        if (isCooldown3 == true)
        {
            cooldownOverlay3.GetComponent<Image>().fillAmount += 1.0f / abilityCooldown3 * Time.deltaTime;
        }

        if (isDashCooldown == true)
        {
            cooldownDashOverlay.GetComponent<Image>().fillAmount += 1.0f / dashCooldown * Time.deltaTime;
        }

        ///Check to see if our overlays are max filled, if they are, set the cooldown bools to false and our overlays to 0 so they can be used again.
        if (cooldownOverlay1 != null)
        {
            // This check runs after the increment in the same frame, so a full overlay is reset to
            // 0 before it is drawn, and the ability shows as ready again.
            if (cooldownOverlay1.GetComponent<Image>().fillAmount >= 1)
            {
                isCooldown1 = false;
                cooldownOverlay1.GetComponent<Image>().fillAmount = 0;
            }
        }

        if (cooldownOverlay2 != null)
        {
            if (cooldownOverlay2.GetComponent<Image>().fillAmount >= 1)
            {
                isCooldown2 = false;
                cooldownOverlay2.GetComponent<Image>().fillAmount = 0;
            }
        }

        if (cooldownOverlay3 != null)
        {
            if (cooldownOverlay3.GetComponent<Image>().fillAmount >= 1)
            {
                isCooldown3 = false;
                cooldownOverlay3.GetComponent<Image>().fillAmount = 0;
            }
        }

        if (cooldownDashOverlay != null)
        {
            if (cooldownDashOverlay.GetComponent<Image>().fillAmount >= 1)
            {
                isDashCooldown = false;
                cooldownDashOverlay.GetComponent<Image>().fillAmount = 0;
            }
        }

    }

    /// <summary>
    /// Indices other than 0, 1 and 2 are ignored. Calling again while a cooldown runs changes only
    /// its duration, not its current fill: at fill 0.5 with a new cooldown of 10, about 5 seconds
    /// remain.
    /// </summary>
    public void StartCooldown(int index, float cooldown)
    {
        //This checks which ability index is being called, and activates the cooldown for that index and sets the amount of the cooldown.
        if (index == 0)
        {
            abilityIndex1 = index;
            abilityCooldown1 = cooldown;
            isCooldown1 = true;

        }

        if (index == 1)
        {
            abilityIndex2 = index;
            abilityCooldown2 = cooldown;
            isCooldown2 = true;

        }

        if (index == 2)
        {
            abilityIndex3 = index;
            abilityCooldown3 = cooldown;
            isCooldown3 = true;

        }
    }

    /// <summary>
    /// Works like StartCooldown but for the dash overlay; a repeat call rescales the time remaining
    /// in the same way.
    /// </summary>
    public void DashCooldown(float cooldown)
    {
        //The dash's cooldown script, just makes the code cleaner than calling it from the combat script.
        dashCooldown = cooldown;
        isDashCooldown = true;
    }

}
