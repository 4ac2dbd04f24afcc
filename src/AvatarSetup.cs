/*
 * Sets up an avatar's party display and stats. Each avatar gets a random nickname from its owner,
 * which a buffered RPC carries to every client. Its portrait moves down 150 UI units per actor
 * number after the first, so up to four party members stack vertically. AvatarCombat reads
 * playerDamage and lowers playerHealth.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;

public class AvatarSetup : MonoBehaviourPunCallbacks, IInRoomCallbacks
{

    PhotonView PV;

    public Text NickNameHolderTag;
    public Text NickNameTag;
    public Image Portrait;

    public int characterValue;

    public int playerHealth;
    public int playerDamage;


    public string PlayerNickname;

    Vector3 OriginalPos;




 
    // Start is called before the first frame update
    void Start()
    {
        
        PV = GetComponent<PhotonView>();
        // The integer range gives 0 to 99, so names run from Player0 to Player99 and can repeat.
        PlayerNickname = "Player" + Random.Range(0,100).ToString();

        if (PV.IsMine){
            // AllBuffered also runs the RPC for later joiners. It carries the owner's
            // PlayerNickname, so every client shows the same name.
            PV.RPC("RPC_UpdateNickname", RpcTarget.AllBuffered, PlayerNickname);
        }

        // Starting world position of the portrait, saved before PartySystem moves it.
        OriginalPos.x = Portrait.rectTransform.position.x;
        OriginalPos.y = Portrait.rectTransform.position.y;
        OriginalPos.z = Portrait.rectTransform.position.z;

        PartySystem();
      

              
    }

    /// <summary>
    /// Orders every one party on where they need to locate themselves as parties.
    /// </summary>
    void PartySystem(){

        // Actor 1 keeps its place, actors 2 to 4 drop 150, 300 or 450, and any other number stays
        // put and is only logged.
        if (PV.OwnerActorNr == 1){
            

        }

        else if (PV.OwnerActorNr == 2){

            Portrait.rectTransform.position = new Vector3(Portrait.rectTransform.position.x, Portrait.rectTransform.position.y - 150, Portrait.rectTransform.position.z);

            Debug.Log(PV.OwnerActorNr);

        }

        else if (PV.OwnerActorNr == 3){

            Portrait.rectTransform.position = new Vector3(Portrait.rectTransform.position.x, Portrait.rectTransform.position.y - 300, Portrait.rectTransform.position.z);

            Debug.Log(PV.OwnerActorNr);

        }

        else if (PV.OwnerActorNr == 4){

            Portrait.rectTransform.position = new Vector3(Portrait.rectTransform.position.x, Portrait.rectTransform.position.y - 450, Portrait.rectTransform.position.z);

            Debug.Log(PV.OwnerActorNr);

        }

        else {

            Debug.Log(PV.OwnerActorNr);

        }




    }

    // Update is called once per frame
    void Update()
    {
        
    }

     [PunRPC]
    void RPC_UpdateNickname(string nickname){

        PlayerNickname = nickname;

        // PhotonNetwork.NickName is the local player's name, so only the owner's client takes
        // its avatar's name.
        bool mine = GetComponent<PhotonView>().IsMine;
        if (mine){
            PhotonNetwork.NickName = PlayerNickname;
        }

        NickNameHolderTag.text = PlayerNickname;

        // Non-empty NickNameTag text replaces the random name.
        if (NickNameTag.text != "" && mine){

            PhotonNetwork.NickName = NickNameTag.text;

            NickNameTag.text = PhotonNetwork.NickName;
        }

    }

}
