/*
 * Pulses the vignette of this object's post-processing volume between minIntensity and
 * maxIntensity, one eased step per hpEffect call, and fades it toward 0 through ResetHpEffect.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class PostP : MonoBehaviour
{
    public static PostP myPostP;
    public PostProcessVolume myPosVolume;
    public Vignette vignette;
    public float maxIntensity = 1;
    public float minIntensity;
    public float smooot = 1f;
    /// <summary>
    /// True while rising toward maxIntensity, false while falling toward minIntensity.
    /// </summary>
    bool effectOnOff = true;

    // Start is called before the first frame update
    void Start()
    {
        myPosVolume = this.gameObject.GetComponent<PostProcessVolume>();

        if (myPosVolume != null)
        {
            myPosVolume.profile.TryGetSettings(out vignette);

            if (vignette != null)
            {
                vignette.intensity.value = 0;
            }
        }
    }

    public void hpEffect()
    {
        if (effectOnOff == true)
        {
            // Lerp closes a share of Time.deltaTime × smooot of the gap each call, about 3% per
            // frame with smooot 2 at 60 fps; it never lands exactly, hence the 0.01 margin before
            // reversing.
            vignette.intensity.value = Mathf.Lerp(vignette.intensity.value, maxIntensity, Time.deltaTime * smooot);
            if (vignette.intensity.value >= maxIntensity - 0.01f)
            {
                effectOnOff = false;
            }
        }
        else if (effectOnOff == false)
        {
            vignette.intensity.value = Mathf.Lerp(vignette.intensity.value, minIntensity, Time.deltaTime * smooot);
            if (vignette.intensity.value <= minIntensity + 0.01)
            {
                effectOnOff = true;
            }
        }
    }

    public void ResetHpEffect()
    {
        vignette.intensity.value = Mathf.Lerp(vignette.intensity.value, 0, Time.deltaTime * smooot);
    }

}
