/*
 * Hitscan shooting for a networked avatar. The owning client sends RPC_shooting to all clients
 * every frame with whether its left mouse button was just clicked. On a click, each client
 * running it raycasts up to 1000 units forward from rayOrigin. If the hit object is tagged Avatar,
 * this avatar's playerDamage is subtracted from that object's AvatarSetup.playerHealth.
 */
using Photon.Pun;
using UnityEngine;

public class AvatarCombat : MonoBehaviour
{
    PhotonView PV;

    AvatarSetup avatarSetup;


    public Transform rayOrigin;

    // Start is called before the first frame update
    void Start()
    {

        
        PV = GetComponent<PhotonView>();
        avatarSetup = GetComponent<AvatarSetup>();
    }

    // Update is called once per frame
    void Update()
    {
        // Only the owner's instance sends the RPC; remote copies of this avatar skip it.
        if (!PV.IsMine){
            
            return;
        }

        PV.RPC("RPC_shooting", RpcTarget.All, Input.GetMouseButtonDown(0));




        }

        [PunRPC]
        void RPC_shooting(bool clicked){


        if (clicked){
            RaycastHit hit;

            if(Physics.Raycast(rayOrigin.position, rayOrigin.TransformDirection(Vector3.forward), out hit, 1000f)){
                Debug.DrawRay(rayOrigin.position, rayOrigin.TransformDirection(Vector3.forward)* hit.distance, Color.green);
                Debug.Log ("Did Hit");

                // Health is changed on whichever client runs this RPC, as a plain field change.
                if (hit.transform.tag == "Avatar"){

                    
                    

                    hit.transform.gameObject.GetComponent<AvatarSetup>().playerHealth -= avatarSetup.playerDamage;
                    
                    


                }


            }
            else {
                Debug.DrawRay(rayOrigin.position, rayOrigin.TransformDirection (Vector3.forward)*hit.distance, Color.red);
                Debug.Log("Didnt Hit");


            }





        }

        }


}
