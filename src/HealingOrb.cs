/*
 * Heals a player or arena team member who enters the orb by 18–24 points (integer Random.Range
 * excludes 25), then deactivates the orb, which GoblinAI can reactivate.
 */
using UnityEngine;

public class HealingOrb : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player" || other.gameObject.tag == "Invisible" || other.gameObject.tag == "PvP1" || other.gameObject.tag == "PvP2" || other.gameObject.tag == "PvP3" || other.gameObject.tag == "PvP4")
        {
            // Objects with ShieldStats on themselves or a child are ignored, and the orb stays
            // active.
            if (other.GetComponentInChildren<ShieldStats>() == null)
            {
                if(other.GetComponent<PlayerStats>() != null)
                {
                    other.GetComponent<PlayerStats>().Heal(Random.Range(18, 25));
                }
               
                gameObject.SetActive(false);
            }
        }

    }
}
