/*
 * Keeps the teleport object hidden from the start until a collider tagged Player enters this
 * trigger, then enables it; nothing here disables it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeleportTrigger : MonoBehaviour
{
    public GameObject teleport;

    // Start is called before the first frame update
    void Start()
    {
        teleport.SetActive(false);
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.tag == "Player")
        {
            teleport.SetActive(true);
        }
    }
}
