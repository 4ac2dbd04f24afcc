/*
 * Fills three four-slot arrays from the PartySystem image under the object named Canvas, one slot
 * per child. Each frame it shows a portrait and writes a nickname for every entry in
 * PlayerNetManager.PNM.PlayersConnected. Index i in that list maps to child i of the panel, so the
 * panel's child order decides which portrait shows which player. When a player enters or leaves
 * the room, every portrait is hidden, and the next Update turns back on the ones still matched to
 * a listed player; each Update also hides the slots past the end of the list.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;

public class PartySystem : MonoBehaviourPunCallbacks
{
    public static PartySystem PS;

    public Image PartyUI;
    /// <summary>
    /// All three arrays have four entries, and Start writes one slot per panel child, so the panel
    /// should have at most four children.
    /// </summary>
    public Image[] PlayersPortrait = new Image[4];           //HUD images of player 
    public Image[] PortraitHPBar = new Image[4];         // Player HP bar images
    public Text[] nicknames = new Text[4];               // Player nicknames 

    private void Start()
    {

        // The panel is looked up by name at start, which replaces any value assigned in the
        // inspector.
        if (GameObject.Find("Canvas").GetComponent<Canvas>().transform.Find("PartySystem").GetComponent<Image>() != null)
        {
            PartyUI = GameObject.Find("Canvas").GetComponent<Canvas>().transform.Find("PartySystem").GetComponent<Image>();
        }
        else
        {
            Debug.Log("I could not find Canvas, Party System! I can not filll The Array!");
            return;
        }
        //Fill The Array of All PArty members Images
        for (int i = 0; i < PartyUI.transform.childCount; i++)
        {
            //Getting Image [indexs] From the party canvas
            PlayersPortrait[i] = PartyUI.transform.GetChild(i).GetComponent<Image>();
            // The HP bar image sits at child 3 of the slot, then its first child, then that
            // object's first child, so the slot hierarchy must keep this shape.
            PortraitHPBar[i] = PartyUI.transform.GetChild(i).transform.GetChild(3).transform.GetChild(0).transform.GetChild(0).GetComponent<Image>();

            // Child 1 of each slot holds the nickname Text.
            nicknames[i] = PartyUI.transform.GetChild(i).transform.GetChild(1).GetComponent<Text>();         

        }
    }

    private void Update()
    {
        if (PlayersPortrait != null)
        {
            PartySystemUpdate();
        }
    }

    void PartySystemUpdate()
    {
        if (PlayerNetManager.PNM != null)
        {
            for (int i = 0; i < PlayerNetManager.PNM.PlayersConnected.Count; i++)
            {
                // While disconnected, the loop hides the portraits of listed players instead of
                // filling them.
                if (PhotonNetwork.IsConnected)
                {
                    if (PlayerNetManager.PNM.PlayersConnected[i].gameObject != null && PlayersPortrait[i] != null)
                    {
                        PlayersPortrait[i].gameObject.SetActive(true);
                        // The nickname comes from the owner of the player object's PhotonView.
                        nicknames[i].text = PlayerNetManager.PNM.PlayersConnected[i].gameObject.GetComponent<PhotonView>().Owner.NickName;
                    }
                }
                else
                {
                    if (PlayersPortrait[i] != null)
                    {
                        PlayersPortrait[i].gameObject.SetActive(false);
                    }                    
                }
            }
            // A slot past the end of the list has no player to show.
            for (int i = PlayerNetManager.PNM.PlayersConnected.Count; i < PlayersPortrait.Length; i++)
            {
                if (PlayersPortrait[i] != null)
                {
                    PlayersPortrait[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// This hides all four slots, so it depends on Start having filled every slot.
    /// </summary>
    void CleanPartyList()
    {
        for(int i = 0; i < PlayersPortrait.Length; i++)
        {
            PlayersPortrait[i].gameObject.SetActive(false);
        }
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        base.OnPlayerLeftRoom(otherPlayer);
        // Hiding everything lets the next PartySystemUpdate redraw from the current list. The
        // leaver's avatar may stay listed until it is destroyed at the end of this frame, so its
        // slot goes once the list is shorter, as PartySystemUpdate hides the slots past its end.
        CleanPartyList();
        Debug.Log(otherPlayer.NickName + "has left the gama!!!! ByeBye");
    }

    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        base.OnPlayerEnteredRoom(newPlayer);
        CleanPartyList();
    }
}
