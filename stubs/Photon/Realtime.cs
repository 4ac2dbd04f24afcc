// Stand-in for the Photon Realtime types (players, rooms, options, callback interfaces) and the
// ExitGames event types: a small in-process substitute, not the real Photon library.
using System.Collections.Generic;
using Photon.Pun;

namespace Photon.Realtime
{
    public class Player
    {
        internal Room room;
        /// <summary>For another client: the last stream it received for each view.</summary>
        internal readonly Dictionary<PhotonView, object[]> streams = new Dictionary<PhotonView, object[]>();

        internal Player(string nickName)
        {
            NickName = nickName;
        }

        public string NickName { get; set; }
        public int ActorNumber { get; internal set; } = -1;
        public bool IsLocal => this == PhotonNetwork.LocalPlayer;
        public bool IsMasterClient => room != null && room.MasterClientId == ActorNumber;
    }

    /// <summary>What the lobby's room list tells about one room at the time of the update.</summary>
    public class RoomInfo
    {
        internal RoomInfo(Room room, bool removed)
        {
            Name = room.Name;
            // The lobby lists only rooms that can be joined.
            RemovedFromList = removed || !room.IsOpen || !room.IsVisible || room.IsFull;
        }

        public string Name { get; }
        public bool RemovedFromList { get; }
    }

    /// <summary>A room on the stand-in server; the local client's CurrentRoom is the same object.</summary>
    public class Room
    {
        internal int nextActorNumber = 1;
        internal readonly List<ExitGames.Client.Photon.EventData> cachedEvents = new List<ExitGames.Client.Photon.EventData>();
        internal readonly List<NetworkedObject> objects = new List<NetworkedObject>();
        /// <summary>Streams other clients sent for their views, read by the local copies on the next send tick.</summary>
        internal readonly List<(PhotonView view, object[] data)> sentStreams = new List<(PhotonView, object[])>();
        /// <summary>The level the master client loaded with AutomaticallySyncScene on.</summary>
        internal string level;
        private bool isOpen;

        internal Room(string name, RoomOptions options)
        {
            Name = name;
            MaxPlayers = options.MaxPlayers;
            isOpen = options.IsOpen;
            IsVisible = options.IsVisible;
        }

        public string Name { get; }
        public byte MaxPlayers { get; }

        public bool IsOpen
        {
            get => isOpen;
            set
            {
                isOpen = value;
                PhotonServer.RoomListChanged(this, false);
            }
        }

        public bool IsVisible { get; }
        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();
        public int PlayerCount => Players.Count;
        public int MasterClientId { get; internal set; }

        internal bool IsFull => MaxPlayers != 0 && PlayerCount >= MaxPlayers;

        public override string ToString()
        {
            return "Room " + Name + " (" + PlayerCount + "/" + MaxPlayers + " players)";
        }
    }

    /// <summary>An object spawned through the network, and the actor that spawned it (0 for the room).</summary>
    internal class NetworkedObject
    {
        public UnityEngine.GameObject gameObject;
        public int creatorActorNumber;
    }

    public class RoomOptions
    {
        public bool IsVisible { get; set; } = true;
        public bool IsOpen { get; set; } = true;
        public byte MaxPlayers { get; set; }
    }

    public class TypedLobby
    {
    }

    public enum DisconnectCause
    {
        None,
        DisconnectByClientLogic
    }

    public enum ServerConnection
    {
        MasterServer,
        GameServer
    }

    public enum ReceiverGroup
    {
        Others,
        All,
        MasterClient
    }

    public enum EventCaching
    {
        DoNotCache,
        AddToRoomCache
    }

    public class RaiseEventOptions
    {
        public ReceiverGroup Receivers { get; set; }
        public EventCaching CachingOption { get; set; }
    }

    public interface IConnectionCallbacks
    {
        void OnConnectedToMaster();
        void OnDisconnected(DisconnectCause cause);
    }

    public interface ILobbyCallbacks
    {
        void OnJoinedLobby();
        void OnLeftLobby();
        void OnRoomListUpdate(List<RoomInfo> roomList);
    }

    public interface IMatchmakingCallbacks
    {
        void OnCreatedRoom();
        void OnCreateRoomFailed(short returnCode, string message);
        void OnJoinedRoom();
        void OnJoinRoomFailed(short returnCode, string message);
        void OnJoinRandomFailed(short returnCode, string message);
        void OnLeftRoom();
    }

    public interface IInRoomCallbacks
    {
        void OnPlayerEnteredRoom(Player newPlayer);
        void OnPlayerLeftRoom(Player otherPlayer);
        void OnMasterClientSwitched(Player newMasterClient);
    }

    public interface IOnEventCallback
    {
        void OnEvent(ExitGames.Client.Photon.EventData photonEvent);
    }
}

namespace ExitGames.Client.Photon
{
    public class EventData
    {
        public byte Code { get; set; }
        public object CustomData { get; set; }
        public int Sender { get; set; }
    }

    public struct SendOptions
    {
        public bool Reliability { get; set; }
    }
}
