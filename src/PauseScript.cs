/*
 * Freezes and resumes game time with Escape by flipping Time.timeScale between 0 and 1, and tracks
 * the state in a static flag that other scripts can read. The panel is shown or hidden every frame
 * from that flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseScript : MonoBehaviour
{
    public static bool isPaused;
    public GameObject pausePanel;

    // Start is called before the first frame update
    void Start()
    {
        pausePanel.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isPaused == false)
            {
                Time.timeScale = 0;
                isPaused = true;             
            }
            else
            {
                Time.timeScale = 1;
                isPaused = false;              
            }
        }

        if (isPaused == true)
        {
            pausePanel.SetActive(true);
        }
        else
        {
            pausePanel.SetActive(false);
        }
    }

    /// <summary>
    /// Flips the same state as Escape, so calling it while unpaused pauses the game.
    /// </summary>
    public void ResumeGame()
    {
        if (isPaused == false)
        {
            Time.timeScale = 0;
            isPaused = true;          
        }
        else
        {
            Time.timeScale = 1;
            isPaused = false;           
        }
    }
}
