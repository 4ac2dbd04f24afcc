// Stand-in for the Photon cloud server, run in the same process as the client, and for other
// clients connected to it: not the real Photon server or library. Tests and the example use
// PhotonServer.Connect to get a second player that joins, leaves, spawns, raises events, loads
// levels as master and sends its views' streams.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public static class PhotonServer
    {
        internal const short RoomNameTaken = 32766;
        internal const short RoomMissing = 32758;
        internal const short RoomClosed = 32764;
        internal const short RoomFull = 32765;
        internal const short NoRoomFound = 32760;

        internal static readonly List<Room> rooms = new List<Room>();
        internal static readonly Dictionary<int, int> lastViewNumbers = new Dictionary<int, int>();

        /// <summary>Connects another client with this nickname; it is in no room yet.</summary>
        public static RemoteClient Connect(string nickName)
        {
            return new RemoteClient(nickName);
        }

        internal static Room FindRoom(string name)
        {
            return rooms.Find(r => r.Name == name);
        }

        internal static Room OpenRoom(string name, RoomOptions options)
        {
            Room room = new Room(name, options ?? new RoomOptions());
            rooms.Add(room);
            return room;
        }

        internal static short JoinFailure(string name, out string message)
        {
            Room room = FindRoom(name);
            if (room == null)
            {
                message = "No room named " + name + " exists.";
                return RoomMissing;
            }
            if (!room.IsOpen)
            {
                message = "Room " + name + " is closed.";
                return RoomClosed;
            }
            if (room.IsFull)
            {
                message = "Room " + name + " is full.";
                return RoomFull;
            }
            message = null;
            return 0;
        }

        /// <summary>Actor numbers start at 1 in each room; the first player in is the master client.</summary>
        internal static void AddPlayer(Room room, Player player)
        {
            player.ActorNumber = room.nextActorNumber++;
            player.room = room;
            room.Players.Add(player.ActorNumber, player);
            if (room.PlayerCount == 1)
                room.MasterClientId = player.ActorNumber;
            if (!player.IsLocal && PhotonNetwork.CurrentRoom == room)
                PhotonNetwork.Deliver<IInRoomCallbacks>(t => t.OnPlayerEnteredRoom(player));
            RoomListChanged(room, false);
        }

        /// <summary>
        /// An empty room is closed down. Otherwise the player's own objects go with it, and when it
        /// was the master client the player with the lowest actor number takes over.
        /// </summary>
        internal static void RemovePlayer(Player player)
        {
            Room room = player.room;
            int actorNumber = player.ActorNumber;
            room.Players.Remove(actorNumber);
            player.room = null;
            if (player.IsLocal)
                player.ActorNumber = -1;

            if (room.PlayerCount == 0)
            {
                rooms.Remove(room);
                RoomListChanged(room, true);
                return;
            }

            bool masterLeft = room.MasterClientId == actorNumber;
            if (masterLeft)
                room.MasterClientId = room.Players.Keys.Min();

            if (PhotonNetwork.CurrentRoom == room)
            {
                foreach (NetworkedObject networked in room.objects.Where(o => o.creatorActorNumber == actorNumber))
                {
                    if (networked.gameObject != null)
                        UnityEngine.Object.Destroy(networked.gameObject);
                }
                room.objects.RemoveAll(o => o.creatorActorNumber == actorNumber);

                Player newMaster = room.Players[room.MasterClientId];
                PhotonNetwork.Deliver<IInRoomCallbacks>(t => t.OnPlayerLeftRoom(player));
                if (masterLeft)
                    PhotonNetwork.Deliver<IInRoomCallbacks>(t => t.OnMasterClientSwitched(newMaster));
            }
            RoomListChanged(room, false);
        }

        /// <summary>A client in the lobby hears about every change to a visible room.</summary>
        internal static void RoomListChanged(Room room, bool removed)
        {
            if (!PhotonNetwork.InLobby || !room.IsVisible)
                return;
            List<RoomInfo> update = new List<RoomInfo> { new RoomInfo(room, removed) };
            PhotonNetwork.Deliver<ILobbyCallbacks>(t => t.OnRoomListUpdate(update));
        }

        /// <summary>View ids are actor * 1000 + a running number; room objects use actor 0.</summary>
        internal static int NextViewId(int actorNumber)
        {
            int actor = Math.Max(actorNumber, 0);
            lastViewNumbers.TryGetValue(actor, out int last);
            lastViewNumbers[actor] = last + 1;
            return actor * 1000 + last + 1;
        }

        /// <summary>Clones the prefab with its views' id, owner (null for a room object) and data set before its Awake.</summary>
        internal static GameObject Spawn(Room room, Player owner, string prefabName, Vector3 position, Quaternion rotation, object[] data)
        {
            GameObject prefab = Resources.Load(prefabName) as GameObject;
            if (prefab == null)
            {
                Debug.LogError("Instantiate failed: no prefab at Resources path " + prefabName + ".");
                return null;
            }
            int actorNumber = owner == null ? 0 : owner.ActorNumber;
            GameObject clone = Host.Instantiate(prefab, position, rotation, copy =>
            {
                foreach (PhotonView view in copy.GetComponentsInChildren<PhotonView>(true))
                {
                    view.ViewID = NextViewId(actorNumber);
                    view.SetOwner(owner);
                    view.InstantiationData = data;
                }
            });
            room.objects.Add(new NetworkedObject { gameObject = clone, creatorActorNumber = actorNumber });
            return clone;
        }

        /// <summary>Keeps the event in the room when asked, and passes it to the local client when it is a receiver.</summary>
        internal static void SendEvent(Player sender, byte eventCode, object eventContent, RaiseEventOptions options)
        {
            options = options ?? new RaiseEventOptions();
            Room room = sender.room;
            EventData photonEvent = new EventData { Code = eventCode, CustomData = eventContent, Sender = sender.ActorNumber };
            if (options.CachingOption == EventCaching.AddToRoomCache)
                room.cachedEvents.Add(photonEvent);

            Player local = PhotonNetwork.LocalPlayer;
            if (local.room != room)
                return;
            bool toLocal = options.Receivers == ReceiverGroup.All
                || (options.Receivers == ReceiverGroup.Others && sender != local)
                || (options.Receivers == ReceiverGroup.MasterClient && local.IsMasterClient);
            if (toLocal)
                PhotonNetwork.DeliverEvent(photonEvent);
        }
    }

    /// <summary>Another client on the stand-in server; what it does takes effect on the server at once.</summary>
    public class RemoteClient
    {
        internal RemoteClient(string nickName)
        {
            Player = new Player(nickName);
        }

        public Player Player { get; }
        public Room CurrentRoom => Player.room;

        /// <summary>False when this client is already in a room or the name is taken.</summary>
        public bool CreateRoom(string roomName, RoomOptions options = null)
        {
            if (Player.room != null || PhotonServer.FindRoom(roomName) != null)
                return false;
            PhotonServer.AddPlayer(PhotonServer.OpenRoom(roomName, options), Player);
            return true;
        }

        /// <summary>False when this client is already in a room, or the room is missing, closed or full.</summary>
        public bool JoinRoom(string roomName)
        {
            if (Player.room != null || PhotonServer.JoinFailure(roomName, out _) != 0)
                return false;
            PhotonServer.AddPlayer(PhotonServer.FindRoom(roomName), Player);
            return true;
        }

        public void LeaveRoom()
        {
            if (Player.room != null)
                PhotonServer.RemovePlayer(Player);
        }

        /// <summary>Spawns an object this client owns; only the local client's current room is in this process.</summary>
        public GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            if (Player.room == null || Player.room != PhotonNetwork.CurrentRoom)
            {
                Debug.LogError("RemoteClient.Instantiate of " + prefabName + " failed: it must be in the local client's room.");
                return null;
            }
            return PhotonServer.Spawn(Player.room, Player, prefabName, position, rotation, data);
        }

        /// <summary>As the room's master client with AutomaticallySyncScene on: the room's other clients load this level.</summary>
        public bool LoadLevel(string levelName)
        {
            if (!Player.IsMasterClient)
                return false;
            Player.room.level = levelName;
            PhotonNetwork.FollowLevel(Player.room);
            return true;
        }

        /// <summary>What this client's copy of a view wrote, sent on the next send tick; for its own views, or room objects as master.</summary>
        public bool SendStream(PhotonView view, params object[] data)
        {
            bool controls = view.Owner == Player || (view.Owner == null && Player.IsMasterClient);
            if (Player.room == null || Player.room != PhotonNetwork.CurrentRoom || !controls)
                return false;
            Player.room.sentStreams.Add((view, data));
            return true;
        }

        /// <summary>The last stream this client received for the view, or null.</summary>
        public object[] ReceivedStream(PhotonView view)
        {
            Player.streams.TryGetValue(view, out object[] data);
            return data;
        }

        public bool RaiseEvent(byte eventCode, object eventContent, RaiseEventOptions raiseEventOptions, SendOptions sendOptions)
        {
            if (Player.room == null)
                return false;
            PhotonServer.SendEvent(Player, eventCode, eventContent, raiseEventOptions);
            return true;
        }
    }
}
