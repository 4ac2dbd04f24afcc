/*
 * Moves any player-tagged collider that enters this trigger to a target transform. The screen fade
 * plays only for the copy the local client owns, so remote players are moved without fading this
 * screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Teleporter : MonoBehaviour
{
    public Transform teleportLocation;
    public Animator transitionAnim;
    public FadeScript fadeScript;

    private void OnTriggerEnter(Collider other)
    {
        //need to get Me the local player so I can change my position to the teleported location
        PlayerNetManager.PNM.GetmeTheLocalPlayer();

        if (other.gameObject.tag == "Player" || other.gameObject.tag == "Invisible" || other.gameObject.tag == "ArenaCheckedIn"
            || other.gameObject.tag == "PvP1" || other.gameObject.tag == "PvP2" || other.gameObject.tag == "PvP3" || other.gameObject.tag == "PvP4")
        {
            if(other.GetComponent<PlayerStats>() != null)
            {
                if (other.GetComponent<Photon.Pun.PhotonView>() != null && other.GetComponent<Photon.Pun.PhotonView>().IsMine)
                {
                    fadeScript.PortalFadeTransition();
                }
                // The move runs for every client's copy of the player, not just the owned one, so
                // each machine places that avatar at the destination.
                other.transform.position = teleportLocation.transform.position;
            }
        }
    }
}
