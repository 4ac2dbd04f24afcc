/*
 * Drives the single tagged main camera from a player prefab, but only for the instance this client
 * owns, or always when offline. Each late frame it follows the player with SmoothDamp, and snaps
 * instead when the last measured distance exceeds OutofRange. Update refreshes that distance and
 * maps the own player's current HP through Curve into an audio mixer parameter. When enabled,
 * DoPanicEffect picks a vignette tier on the camera's PostP by HP and starts or stops the camera's
 * AudioSource.
 */
using UnityEngine;
using Photon.Pun;
using UnityEngine.Audio;


public class NetworkCameraController : MonoBehaviour
{
    #region

    [Header("Components/References")]
    public PhotonView PV;                           //is the photon view which is attached to the player, so we can check if the player is actually us.

    public PlayerStats playerHP;

    public GameObject mainCamera;                   //the camera which follows this instance.

    [Header("CameraInfo")]

    public Vector3 rotateCamera = Vector3.zero;

    public Vector3 offset;                          //the offset of the camera from the player.

    public Vector3 velocity = Vector3.zero;           //the velocity to smoothdamp the camera to the player.

    /// <summary>
    /// Camera-to-player distance, measured in Awake and refreshed in each Update before LateUpdate
    /// moves the camera, so the follow decision uses the gap before the move.
    /// </summary>
    public float distance;

    /// <summary>
    /// Beyond this distance the camera jumps to the player instead of easing; with OutofRange 20
    /// and a gap of 30 it snaps in one frame.
    /// </summary>
    public float OutofRange;
    public float smoothTime = 0.3f;

    /// <summary>
    /// PanicEffect is an absolute HP threshold; the three ranges below are fractions of maxHP that
    /// choose the tier once HP is at or under it.
    /// </summary>
    [Header("Panic Effect")]

    public float PanicEffect;

    public PostP PosP;

    [Range(0, 1)]
    public float lightPanic;

    [Range(0, 1)]
    public float mediumPanic;

    [Range(0, 1)]
    public float hardcorePanic;

    public bool enablePanicEffect = false;
    public AudioSource AudioSourceCamera;
    [Tooltip("Mixer to set the parameter in.")]
    public AudioMixer Mixer;

    [Tooltip("Name of the parameter to set in the mixer.")]
    public string ParameterName = "";

    /// <summary>
    /// MinPitch_HP_LEVEL stays 0 because nothing here assigns it, so the mapped range always starts
    /// at 0 HP.
    /// </summary>
    [Tooltip("Minimum value of the Variable that is mapped to the curve.")]
    private float MinPitch_HP_LEVEL;

    [Tooltip("Maximum value of the Variable that is mapped to the curve.")]
    private float MaxPitch_HP_LEVEL;

    [Tooltip("Curve to evaluate in order to look up a final value to send as the parameter.\nT=0 is when Variable == Min\nT=1 is when Variable == Max")]
    public AnimationCurve Curve;

    #endregion

    private void Awake()
    {
        //If this scrips is attached to a player
        if (GetComponent<PhotonView>())
        {
            PV = GetComponent<PhotonView>();
        }
        else
        {
            Debug.Log("PV not found?");
        }

        //If we have a MainCamera in the scene then lets get that. 
        if (GameObject.FindGameObjectWithTag("MainCamera"))
        {
            mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
            distance = Vector3.Distance(mainCamera.transform.position, this.gameObject.transform.position);

            if (mainCamera.GetComponent<PostP>() != null)
            {
                PosP = mainCamera.GetComponent<PostP>();
            }
            else
            {
                Debug.Log("Posp missing reference to PostPScript : NetworkCameraScript");
            }

            if (this.gameObject.GetComponent <PlayerStats>())
            {
                playerHP = this.gameObject.GetComponent<PlayerStats>();
            }
            
            offset = new Vector3(0f, 10f, -5f);
            rotateCamera = new Vector3(60f, 0f, 0f);
            mainCamera.transform.eulerAngles = rotateCamera;
            AudioSourceCamera = mainCamera.GetComponent<AudioSource>();
            // Treats lightPanic as a share of 100 HP: lightPanic 0.5 gives 50, so HP 25 maps to
            // 0.5 on Curve and HP 50 or more maps to 1.
            MaxPitch_HP_LEVEL = lightPanic * 100;
        }
        else
        {
            Debug.Log("The Object main camara can not be found");
        }
    }

