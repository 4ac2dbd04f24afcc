/*
 * Exposes the scene's LobbyCanvas through the static Instance; each Awake overwrites Instance, so
 * the last copy to wake wins.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;




public class CanvasLobbyManager : MonoBehaviour
{

    public static CanvasLobbyManager Instance;

   

    [SerializeField] private LobbyCanvas _lobbyCanvas;
    public LobbyCanvas lobbyCanvas
    {
        get => _lobbyCanvas;
    }
    

    private void Awake()
    {

        Instance = this;

       
    }

   
}
