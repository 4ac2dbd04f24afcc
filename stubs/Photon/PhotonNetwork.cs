// Stand-in for Photon PUN's PhotonNetwork client API: a small in-process substitute, not the real
// Photon library. It talks to the stand-in server in Server.cs; operations take effect at the start of
// the next frame and their callbacks are delivered then, as the real client dispatches them.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        private static readonly List<object> targets = new List<object>();
        private static readonly Queue<Action> operations = new Queue<Action>();
        private static readonly Queue<Action> callbacks = new Queue<Action>();
        private static bool connected;
        private static int roomCountSeen;
        private static float nextSend;

        internal static bool InLobby { get; private set; }

        static PhotonNetwork()
        {
            Host.FrameStarted += RunFrame;
            Host.Reset += ResetAll;
        }

        public static Player LocalPlayer { get; private set; } = new Player("");

        public static string NickName
        {
            get => LocalPlayer.NickName;
            set => LocalPlayer.NickName = value;
        }

        public static bool AutomaticallySyncScene { get; set; }
        public static int SerializationRate { get; set; } = 10;
        public static bool IsConnected => connected;
        public static Room CurrentRoom => LocalPlayer.room;
        public static bool InRoom => CurrentRoom != null;
        public static bool IsMasterClient => LocalPlayer.IsMasterClient;

        /// <summary>The count comes from the master server; inside a room the client keeps the last one it read.</summary>
        public static int CountOfRooms
        {
            get
            {
                if (!connected)
                    return 0;
                if (!InRoom)
                    roomCountSeen = PhotonServer.rooms.Count;
                return roomCountSeen;
            }
        }

        /// <summary>
        /// While connected, this stub always reports the fixed "local" region and "localhost:5055"
        /// address, unlike Photon, which reports the region and server address actually in use.
        /// </summary>
        public static string CloudRegion => connected ? "local" : null;
        public static ServerConnection Server => InRoom ? ServerConnection.GameServer : ServerConnection.MasterServer;
        public static string ServerAddress => connected ? "localhost:5055" : null;

        public static void AddCallbackTarget(object target)
        {
            if (!targets.Contains(target))
                targets.Add(target);
        }

        public static void RemoveCallbackTarget(object target)
        {
            targets.Remove(target);
        }

        public static bool ConnectUsingSettings()
        {
            if (connected)
            {
                Debug.LogError("ConnectUsingSettings: this client is already connected.");
                return false;
            }
            operations.Enqueue(() =>
            {
                if (connected)
                    return;
                connected = true;
                Deliver<IConnectionCallbacks>(t => t.OnConnectedToMaster());
            });
            return true;
        }

        public static void Disconnect()
        {
            operations.Enqueue(() =>
            {
                if (!connected)
                    return;
                if (InRoom)
                    LeaveCurrentRoom();
                connected = false;
                InLobby = false;
                Deliver<IConnectionCallbacks>(t => t.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
            });
        }

        public static bool JoinLobby()
        {
            return QueueMatchmaking("JoinLobby", () =>
            {
                InLobby = true;
                List<RoomInfo> roomList = PhotonServer.rooms.Select(r => new RoomInfo(r, false)).Where(r => !r.RemovedFromList).ToList();
                Deliver<ILobbyCallbacks>(t => t.OnJoinedLobby());
                Deliver<ILobbyCallbacks>(t => t.OnRoomListUpdate(roomList));
            });
        }

        /// <summary>
        /// The typedLobby argument is ignored in this stub, unlike Photon, which lists the new room
        /// in that lobby.
        /// </summary>
        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null)
        {
            return QueueMatchmaking("CreateRoom", () =>
            {
                if (PhotonServer.FindRoom(roomName) != null)
                    Deliver<IMatchmakingCallbacks>(t => t.OnCreateRoomFailed(PhotonServer.RoomNameTaken, "A room named " + roomName + " already exists."));
                else
                    EnterRoom(PhotonServer.OpenRoom(roomName, roomOptions), true);
            });
        }

        public static bool JoinRoom(string roomName)
        {
            return QueueMatchmaking("JoinRoom", () =>
            {
                short code = PhotonServer.JoinFailure(roomName, out string message);
                if (code != 0)
                    Deliver<IMatchmakingCallbacks>(t => t.OnJoinRoomFailed(code, message));
                else
                    EnterRoom(PhotonServer.FindRoom(roomName), false);
            });
        }

        public static bool JoinRandomRoom()
        {
            return QueueMatchmaking("JoinRandomRoom", () =>
            {
                Room room = PhotonServer.rooms.FirstOrDefault(r => r.IsOpen && r.IsVisible && !r.IsFull);
                if (room == null)
                    Deliver<IMatchmakingCallbacks>(t => t.OnJoinRandomFailed(PhotonServer.NoRoomFound, "No open room with a free place was found."));
                else
                    EnterRoom(room, false);
            });
        }

        /// <summary>
        /// becomeInactive is ignored here and the player always leaves at once, unlike Photon,
        /// where true keeps an inactive player in a room that has a player time to live.
        /// </summary>
        public static bool LeaveRoom(bool becomeInactive = true)
        {
            if (!InRoom)
            {
                Debug.LogWarning("LeaveRoom: this client is not in a room.");
                return false;
            }
            operations.Enqueue(() =>
            {
                if (!InRoom)
                    return;
                LeaveCurrentRoom();
                Deliver<IMatchmakingCallbacks>(t => t.OnLeftRoom());
                // The client then goes back to the master server, which takes another exchange.
                operations.Enqueue(() =>
                {
                    if (connected && !InRoom)
                        Deliver<IConnectionCallbacks>(t => t.OnConnectedToMaster());
                });
            });
            return true;
        }

        /// <summary>With AutomaticallySyncScene the master client's level is kept on the room for the others to load.</summary>
        public static void LoadLevel(string levelName)
        {
            if (AutomaticallySyncScene && IsMasterClient)
                CurrentRoom.level = levelName;
            // The scene loads synchronously here, unlike Photon's LoadLevel, which loads it
            // asynchronously and pauses the message queue while it does.
            SceneManager.LoadScene(levelName);
        }

        /// <summary>
        /// The group argument is ignored in this stub, unlike Photon, which sends the instantiation
        /// to that interest group.
        /// </summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            if (!InRoom)
            {
                Debug.LogError("Instantiate of " + prefabName + " failed: the client must be in a room.");
                return null;
            }
            return PhotonServer.Spawn(CurrentRoom, LocalPlayer, prefabName, position, rotation, data);
        }

        public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            if (!IsMasterClient)
            {
                Debug.LogError("InstantiateSceneObject of " + prefabName + " failed: only the master client of a room can do it.");
                return null;
            }
            return PhotonServer.Spawn(CurrentRoom, null, prefabName, position, rotation, data);
        }

        public static void Destroy(GameObject targetGo)
        {
            PhotonView view = targetGo.GetComponent<PhotonView>();
            if (view == null)
            {
                Debug.LogError("PhotonNetwork.Destroy: " + targetGo.name + " has no PhotonView.");
                return;
            }
            if (!view.IsMine && !IsMasterClient)
            {
                Debug.LogError("PhotonNetwork.Destroy: " + targetGo.name + " belongs to another player.");
                return;
            }
            if (InRoom)
                CurrentRoom.objects.RemoveAll(o => ReferenceEquals(o.gameObject, targetGo));
            UnityEngine.Object.Destroy(targetGo);
        }

        public static bool AllocateViewID(PhotonView view)
        {
            view.ViewID = PhotonServer.NextViewId(LocalPlayer.ActorNumber);
            view.SetOwner(LocalPlayer);
            return true;
        }

        /// <summary>
        /// sendOptions is ignored, so reliability has no effect in this stub, unlike Photon, which
        /// sends reliably or unreliably as asked.
        /// </summary>
        public static bool RaiseEvent(byte eventCode, object eventContent, RaiseEventOptions raiseEventOptions, SendOptions sendOptions)
        {
            if (!InRoom)
            {
                Debug.LogError("RaiseEvent " + eventCode + " failed: the client must be in a room.");
                return false;
            }
            PhotonServer.SendEvent(LocalPlayer, eventCode, eventContent, raiseEventOptions);
            return true;
        }

        /// <summary>Matchmaking needs a connection and no room, both when asked and when it runs.</summary>
        private static bool QueueMatchmaking(string operation, Action run)
        {
            if (!connected)
            {
                Debug.LogError(operation + " failed: the client is not connected to the master server.");
                return false;
            }
            if (InRoom)
            {
                Debug.LogError(operation + " failed: the client is in a room, not on the master server.");
                return false;
            }
            operations.Enqueue(() =>
            {
                if (connected && !InRoom)
                    run();
            });
            return true;
        }

        private static void EnterRoom(Room room, bool created)
        {
            InLobby = false;
            PhotonServer.AddPlayer(room, LocalPlayer);
            if (created)
                Deliver<IMatchmakingCallbacks>(t => t.OnCreatedRoom());
            Deliver<IMatchmakingCallbacks>(t => t.OnJoinedRoom());
            foreach (EventData cached in room.cachedEvents)
                DeliverEvent(cached);
            FollowLevel(room);
        }

        /// <summary>A client with AutomaticallySyncScene loads the level its room's master loaded, when it differs.</summary>
        internal static void FollowLevel(Room room)
        {
            callbacks.Enqueue(() =>
            {
                if (AutomaticallySyncScene && CurrentRoom == room && room.level != null && room.level != SceneManager.GetActiveScene().name)
                    SceneManager.LoadScene(room.level);
            });
        }

        /// <summary>This client's copies of the room's networked objects go with it.</summary>
        private static void LeaveCurrentRoom()
        {
            foreach (NetworkedObject networked in CurrentRoom.objects)
            {
                if (networked.gameObject != null)
                    UnityEngine.Object.Destroy(networked.gameObject);
            }
            CurrentRoom.objects.Clear();
            PhotonServer.RemovePlayer(LocalPlayer);
        }

        internal static void DeliverEvent(EventData photonEvent)
        {
            Deliver<IOnEventCallback>(t => t.OnEvent(photonEvent));
        }

        /// <summary>Queues a callback for the targets registered when it is delivered, at the next frame.</summary>
        internal static void Deliver<T>(Action<T> call) where T : class
        {
            callbacks.Enqueue(() =>
            {
                foreach (object target in targets.ToArray())
                {
                    if (target is UnityEngine.Object unityObject && unityObject == null)
                        continue;
                    if (target is T receiver && targets.Contains(target))
                        call(receiver);
                }
            });
        }

        private static void RunFrame()
        {
            // What is queued while these run waits for the next frame; what a throwing callback
            // leaves undone stays queued.
            int dueOperations = operations.Count;
            while (dueOperations-- > 0)
                operations.Dequeue()();

            int dueCallbacks = callbacks.Count;
            while (dueCallbacks-- > 0)
                callbacks.Dequeue()();

            if (InRoom && Time.realtimeSinceStartup >= nextSend)
            {
                nextSend = Time.realtimeSinceStartup + 1f / SerializationRate;
                SerializeViews();
            }
        }

        /// <summary>
        /// The send tick: with other players in the room, the observed components of each view this
        /// client controls write a stream for them, and this client's copies of their views read
        /// the streams they sent.
        /// </summary>
        private static void SerializeViews()
        {
            Room room = CurrentRoom;
            List<Player> others = room.Players.Values.Where(p => !p.IsLocal).ToList();
            if (others.Count == 0)
                return;
            foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>().Where(v => v.IsMine))
            {
                PhotonStream stream = new PhotonStream(true, null);
                if (Serialize(view, stream))
                {
                    foreach (Player other in others)
                        other.streams[view] = stream.ToArray();
                }
            }
            foreach ((PhotonView view, object[] data) in room.sentStreams.ToArray())
            {
                if (view != null && !view.IsMine)
                    Serialize(view, new PhotonStream(false, data));
            }
            room.sentStreams.Clear();
        }

        /// <summary>Every IPunObservable script on the view's object is observed, in order; false when there is none.</summary>
        private static bool Serialize(PhotonView view, PhotonStream stream)
        {
            IPunObservable[] observed = view.GetComponents<MonoBehaviour>().OfType<IPunObservable>().ToArray();
            foreach (IPunObservable component in observed)
                component.OnPhotonSerializeView(stream, new PhotonMessageInfo());
            return observed.Length > 0;
        }

        internal static void ResetAll()
        {
            targets.Clear();
            operations.Clear();
            callbacks.Clear();
            connected = false;
            InLobby = false;
            roomCountSeen = 0;
            nextSend = 0;
            AutomaticallySyncScene = false;
            SerializationRate = 10;
            LocalPlayer = new Player("");
            PhotonServer.rooms.Clear();
            PhotonServer.lastViewNumbers.Clear();
        }
    }
}
