/*
 * Holds the chosen character index, saved in PlayerPrefs under "MyCharacter". On enable, the
 * newest instance becomes PI and destroys the previous one's GameObject. On start, the saved index
 * is loaded, or 0 is written as the default if none is stored.
 */
using Photon.Pun;


using UnityEngine;

public class PlayerInfo : MonoBehaviour
{

    public static PlayerInfo PI;

    public int mySelectedCharacter;

    public GameObject[] allCharacters;

    private void OnEnable()
    {
        if(PI == null)
        {
            PI = this;
        }
        else
        {
            if(PI != this)
            {
                // The older object is removed, so the copy that enabled last replaces any earlier
                // one.
                Destroy(PI.gameObject);
                PI = this;
            }         
        }        
    }

    void Start()
    {
        if (PlayerPrefs.HasKey("MyCharacter"))
        {
            mySelectedCharacter = PlayerPrefs.GetInt("MyCharacter");
        }
        else
        {
            mySelectedCharacter = 0;
            PlayerPrefs.SetInt("MyCharacter", mySelectedCharacter);
        }
    }
    
}
