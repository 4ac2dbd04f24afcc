/*
 * Holds the scene's spawnPoints behind the static GS, which is set by the first instance enabled.
 * DisconnectPlayer disconnects from Photon, waits frame by frame until IsConnected is false, then
 * loads the menu scene index from MultiplayerSetting.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameSetup : MonoBehaviour
{
    public static GameSetup GS;

    public Transform[] spawnPoints;

    private void OnEnable() {

        if (GS == null){

            GS = this;
        }
        
    }

    public void DisconnectPlayer(){


        StartCoroutine(DisconnectAndLoad());


    }


    //Doing a IEnumerator, after we are done, positive on that we have logged of the the 

    //Wait for the application to get to the correct load level and waits until we disconnect from 

    IEnumerator DisconnectAndLoad(){

        

        PhotonNetwork.Disconnect();

        while (PhotonNetwork.IsConnected){

            yield return null;
        }

        SceneManager.LoadScene(MultiplayerSetting.multiplayerSettings.menuScene);

    }


}
