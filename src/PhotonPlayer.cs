/*
 * On start, only the instance whose PhotonView belongs to this client spawns a networked "Player"
 * prefab from Prefabs/Player_Prefab, so each client creates one avatar for itself. When
 * GameSetup.GS exists, the avatar uses the position and rotation of a random spawn point.
 * Otherwise it spawns at the origin.
 */
using Photon.Pun;
using Photon.Realtime;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PhotonPlayer : MonoBehaviourPunCallbacks, IInRoomCallbacks
{
    PhotonView PV;

    public GameObject myAvatar;

    public PhotonView AvatarPV;

    void Start()
    {
        PV = GetComponent<PhotonView>();

        if (PhotonNetwork.IsConnected && PV.IsMine)
        {
            // Integer Random.Range excludes its maximum, so with three spawn points it yields 0, 1
            // or 2.
            if(GameSetup.GS)
            {
                // for a set transform point awakem spawn selection and a location for some type of experience
                int spawn = Random.Range(0, GameSetup.GS.spawnPoints.Length);

                //instantiante the player $$$

                myAvatar = PhotonNetwork.Instantiate(Path.Combine("Prefabs", "Player_Prefab", "Player"),
                   GameSetup.GS.spawnPoints[spawn].position, GameSetup.GS.spawnPoints[spawn].rotation, 0);

            }
            else
            {
                myAvatar = PhotonNetwork.Instantiate(Path.Combine("Prefabs", "Player_Prefab", "Player"),
                  new Vector3(0, 0, 0), Quaternion.identity, 0);

                // AvatarPV is assigned only on this origin path.
                AvatarPV = myAvatar.GetComponent<PhotonView>();
            }
          
        }
    }
}
