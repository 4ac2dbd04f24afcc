/*
 * Shows either a controls help panel or a small sidebar, never both at once; both are found by
 * name in Awake. Pressing F1 swaps which one is visible.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ControlsPanel : MonoBehaviour
{
    /// This is our controls UI panel.
    public GameObject controlsPanel;

    public GameObject controlsSidebar;
    public bool activePanel;

    private bool canMove;

    private void Awake()
    {
        //Find our controls panel and sidebar and set their starting state.
        canMove = true;
        controlsPanel = GameObject.Find("Controls");

        if (controlsPanel != null)
        {
            // The panel and the sidebar are always set to opposite states, and the starting value
            // of activePanel decides which one shows first.
            controlsPanel.SetActive(activePanel);
        }

        controlsSidebar = GameObject.Find("F1 Sidebar");

        if (controlsSidebar != null)
        {
            controlsSidebar.SetActive(!activePanel);
        }
        

        
    }

    private void Update()
    {
        // GetKeyDown is true only on the frame the key goes down, so holding F1 toggles once.
        if(Input.GetKeyDown(KeyCode.F1))
        {
            PanelToggle();
        }
    }

    /// Toggle the controls panel and show the sidebar when the panel is hidden.
    public void PanelToggle()
    {
        canMove = !canMove;
        activePanel = !activePanel;

        if(controlsPanel != null)
        {
            controlsPanel.SetActive(activePanel);
        }

        if(controlsSidebar != null)
        {
            controlsSidebar.SetActive(!activePanel);
        }
    }
}
