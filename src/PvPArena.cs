using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;

public class PvPArena : MonoBehaviour
{
    public List<GameObject> Players = new List<GameObject>();

    private void Update()
    {
        if (Players.Count >= 5)
        {
            Players.Clear();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "ArenaCheckedIn" || other.tag == "Player")
        {
            if (other.GetComponent<ShieldStats>() == null && other.GetComponent<PlayerStats>() != null)
            {
                Players.Add(other.gameObject);
                other.tag = "PvP" + Players.Count;
            }
        }
    }
    private void OnTriggerStay(Collider other)
    {
        
        if (other.tag == "ArenaCheckedIn" || other.tag == "Player")
        {
            if (other.GetComponent<ShieldStats>() == null && other.GetComponent<PlayerStats>() != null)
            {
                Players.Add(other.gameObject);
                other.tag = "PvP" + Players.Count;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        for(int i = 0; i < Players.Count; i++)
        {
            Players[i].tag = "Player";
        }
       
        Players.Clear();
    }
}