    private void FollowLocalPlayer() 
    {
        if (distance <= OutofRange)
        {
            mainCamera.transform.position = Vector3.SmoothDamp(mainCamera.transform.position, transform.position + offset, ref velocity, smoothTime);
        }
        else
        {
            mainCamera.transform.position = this.gameObject.transform.position + offset;
        }

    }

    private void LateUpdate()
    {

        //if we are connected to the master server.
        if (PhotonNetwork.IsConnected)
        {
            //if this scriptd is attached to a player which IS us. 
            if (PV.IsMine)
            {
                //if we have found a MAIN CAMERA in the scene
                if (mainCamera != null)
                {
                    //LOCAL PLAYER FOLLOW
                    FollowLocalPlayer();

                    if (enablePanicEffect == true)
                    {
                        //if we can find the script in the camera then lets do the panic effect
                        if (PosP != null)
                        {
                            DoPanicEffect();
                            //else if the camera doesnt have the script attached then we must look for it again.
                        }
                        else if (mainCamera.GetComponent<PostP>() != null)
                        {
                            PosP = mainCamera.GetComponent<PostP>();
                        }
                        else
                        {
                            Debug.Log("Posp missing reference to PostPScript : NetworkCameraScript");
                        }
                    }
                }
                else
                {
                    if (GameObject.FindGameObjectWithTag("MainCamera") != null)
                    {
                        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
                    }
                }
            }
        }
        else if (mainCamera != null)
        {
            FollowLocalPlayer();
            if (enablePanicEffect == true)
            {
                DoPanicEffect();
            }
        }
    }

    private void Update()
    {
        if (GameObject.FindGameObjectWithTag("MainCamera") != null)
        {
            mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
            rotateCamera = new Vector3(60f, 0f, 0f);
            mainCamera.transform.eulerAngles = rotateCamera;
        }

        // Maps HP to 0..1 between the two pitch bounds, then looks that value up on Curve to get
        // the mixer value.
        float Y = Mathf.InverseLerp(MinPitch_HP_LEVEL, MaxPitch_HP_LEVEL, playerHP.currentHP);

        float X = Curve.Evaluate(Mathf.Clamp01(Y));

        // Only this client's own player, or any offline, drives the shared mixer.
        if (!PhotonNetwork.IsConnected || PV.IsMine)
        {
            Mixer.SetFloat(ParameterName, X);
        }

        if (mainCamera != null)
        {
            UpdateDistance();
        }
    }

    private void UpdateDistance()
    {
        distance = Vector3.Distance(mainCamera.transform.position, this.gameObject.transform.position);
    }

    public void DoPanicEffect()
    {
        // Tiers are tested from the lowest HP fraction up, so the first match is the most severe:
        // with maxHP 100, hardcorePanic 0.2 and mediumPanic 0.5, HP 15 gets 0.9/0.6/7 and HP 40
        // gets 0.4/0.3/3.5.
        if (playerHP.currentHP <= PanicEffect)
        {
            if (playerHP.currentHP <= hardcorePanic * playerHP.maxHP)
            {
                PosP.maxIntensity = 0.9f;
                PosP.minIntensity = 0.6f;
                PosP.smooot = 7;
            }
            else if (playerHP.currentHP <= mediumPanic * playerHP.maxHP)
            {
                PosP.maxIntensity = 0.4f;
                PosP.minIntensity = 0.3f;
                PosP.smooot = 3.5f;
            }
            else
            {
                PosP.maxIntensity = 0.3f;
                PosP.minIntensity = 0.1f;
                PosP.smooot = 2f;
            }


            // Called every frame while panicking; each call advances the vignette pulse by one
            // step.
            PosP.hpEffect();

            // Starts the camera's AudioSource only when it is idle, so the per-frame calls don't
            // restart the clip.
            if (mainCamera.GetComponent<AudioSource>().isPlaying == false)
            {
                mainCamera.GetComponent<AudioSource>().Play();
            }
        }
        else
        {
            // Above the threshold the vignette fades toward 0 by one step per frame rather than
            // switching off at once.
            PosP.ResetHpEffect();
            if (mainCamera.GetComponent<AudioSource>().isPlaying == true && (playerHP.currentHP <= 0 || playerHP.currentHP > PanicEffect))
            {
                mainCamera.GetComponent<AudioSource>().Stop();
            }


        }
    }
}
