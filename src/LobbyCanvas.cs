/*
 * Joins the named room on click and does nothing when not connected to Photon. The join runs
 * asynchronously, and its result comes through Photon callbacks.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LobbyCanvas : MonoBehaviour
{
   [SerializeField] private RoomLayaoutGroup _roomLayaoutGroup;

    private RoomLayaoutGroup roomLayaoutGroup{

        get => _roomLayaoutGroup;
    }

   public void OnClickJoinRoom(string roomName){

       if (PhotonNetwork.IsConnected){
           PhotonNetwork.JoinRoom(roomName);
       }
   }
}
