/*
 * Drives one entry button in the room list. setRoomName stores the room name and shows it on the
 * label. On start, a click listener is added that asks the lobby canvas to join the room named on
 * the label, and OnDestroy removes every listener on the button.
 */
using UnityEngine;
using Photon.Realtime;
using Photon.Pun;
using UnityEngine.UI;

public class RoomListingScript : MonoBehaviour
{

    [SerializeField]
    private Text _roomNameText;
    /// <summary>
    /// This read-only accessor wraps the serialized label field.
    /// </summary>
    private Text RoomNameText { get { return _roomNameText; } }            //holds the room name and text placeholder

    public string RoomName { get; private set; }
    public bool Updated { get; set; }

    private void Start()
    {
        // The canvas is found through CanvasLobbyManager.Instance; the early return leaves the
        // button with no click action.
        GameObject lobbyCanvasObject = CanvasLobbyManager.Instance.lobbyCanvas.gameObject; //get the lobby canvas for the cluster!
        if (lobbyCanvasObject == null)
            return;
        LobbyCanvas lobbyCanvas = lobbyCanvasObject.GetComponent<LobbyCanvas>();

        // The lambda reads the label text at click time, so a later setRoomName changes which room
        // a click joins.
        GetComponent<Button>().onClick.AddListener(() => { lobbyCanvas.OnClickJoinRoom(RoomNameText.text); });        //if we will join the room by button add the item to the canvas lobby as an event
    }

    private void OnDestroy() //always clear the listeners from memory
    {
        GetComponent<Button>().onClick.RemoveAllListeners();            //clear all the room index at click sometimes will bug the networking from a second join and element is not properly deleted, this ensures that won't happen
    }

    public void setRoomName(string text)                              //sets the name on the button prefab
    {
            // RoomName and the label are set together, so the two always match.
            RoomName = text;
            RoomNameText.text = RoomName;
    }
}
