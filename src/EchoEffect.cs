/*
 * Drops a copy of the Echo prefab at hipPos, with this object's rotation, every startTime seconds,
 * and each copy lives 1.5 seconds; spawnTime starts at 0, so the first copy appears on the first
 * frame.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class EchoEffect : MonoBehaviour
{
    float spawnTime;
    public float startTime;
    public GameObject Echo;
    public Transform hipPos;
    private Vector3 newPos;

    Animation anim;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (spawnTime <= 0)
        {
            newPos = new Vector3(hipPos.position.x, hipPos.position.y, hipPos.position.z);
            GameObject newactionImgOb;
            newactionImgOb = Instantiate(Echo, newPos, this.transform.rotation) as GameObject;
            Destroy(newactionImgOb, 1.5f);
            spawnTime = startTime;
        }
        else
        {
            spawnTime -= Time.deltaTime;
        }
    }
}
