/*
 * Runs the options menu: it fills a resolution dropdown from Screen.resolutions, sets the music
 * and SFX sliders from a PlayerNetManager object found by name, and applies resolution, volume and
 * fullscreen changes. Resolution choices are written to a SavedSettings component on the "Save
 * Settings" object, and Start reads that back to restore a saved resolution. Awake sets the slider
 * values before Start adds the SFX listener, so that first assignment does not call SetSFXVolume.
 * Every frame, Update refreshes the dropdown caption and copies currentResolutionIndex into
 * saveLastResolutionIndex.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class SettingsScript : MonoBehaviour
{
    //Audio Music Mixers
    public static SettingsScript settingsManager;
    public AudioSource audioSourceMusic;
    public AudioSource audioSourceSFX;
    public AudioMixerGroup mixerGroup;
    public List<string> options = new List<string>();

    //Resolution Dropdown
    public Dropdown resolutionDropdown;

    //Slider option
    public Slider SFXSlider;
    public Slider MusicSlider;

    //Screen Resolutions
    [SerializeField]
    Resolution[] resolutions;
    private int currentResolutionIndex;
    private int saveLastResolutionIndex;

    //Button choice
    public Button applyButton;
    public bool buttonPressed;

    public bool valueChanged;

    public string savedResolution;

    public GameObject PNM;

    private void Awake()
    {


        if(resolutionDropdown != null)
        {
            resolutionDropdown.RefreshShownValue();
        }
        
        if (PNM == null)
        {
            // Used only when the inspector left PNM empty; the lookup needs an object with exactly
            // this name in the scene.
            PNM = GameObject.Find("PlayerNetManager");
        }

        Debug.Log("SETTING AWAKE");

        if (PNM != null)
        {
            if (MusicSlider != null)
            {
                Debug.Log("SETTING SLIDER");
                // The object found must carry a PlayerNetManager, otherwise GetComponent returns
                // null and this line throws.
                MusicSlider.value = PNM.GetComponent<PlayerNetManager>().musicValue;
            }

        }

        if (PNM != null)
        {
            if(SFXSlider != null)
            {
                SFXSlider.value = PNM.GetComponent<PlayerNetManager>().SFXValue;
            }

        }

        }

    void Start()
    {
        if (resolutionDropdown != null)
        {
            resolutionDropdown.RefreshShownValue();
        }      

        saveLastResolutionIndex = currentResolutionIndex;

        if (GameObject.Find("Save Settings") != null)
        {
            // Clears the applied flag each time the menu starts, so any resolution applied later
            // must set it again.
            GameObject.Find("Save Settings").GetComponent<SavedSettings>().resolutionApplied = false;
        }

        resolutions = Screen.resolutions;

        if(resolutionDropdown != null)
        {
            // Clearing first leaves the dropdown with exactly one entry per element of
            // resolutions, so dropdown.value can be used directly as an index into that array.
            resolutionDropdown.ClearOptions();
        }

        foreach (Resolution ress in resolutions)
        {

            if(resolutionDropdown != null)
            {
                resolutionDropdown.options.Add(new Dropdown.OptionData(ress.ToString()));

                // Adds one entry per resolution, so options.Count always equals the number of
                // resolutions; only that count is read later.
                options.Add(resolutionDropdown.options.ToString());

                // Rescans every entry added so far, so the index kept is the last one whose width
                // and height match the screen. For example, with 1920x1080 listed at indices 5 and
                // 6 (two refresh rates), the result is 6.
                for (int i = 0; i < resolutionDropdown.options.Count; i++)
                {

                    if (resolutions[i].width == Screen.currentResolution.width)
                    {
                        if (resolutions[i].height == Screen.currentResolution.height)
                        {
                            currentResolutionIndex = i;

                            saveLastResolutionIndex = currentResolutionIndex;
                        }

                    }
                }
            }

            
        }

        if(resolutionDropdown != null)
        {
            resolutionDropdown.RefreshShownValue();
        }

        
        if(GameObject.Find("Save Settings") != null)
        {
            // A single-space resolutionSaved counts as nothing saved, so the dropdown shows the
            // entry that matches the current screen.
            if (GameObject.Find("Save Settings").GetComponent<SavedSettings>().resolutionSaved == " ")
            {
                if (resolutionDropdown != null)
                {
                    resolutionDropdown.RefreshShownValue();
                    // This works out to saveLastResolutionIndex; for example, 10 - (10 - 6) = 6.
                    resolutionDropdown.value = options.Count - (options.Count - saveLastResolutionIndex);
                }
            }
            else
            {
                if (resolutionDropdown != null)
                {                    
                    for (int i = 0; i < options.Count; i++)
                    {
                        // Compares against the Resolution.ToString text that ChangeResolution
                        // stores. On a match it applies that width and height, keeps the current
                        // fullscreen mode and shows that entry.
                        if (resolutions[i].ToString() == GameObject.Find("Save Settings").GetComponent<SavedSettings>().resolutionSaved)
                        {
                            Debug.Log("YO BITCH");
                            
                            Screen.SetResolution(resolutions[i].width, resolutions[i].height, Screen.fullScreen);
                            resolutionDropdown.value = i;
                        }
                    }

                    Debug.Log(Screen.currentResolution);
                }

            }
        }

     
        if(SFXSlider != null)
        {
            // The listener is added here, after Awake has already set the slider value.
            SFXSlider.onValueChanged.AddListener(SetSFXVolume);

        }
    }

    void Update()
    {
        if(resolutionDropdown != null)
        {
            resolutionDropdown.RefreshShownValue();
        }        

        saveLastResolutionIndex = currentResolutionIndex;
    }

    private void SetResolutionText(Resolution resolution)
    {

    }

    /// <summary>
    /// Steps forward with wrap-around, so from the last resolution it moves to index 0.
    /// </summary>
    private void SetNextResolution()
    {
        currentResolutionIndex = GetNextWrappedIndex(resolutions, currentResolutionIndex);
        SetResolutionText(resolutions[currentResolutionIndex]);
    }
    public void ChangeResolution()
    {

        
        {
            if (resolutionDropdown != null)
            {
                // Acts only when the selected width or height differs from the current screen. It
                // then stores the selected resolution's string, width and height on SavedSettings
                // (the screen changes only at the end of the frame) and clears resolutionApplied.
                if (resolutions[resolutionDropdown.value].width != Screen.currentResolution.width || resolutions[resolutionDropdown.value].height != Screen.currentResolution.height)
                {
                    Screen.SetResolution(resolutions[resolutionDropdown.value].width, resolutions[resolutionDropdown.value].height, Screen.fullScreen);
                    resolutionDropdown.RefreshShownValue();

                    savedResolution = resolutions[resolutionDropdown.value].ToString();

                    GameObject.Find("Save Settings").GetComponent<SavedSettings>().resolutionApplied = false;
                    GameObject.Find("Save Settings").GetComponent<SavedSettings>().resolutionSaved = savedResolution;

                    GameObject.Find("Save Settings").GetComponent<SavedSettings>().height = resolutions[resolutionDropdown.value].height;
                    GameObject.Find("Save Settings").GetComponent<SavedSettings>().width = resolutions[resolutionDropdown.value].width;
                }
            }
        }

    }

    public void ChangeMusicVolume(float volume)
    {
        // Maps a slider value from -80 to 0 onto a volume from 0 to 1; for example, -40 gives 0.5.
        audioSourceMusic.volume = ((volume / 80) + 1);
    }

    public void SetSFXVolume (float volume)
    {
        if(audioSourceSFX != null)
        {
            // Uses the same -80 to 0 mapping as the music volume, but skips it when the assigned
            // mixer group is named "Music". mixerGroup must be set whenever audioSourceSFX is.
            if (mixerGroup.name != "Music")
            {
                audioSourceSFX.volume = ((volume / 80) + 1);
            }
        }
        
    }

    public void ChangeFullscreen (bool isFullscreen)
    {
        Screen.fullScreen = isFullscreen;
    }

    public void SaveSettings()
    {
    }

    /// <summary>
    /// An empty collection returns 0; otherwise the index wraps, so with 4 items index 3 becomes 0.
    /// </summary>
    private int GetNextWrappedIndex<T>(IList<T> collection, int currentIndex)
    {
        if (collection.Count < 1)
        {
            return 0;
        }
        return (currentIndex + 1) % collection.Count;
    }

    /// <summary>
    /// An empty collection returns 0, and index 0 wraps to the last item, so with 4 items index 0
    /// becomes 3.
    /// </summary>
    private int GetPreviousWrappedIndex<T>(IList<T> collection, int currentIndex)
    {
        if (collection.Count < 1)
        {
            return 0;
        }
        var previousIndex = currentIndex - 1;
        if (previousIndex < 0)
        {
            return collection.Count - 1;
        }
        return previousIndex % collection.Count;
    }
}
