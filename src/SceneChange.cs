/*
 * Holds the main-menu and pause-menu button handlers: scene loads, quitting, and opening or
 * closing the name, settings, controls, credits and pause panels. Escape only ever closes the
 * settings panel here. Closing the name panel goes through NetworkManagerP, whose null check must
 * run first so that the nameisNull flag is current.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Photon.Pun;

public class SceneChange : MonoBehaviour
{
    public GameObject namePanel, settingsPanel, controlsPanel;
    public InputField nameField;
    public GameObject pausePanel;
    public Text displayName;
    public static SceneChange pausePanelFunction;
    public GameObject networkManager;
    public GameObject creditsPanel;

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (settingsPanel.activeInHierarchy == true)
            {
                settingsPanel.SetActive(false);
            }
        }
    }

    public void PlayGame(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void ExitGame()
    {
        Debug.Log("Game has quit");
        Application.Quit();
    }

    public void OpenLoginMenu()
    {
        namePanel.SetActive(true);
    }

    /// <summary>
    /// If the entered name is flagged as null, the panel stays open, so the player must supply a
    /// name before continuing.
    /// </summary>
    public void CloseLoginMenu()
    {
        networkManager.GetComponent<NetworkManagerP>().CheckingNullScript();

        if(networkManager.GetComponent<NetworkManagerP>().nameisNull == true)
        {
            return;
        }
        namePanel.SetActive(false);
    }

    /// <summary>
    /// Cancels the name prompt and resets the display text to its prompt without validating
    /// anything.
    /// </summary>
    public void CloseNetworkPanel()
    {
        displayName.text = "Enter Your NickName";
        namePanel.SetActive(false);
    }

    public void OpenSettingPanel()
    {
        settingsPanel.SetActive(true);
    }

    public void CloseSettingPanel()
    {
        settingsPanel.SetActive(false);
    }

    public void CloseControls()
    {
        controlsPanel.SetActive(false);
    }
    
    public void OpenCredits()
    {
        creditsPanel.SetActive(true);
    }

    public void CloseCredits()
    {
        creditsPanel.SetActive(false);
    }
    
    /// <summary>
    /// Loads by name, the same as PlayGame; the scene must be listed in the build settings or Unity
    /// reports an error.
    /// </summary>
    public void ExitToMainMenu(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void ClosePauseMenu()
    {
        pausePanel.SetActive(false);
    }
}
