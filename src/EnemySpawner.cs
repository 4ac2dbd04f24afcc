/*
 * Keeps one networked spider at this spawn point. The master client creates it on Awake as a
 * room-owned scene object parented here and tracks it, and whenever the tracked spider is gone it
 * counts spawnTime down, recreates the spider and restarts the wait from spawnDelay.
 */
using Photon.Pun;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public GameObject spawnee;

    /// <summary>
    /// Static, so every spawner writes this one field, and it holds only the newest spider.
    /// </summary>
    public static GameObject son;

    public GameObject spawner; //Only necessary while the enemies are dead to prevent them from reappearing
    public bool stopSpawning;
    public float spawnTime;
    public float spawnDelay;

    public PhotonView PV;


    void Awake()
    {
        spawner = spawnee;
        PV = spawner.GetComponent<PhotonView>();
        if (PhotonNetwork.IsMasterClient)
        {
            son = PhotonNetwork.InstantiateSceneObject(System.IO.Path.Combine("Prefabs", "Enemy_prefabs", "SPIDER"), transform.position, transform.rotation);
            son.transform.parent = gameObject.transform;
            spawner = son;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Unity's null check is also true for a destroyed object, so the countdown runs only while
        // the tracked object is gone.
        if (spawner == null)
        {
            spawnTime -= Time.deltaTime;
            stopSpawning = false;
        }
        else
        {
            stopSpawning = true;
            CancelInvoke("SpawnObject");
        }

        if (spawnTime <= 0)
        {
            // On other clients spawnTime keeps falling and nothing is created.
            if (PhotonNetwork.IsMasterClient)
            { 
            son = PhotonNetwork.InstantiateSceneObject(System.IO.Path.Combine("Prefabs", "Enemy_prefabs", "SPIDER"), transform.position, transform.rotation);
            son.transform.parent = gameObject.transform;
            spawnTime = spawnDelay;
            spawner = son;
            }
        }

    
    }
}
