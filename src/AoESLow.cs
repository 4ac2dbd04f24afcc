/*
 * Slows players of other PvP teams who stand in this trigger by setting their PlayerController
 * speed to 2.3 on every physics step they stay. The caster's team is read from the root object's
 * tag. An area owned by PvP2 slows PvP1, PvP3 and PvP4 but never PvP2, and an area whose root has
 * none of the four tags slows nobody. Nothing here restores the speed when a player leaves.
 */
using UnityEngine;

public class AoESLow : MonoBehaviour
{
    private void OnTriggerStay(Collider other)
    {
        if (transform.root.tag == "PvP1") 
        {
            if (other.tag == "PvP2" || other.tag == "PvP3" || other.tag == "PvP4") 
            {
                if (other.GetComponent<PlayerController>() != null) 
                {
                    other.GetComponent<PlayerController>().speed = 2.3f;
                }
            }
        }
        if (transform.root.tag == "PvP2") 
        {
            if (other.tag == "PvP1" || other.tag == "PvP3" || other.tag == "PvP4") 
            {
                if (other.GetComponent<PlayerController>() != null) 
                {
                    other.GetComponent<PlayerController>().speed = 2.3f;
                }
            }
        }
        if (transform.root.tag == "PvP3") 
        {
            if (other.tag == "PvP1" || other.tag == "PvP2" || other.tag == "PvP4") 
            {
                if (other.GetComponent<PlayerController>() != null) 
                {
                    other.GetComponent<PlayerController>().speed = 2.3f;
                }
            }
        }
        if (transform.root.tag == "PvP4") 
        {
            if (other.tag == "PvP1" || other.tag == "PvP2" || other.tag == "PvP3") 
            {
                if (other.GetComponent<PlayerController>() != null) 
                {
                    other.GetComponent<PlayerController>().speed = 2.3f;
                }
            }
        }
    }
}
