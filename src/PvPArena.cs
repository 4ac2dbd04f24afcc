using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;

/// <summary>
/// Splits players entering an arena trigger into numbered teams. A fighter qualifies if it is
/// tagged Player or ArenaCheckedIn, has PlayerStats and has no ShieldStats. Each one is tagged PvP
/// plus its place, so the third to arrive becomes PvP3.
/// </summary>
public class PvPArena : MonoBehaviour
{
    public List<GameObject> Players = new List<GameObject>();

    private void Update()
    {
        // Clearing here empties the list without touching the players' tags.
        if (Players.Count >= 5)
        {
            Players.Clear();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "ArenaCheckedIn" || other.tag == "Player")
        {
            // Four teams, PvP1 to PvP4: a fifth player is left out.
            if (other.GetComponent<ShieldStats>() == null && other.GetComponent<PlayerStats>() != null && Players.Count < 4)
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
            if (other.GetComponent<ShieldStats>() == null && other.GetComponent<PlayerStats>() != null && Players.Count < 4)
            {
                Players.Add(other.gameObject);
                // A PvP tag fails the tag check above, so the same collider is not added twice.
                other.tag = "PvP" + Players.Count;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Only a fighter leaving resets the teams; the rest are numbered again as they stay.
        if (Players.Contains(other.gameObject))
        {
            // Fighters go back to Player, not ArenaCheckedIn, whatever tag they entered with.
            for(int i = 0; i < Players.Count; i++)
            {
                Players[i].tag = "Player";
            }
       
            Players.Clear();
        }
    }
}
