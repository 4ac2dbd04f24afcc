/*
 * Runs menu transitions by setting Animator bool parameters and passes network steps to
 * NetworkManagerP. In scenes with build index 0 or 1, Update counts fadeTimer down from 3 seconds
 * and then loads levelToLoad by name. The public methods are meant as button handlers. ChangeScene
 * and OpenLobbyMenu first call CheckingNullScript and then read nameisNull. Depending on the
 * result, they either play FadeIn or join a random room, or they open the lobby menu and join the
 * Photon lobby.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;

/*
 * This script controls the fade screen transition between our different UI menus. 
 * We are using builds 0 and 1 for waiting for the scene to load automatically and 
 * every other build we are waiting for the input from the player to our animation states.
 * 
 * Since our built in unity transform does not work properly with fading at this time,
 * the animation overall has not been changed.
 */
public class FadeScript : MonoBehaviour
{
    /// This the enum for the animator. We only need death state for the fading as we do not fade into our first scene.
    /// To edit our fading effect, we must go into the Animation Folder > Fading Folder > Please open the animation "Fading to Black"
    /// and target the old fading in frames and change the alpha of the black to 0 and the text's alpha to 0 instead of 255.
    private enum AnimationStates
    {
        FadingOut
    }

    public Animator animator;
    private float fadeTimer = 3.0f;
    public Button enterGameButton;

    public GameObject networkManager;

    public static FadeScript Function;

    ///Enter scene name into this to make sure its going to the proper place.
    public string levelToLoad;

    public GameObject LobbyMenu;

    private void Start()
    {
        /// Starting out, have our FadeIn boolean be false as we don't want to fade into our first scene.
        animator.SetBool("FadeIn", false);
    }

    void Update()
    {
        /// Here is our active scene checker. It only targets our first 2 scenes. 
        /// As some of this has stuff the player does not need to do, it automatically takes the to the map after a few seconds.
        /// Please feel free to edit the level to load. Enter the file scene into the code so it can proceed. 
        if (SceneManager.GetActiveScene().buildIndex <= 1)
        {
            // At 60 fps the timer drops by about 0.0167 per frame, so the scene loads after about
            // 180 frames.
            fadeTimer -= Time.deltaTime;
            if (fadeTimer <= 0)
            {
                SceneManager.LoadScene(levelToLoad);
            }
        }

    }

    /// <summary>
    /// This is our fading script for our quit and help menu.
    /// As this targets build indexs of 3 and 4 we need to wait for the player to press the buttons designated.
    /// It just fades with no new map.
    /// </summary>
    public void FadeToScene()
    {
        Debug.Log("Fading to scene");
        // The Animator controller must define a bool parameter with exactly this name; this method
        // only sets it and never clears it.
        animator.SetBool("FadeOut", true);

    }

    /// <summary>
    /// This is our fading script for our quit and help menu.
    /// As this targets build indexs of 3 and 4 we need to wait for the player to press the buttons designated.
    /// It just fades with no new map.
    /// </summary>
    public void FadeToSceneCreateRoom()
    {
        Debug.Log("Fading to scene");
        // Sets the CreateRoom bool, which must exist in the Animator controller; it is not cleared
        // here.
        animator.SetBool("CreateRoom", true);


    }

    /// <summary>
    /// This is our Player Options Menu. Which we later placed the player connection to network 
    /// and nickname menu inside of here. As we do not create a new map when moving onto this menu,
    /// we also can go back into a previous map for adjusting connections and nicknames. This one 
    /// has the options for the play, created for controlling the button options.
    /// </summary>
    public void ChangeScene()
    {
        //Our animator Fade in for our scene changing is FadeIn.
        networkManager.GetComponent<NetworkManagerP>().CheckingNullScript();

        // CheckingNullScript must run first so that nameisNull matches the current name. If the
        // name is null, the fade plays; otherwise the player joins a random room, which needs an
        // existing Photon connection and reports failure through Photon callbacks.
        if (networkManager.GetComponent<NetworkManagerP>().nameisNull == true)
        {
            animator.SetBool("FadeIn", true);
            animator.SetBool("FadeOut", false);
        }
        else
        {
            animator.SetBool("FadeIn", false);
            PhotonNetwork.JoinRandomRoom();
        }
    }

    public void PortalFadeTransition()
    {
        // Sets the PortalFade bool, which must exist in the Animator controller; it is not cleared
        // here.
        animator.SetBool("PortalFade", true);
    }

    public void OpenLobbyMenu()
    {

        networkManager.GetComponent<NetworkManagerP>().CheckingNullScript();

        // Nothing happens when the name is null.
        if (networkManager.GetComponent<NetworkManagerP>().nameisNull == true)
        {

        }
        else
        {
            // Asks NetworkManagerP to connect, shows the lobby panel, and then asks Photon to join
            // the lobby.
            networkManager.GetComponent<NetworkManagerP>().OnconnectToLobbyClicked();
            LobbyMenu.SetActive(true);
            PhotonNetwork.JoinLobby();
        }



    }

    public void CloseLobbyMenu()
    {
        // Only hides the panel; the Photon lobby joined in OpenLobbyMenu stays as it is.
        LobbyMenu.SetActive(false);
    }

}
