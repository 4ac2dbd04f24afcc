/*
 * Collects players inside a trigger area. A collider tagged Player is added and retagged
 * ArenaCheckedIn on entry, or while staying if addToList is set, and leaving removes it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerDetection : MonoBehaviour
{
    public List<GameObject> Players = new List<GameObject>();
    public bool addToList;
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && gameObject.GetComponent<ShieldStats>() == null)
        {
            Players.Add(other.gameObject);
            other.tag = "ArenaCheckedIn";
        }
    }
    private void OnTriggerStay(Collider other)
    {
        if (addToList)
        {
            // After the retag, the collider no longer matches Player, so it is added at most once
            // per visit.
            if (other.tag == "Player" && gameObject.GetComponent<ShieldStats>() == null)
            {
                Players.Add(other.gameObject);

                other.tag = "ArenaCheckedIn";
            }

        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Only a player this area checked in is tagged back as a plain player.
        if (other.tag == "ArenaCheckedIn")
        {
            other.tag = "Player";
        }
        Players.Remove(other.gameObject);
    }

    
}
