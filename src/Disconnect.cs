/*
 * Leaves the room and returns to the menu. It destroys the UIManager and QuestManager objects and
 * the objects behind RoomController.room and PlayerNetManager.PNM. A coroutine then leaves the
 * room, waits until it is out of it and loads the menu scene.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Disconnect : MonoBehaviour
{


    public void DisconnectPlayer(){


        
        Destroy (GameObject.Find("UIManager"));
        Destroy(GameObject.Find ("QuestManager") );
        
        
        Destroy(RoomController.room.gameObject);

        Destroy(PlayerNetManager.PNM.gameObject);

        StartCoroutine(DisconnectAndLoad());


    }


    //Doing a IEnumerator, after we are done, positive on that we have logged of the the 

    //Wait for the application to get to the correct load level and waits until we disconnect from 

    IEnumerator DisconnectAndLoad(){

        

        // Passing true leaves as an inactive player, which permits a rejoin when the room keeps
        // inactive players.
        PhotonNetwork.LeaveRoom(true);

        // Leaving keeps the client connected, so it waits frame by frame until it is out of the
        // room, then loads the menu scene index from MultiplayerSetting.
        while (PhotonNetwork.InRoom){

            yield return null;
        }

        SceneManager.LoadScene(MultiplayerSetting.multiplayerSettings.menuScene);

       

    }


}
