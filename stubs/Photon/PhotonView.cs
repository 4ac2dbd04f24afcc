// Stand-in for Photon PUN's PhotonView, RPCs, serialization stream and MonoBehaviourPunCallbacks:
// a small in-process substitute, not the real Photon library.
using System;
using System.Collections.Generic;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute
    {
    }

    public enum RpcTarget
    {
        All,
        Others,
        MasterClient,
        AllBuffered,
        OthersBuffered,
        AllViaServer
    }

    public class PhotonView : MonoBehaviour
    {
        private Player owner;
        private int ownerActorNr;

        public int ViewID { get; set; }
        public object[] InstantiationData { get; set; }

        /// <summary>Not connected, every view belongs to the local player.</summary>
        public Player Owner => PhotonNetwork.IsConnected ? owner : PhotonNetwork.LocalPlayer;
        public int OwnerActorNr => PhotonNetwork.IsConnected ? ownerActorNr : PhotonNetwork.LocalPlayer.ActorNumber;

        /// <summary>Room objects (no owner) are controlled by the master client.</summary>
        public bool IsMine
        {
            get
            {
                if (!PhotonNetwork.IsConnected)
                    return true;
                return owner != null ? owner.IsLocal : PhotonNetwork.IsMasterClient;
            }
        }

        internal void SetOwner(Player player)
        {
            owner = player;
            ownerActorNr = player == null ? 0 : player.ActorNumber;
        }

        /// <summary>
        /// Runs the [PunRPC] methods of that name on this object's scripts at once when the local
        /// client is among the receivers; there is no other client in this process to send to.
        /// </summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            // AllBuffered and AllViaServer run here at once, just as All does. Photon instead
            // keeps buffered calls in the room for players who join later, and sends AllViaServer
            // through the server before it runs locally.
            bool runsHere = target == RpcTarget.All || target == RpcTarget.AllBuffered || target == RpcTarget.AllViaServer
                || (target == RpcTarget.MasterClient && (!PhotonNetwork.IsConnected || PhotonNetwork.IsMasterClient));
            if (!runsHere)
                return;

            object[] args = parameters ?? new object[0];
            bool found = false;
            foreach (MonoBehaviour script in gameObject.GetComponents<MonoBehaviour>())
            {
                for (Type type = script.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
                {
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (method.Name != methodName || method.GetCustomAttribute<PunRPC>() == null || method.GetParameters().Length != args.Length)
                            continue;
                        found = true;
                        method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
                    }
                }
            }
            if (!found)
                Debug.LogError("PhotonView " + ViewID + ": no [PunRPC] method " + methodName + " with " + args.Length + " parameters on " + gameObject.name);
        }
    }

    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    /// <summary>
    /// This stub's struct is empty, unlike Photon's, which carries the sender, the view and the
    /// send time of a message.
    /// </summary>
    public struct PhotonMessageInfo
    {
    }

    /// <summary>The values one view writes, in order, so that another view can read them back.</summary>
    public class PhotonStream
    {
        private readonly List<object> data = new List<object>();
        private int readIndex;

        public PhotonStream(bool write, object[] incomingData)
        {
            IsWriting = write;
            if (incomingData != null)
                data.AddRange(incomingData);
        }

        public bool IsWriting { get; }

        public void SendNext(object obj)
        {
            data.Add(obj);
        }

        public object ReceiveNext()
        {
            return data[readIndex++];
        }

        public object[] ToArray()
        {
            return data.ToArray();
        }
    }

    /// <summary>Registers itself for every Photon callback while enabled; each callback does nothing until overridden.</summary>
    public class MonoBehaviourPunCallbacks : MonoBehaviour, IConnectionCallbacks, ILobbyCallbacks, IMatchmakingCallbacks, IInRoomCallbacks
    {
        public virtual void OnEnable()
        {
            PhotonNetwork.AddCallbackTarget(this);
        }

        public virtual void OnDisable()
        {
            PhotonNetwork.RemoveCallbackTarget(this);
        }

        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnLeftLobby() { }
        public virtual void OnRoomListUpdate(List<RoomInfo> roomList) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnCreateRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinRandomFailed(short returnCode, string message) { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
        public virtual void OnMasterClientSwitched(Player newMasterClient) { }
    }
}
