/*
 * Toggles the pause panel with Escape, but an open settings panel takes the press and just closes.
 * One press backs out of settings and the next toggles pause.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    public GameObject pausePanel;
    public bool activePanel, canMove;
    public GameObject settingsPanel;

    // Start is called before the first frame update
    void Start()
    {
        settingsPanel.SetActive(false);
        canMove = false;
        if (pausePanel != null) 
        {
            pausePanel.SetActive(activePanel);
        }
    }

    void Awake()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(settingsPanel.activeInHierarchy == true)
            {
                settingsPanel.SetActive(false);
            }
            else
            {
                // Each toggle, on or off, also hides the quest log and quest panels through the
                // QuestUIManager singleton.
                activePanel = !activePanel;
                if (pausePanel != null)
                {
                    pausePanel.SetActive(activePanel);
                }
                QuestUIManager.uiManager.HideQuestLogPanel();
                QuestUIManager.uiManager.HideQuestPanel();
            }


        }

    }

}
