/*
 * Gives any Player-tagged object that enters this trigger an impulse away from it, skipping
 * objects without a Rigidbody.
 */
using UnityEngine;

public class PushingPlayer : MonoBehaviour {
    void OnTriggerEnter(Collider other) {

	if(other.gameObject.tag == "Player")
	{
   
            int force = 3;
            // The impulse grows with distance: 2 units apart gives 6.
            Vector3 hitDirection = gameObject.transform.position - other.transform.position;
            if (other.GetComponent<Rigidbody>() != null)
            {
                other.GetComponent<Rigidbody>().AddForce(-hitDirection * force, ForceMode.Impulse);
            }
        

	}
}
}
