/*
 * Lists the lobby's rooms as buttons under this object, one RoomListingScript per room. Each room
 * list update adds a button for a new listed room, renames the ones it names and marks them
 * Updated; a room removed from the list is not, and every button not Updated is dropped. Joining
 * the lobby brings the whole list, so every button waits for it to name its room again.
 */
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

public class RoomLayaoutGroup : MonoBehaviourPunCallbacks
{
    [SerializeField] private GameObject _roomListingPrefab;
    private List<RoomListingScript> _roomListingButtons = new List<RoomListingScript>();

    public override void OnJoinedLobby()
    {
        foreach (RoomListingScript listing in _roomListingButtons)
        {
            listing.Updated = false;
        }
    }

    public override void OnRoomListUpdate(List<RoomInfo> roomList)
    {
        foreach (RoomInfo room in roomList)
        {
            RoomReceived(room);
        }
        RemoveOldRooms();
    }

    private void RoomReceived(RoomInfo room)
    {
        int index = _roomListingButtons.FindIndex(x => x.RoomName == room.Name);
        if (room.RemovedFromList)
        {
            if (index != -1)
            {
                _roomListingButtons[index].Updated = false;
            }
            return;
        }
        if (index == -1)
        {
            GameObject listing = Instantiate(_roomListingPrefab, transform);
            _roomListingButtons.Add(listing.GetComponent<RoomListingScript>());
            index = _roomListingButtons.Count - 1;
        }
        _roomListingButtons[index].setRoomName(room.Name);
        _roomListingButtons[index].Updated = true;
    }

    private void RemoveOldRooms()
    {
        foreach (RoomListingScript listing in _roomListingButtons.FindAll(x => !x.Updated))
        {
            _roomListingButtons.Remove(listing);
            Destroy(listing.gameObject);
        }
    }
}
