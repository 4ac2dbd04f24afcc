/*
 * Receives trigger stay and exit callbacks whose bodies take no action.
 */
using UnityEngine;

public class ShieldDetection : MonoBehaviour
{

    private void OnTriggerStay(Collider collider)
    {
    }

    private void OnTriggerExit(Collider collider)
    {
    }

}
