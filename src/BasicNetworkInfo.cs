/*
 * Shows connection details on this object's Text component. In a room it shows the room, cloud
 * region, server and server address; otherwise it shows a fixed offline message. Start writes it
 * once and Update rewrites it every frame, so joining or leaving a room shows on the next frame.
 */
using UnityEngine;
using Photon.Pun;
using UnityEngine.UI;

public class BasicNetworkInfo : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

        if (PhotonNetwork.InRoom) {
            
            gameObject.GetComponent<Text> ().text = PhotonNetwork.CurrentRoom + " " + PhotonNetwork.CloudRegion + " " + PhotonNetwork.Server + " " + PhotonNetwork.ServerAddress;

        } else {
            
            gameObject.GetComponent<Text> ().text = "Room Number: No Room are you offline? I think You could not Join a room? ";
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        

         if (PhotonNetwork.InRoom) {
            
            gameObject.GetComponent<Text> ().text = PhotonNetwork.CurrentRoom + " " + PhotonNetwork.CloudRegion + " " + PhotonNetwork.Server + " " + PhotonNetwork.ServerAddress;
    
        } else {
            
            gameObject.GetComponent<Text> ().text = "Room Number: No Room are you offline? I think You could not Join a room? ";
        }

        
    }
}
