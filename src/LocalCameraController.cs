/*
 * Keeps the camera trailing an object named Player from 10 units up and 5 back, tilted 60 degrees
 * down, and eases it there each late frame with SmoothDamp.
 */
using UnityEngine;

public class LocalCameraController : MonoBehaviour
{
    public Vector3 offset;
    public GameObject target;
    public Vector3 rotateCamera = Vector3.zero;
    public float smoothTime = 0.3f;
    public Vector3 velocity = Vector3.zero;

    // Start is called before the first frame update
    void Start()
    {
        offset = new Vector3(0, 10f, -5f);
        rotateCamera = new Vector3(60f, 0f, 0f);
        transform.eulerAngles = rotateCamera;
        target = GameObject.Find("Player");
    }

    private void LateUpdate()
    {
        // Follows only while an object named Player exists at that moment, and follows that one.
        if (GameObject.Find("Player"))
        {
            target = GameObject.Find("Player");
            transform.position = Vector3.SmoothDamp(transform.position, target.transform.position + offset, ref velocity, smoothTime);
        }
    }
}
