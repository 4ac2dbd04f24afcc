/*
 * Keeps one MultiplayerSetting across scene loads. The first to wake becomes multiplayerSettings,
 * and later duplicates destroy their own GameObject. Disconnect code reads menuScene from it.
 */
using UnityEngine;

public class MultiplayerSetting : MonoBehaviour
{
    public static MultiplayerSetting multiplayerSettings;
    public bool DelayStart ;
    public int maxPlayer;
    public int menuScene;
    public int multiplayerScene;


    private void Awake() {

        if(multiplayerSettings == null){
            multiplayerSettings = this;
        }

        else{

            if (multiplayerSettings != this){


                Destroy(this.gameObject);
                }

        }

        DontDestroyOnLoad(this.gameObject);

        
    }
}
