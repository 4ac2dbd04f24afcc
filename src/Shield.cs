/*
 * Knocks entering objects away from this trigger. If this object's tag is not Player, Shield or
 * Wall, an entering Player alarms the SummonerAI above it and is pushed; otherwise only an
 * entering Enemy is pushed.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{

 
    void OnTriggerEnter (Collider other)
    {
        if (this.tag != "Player" && this.tag != "Shield" && this.tag != "Wall" ){
            if(other.gameObject.tag == "Player" ){
                Debug.Log(this.tag);
                this.GetComponentInParent<SummonerAI>().isAlarmed = true;

                float forcePower = 2;

                // Once negated, this points away from the shield, and its length sets the push, so
                // a player 3 units away gets an impulse of 6.
                Vector3 direction = this.transform.position - other.transform.position;
                other.GetComponent<Rigidbody>().AddForce(-direction * forcePower, ForceMode.Impulse);
            
            }

        }
        else if (other.gameObject.tag == "Enemy")
        {
            
            float forcePower = 1.3f;

            Vector3 direction = this.transform.position - other.transform.position;

            other.GetComponent<Rigidbody>().isKinematic = false;
            other.GetComponent<Rigidbody>().AddForce(-direction * forcePower, ForceMode.Impulse);
            
        }
    }
}
