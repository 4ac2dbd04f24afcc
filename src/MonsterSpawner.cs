/*
 * Keeps one enemy alive at this spawn point. The master client, or any instance when offline,
 * spawns the prefab named after monsterType and respawns it after a countdown once it is gone.
 * Online spawns use PhotonNetwork.InstantiateSceneObject with the stats as instantiation data.
 * Other clients take this spawner's first child, when there is one, as HeyMonster. A manual path
 * has SpawnMonster raise a room-cached event that OnEvent rebuilds per monster type, and
 * respawnCurrentTime is synced through OnPhotonSerializeView.
 */
using Photon.Pun;
using UnityEngine;
using ExitGames.Client.Photon;
using Photon.Realtime;
using System.IO;

public class MonsterSpawner : MonoBehaviourPunCallbacks, IOnEventCallback,IInRoomCallbacks,IPunObservable
{

    

    /// <summary>
    /// Names must match prefab files, since monsterType.ToString() builds the path: GOBLIN loads
    /// Prefabs/Enemy_Prefabs/GOBLIN.
    /// </summary>
    public enum Monsters{
    SPIDER,
    GOBLIN,
    MUTANT,
    TrollGiant,
    ZombieEnemy,
}


    public Monsters monsterType;
    public float enemyHealth;
    public float enemyCurrentHealth;
    public float movementSpeed;
    public float fovAngle;
    public float enemyDamage; 
    public float aggroRadius = 10;
    public float enemyRotation;
    public int amount;


    /// <summary>
    /// respawnTimeStart is the delay restored after each respawn; respawnCurrentTime is the running
    /// countdown.
    /// </summary>
    public float respawnTimeStart;
    public float respawnCurrentTime;

    public bool isMonsternull;


    /// <summary>
    /// A destroyed Unity object compares equal to null, so killing the enemy makes this null and
    /// starts the respawn countdown.
    /// </summary>
    public GameObject HeyMonster;
    private PhotonView PV;
    /// <summary>
    /// Used both to raise and to recognise manual spawn events, so senders and receivers must share
    /// the same value.
    /// </summary>
    public byte CustomManualInstantiationEventCode { get; private set; }

    void Start()
    {
        // Precedence reads this as (master and no monster) or offline, so offline instances always
        // spawn here.
        if(PhotonNetwork.LocalPlayer.IsMasterClient && HeyMonster == null || !PhotonNetwork.IsConnected)
        {
            SpawnMonsterOnline();
            // The first respawn after this spawn waits 5 s; later ones wait respawnTimeStart.
            respawnCurrentTime = 5;

        }
        else{

            // Non-master clients adopt an enemy already parented under this spawner.
            if (this.gameObject.transform.childCount > 0){
                HeyMonster = this.gameObject.transform.GetChild(0).gameObject;
            }
        }

        
    }
    void Update()
    {
        // Only the master or an offline instance counts down and spawns.
        if (PhotonNetwork.LocalPlayer.IsMasterClient || !PhotonNetwork.IsConnected)
        {   
            if (HeyMonster == null){

                // Counts down by frame time. With respawnTimeStart 10, the timer resets to 10
                // after each spawn and a later loss respawns after about 10 s.
                if (respawnCurrentTime <= 0)
                {
                
                    SpawnMonsterOnline();
                    respawnCurrentTime = respawnTimeStart;
                }
                else
                {
                    respawnCurrentTime -= Time.deltaTime;

                }

                
            

            }
        }

        else{

            // Clients recheck every frame for a child to adopt until one appears.
            if (HeyMonster == null){
                if (this.gameObject.transform.childCount > 0){

                    GameObject heyMonster = this.gameObject.transform.GetChild(0).gameObject;

                    Debug.Log(heyMonster.name);

                    HeyMonster= heyMonster;
                    respawnCurrentTime = 5;

                    Debug.Log("ENTRO AQUI : " + heyMonster);

                 }
             }

            else{
                Debug.Log(HeyMonster.name.ToString() + "no es null");
            }
        }
        
    }


    void SpawnMonsterOnline()
    {
    
        
        
        if (PhotonNetwork.IsConnected && PhotonNetwork.LocalPlayer.IsMasterClient)
        {

                // Instantiation data order: health, damage, aggro radius, FOV angle, spawner
                // position, rotation value, spawner name. Readers must use the same order.
                object[] data = new object[] {enemyHealth, enemyDamage, aggroRadius, fovAngle, this.gameObject.transform.position, enemyRotation, this.gameObject.name};

                // Scene objects belong to the room rather than this client and stay when the
                // master leaves.
                HeyMonster = PhotonNetwork.InstantiateSceneObject(Path.Combine("Prefabs", "Enemy_Prefabs",  monsterType.ToString()),transform.position, Quaternion.identity, 0, data);

                HeyMonster.transform.SetParent(this.gameObject.transform);
            
        }
        else{
            
            // Reached only when offline, since both callers spawn only as master or offline.
            HeyMonster = Instantiate(Resources.Load("Prefabs/Enemy_Prefabs/" + monsterType.ToString()), transform.position, Quaternion.identity) as GameObject;
            
        }

    }

    /// <summary>
    /// Manual networked spawn: instantiates locally, copies stats onto the SpiderReloaded and
    /// EnemyHealth components, allocates a view ID, then raises an event so clients rebuild the
    /// enemy. The prefab must carry both components.
    /// </summary>
    void SpawnMonster(){
        
        HeyMonster = Instantiate(Resources.Load("Prefabs/Enemy_Prefabs/" + monsterType.ToString()), transform.position, Quaternion.identity) as GameObject;
        PhotonView PV = HeyMonster.GetComponent<PhotonView>();
    
        SpiderReloaded spider = HeyMonster.GetComponent<SpiderReloaded>();
        EnemyHealth enemyHealth = HeyMonster.GetComponent<EnemyHealth>();

        enemyHealth.enemyHealth = this.enemyHealth;

        spider.defaultAggroRadius = this.aggroRadius ;
        spider.biteDamage = this.enemyDamage;
        spider.SpawnPoint = transform.position;

        HeyMonster.transform.SetParent(this.gameObject.transform);
        // Renames the spawner object itself, not the enemy.
        this.gameObject.name = "MonsterType: " + monsterType.ToString();
        Debug.Log("This Happen");


        if (PhotonNetwork.AllocateViewID(PV)){

            // Layout OnEvent reads back: 0 position, 1 rotation, 2 view ID, 3 health, 4 bite
            // damage, 5 aggro radius.
            object[] data = new object[] {HeyMonster.transform.position,HeyMonster.transform.rotation , PV.ViewID, enemyHealth.enemyHealth, spider.biteDamage, spider.aggroRadius, };

            // Others skips the sender, which already has the object; AddToRoomCache replays the
            // event to clients that join later.
            RaiseEventOptions raiseEventOptions = new RaiseEventOptions
            {
                Receivers = ReceiverGroup.Others,
                CachingOption = EventCaching.AddToRoomCache
            };

            SendOptions sendOptions = new SendOptions{Reliability = true};

            PhotonNetwork.RaiseEvent(CustomManualInstantiationEventCode, data, raiseEventOptions, sendOptions);
        }

        else{

            Debug.LogError("Failed to allocate a ViewId.");
            // Without a view ID the copy can't be networked, so it is removed.
            Destroy(HeyMonster);
        }

        

        
    }

    public void OnEvent(EventData photonEvent){
        // Every registered spawner receives every event, so each one with this code builds its own
        // monsterType at the sent position.
        if (photonEvent.Code == CustomManualInstantiationEventCode){
            object[] data = photonEvent.CustomData as object[];

            // Malformed payloads are dropped before any cast.
            if (!IsValidSpawnData(data)){
                return;
            }
                
            HeyMonster = Instantiate(Resources.Load("Prefabs/Enemy_Prefabs/" + monsterType.ToString()), (Vector3)data[0], (Quaternion)data[1]) as GameObject; 
        
            // MUTANT matches no branch, so it takes only position and rotation from the event.
            if (monsterType.ToString() == "SPIDER"){

                PhotonView poll = HeyMonster.GetComponent<PhotonView>();

                SpiderReloaded spider = HeyMonster.GetComponent<SpiderReloaded>();
                EnemyHealth enemyHealth = HeyMonster.GetComponent<EnemyHealth>();
                
                spider.SpawnPoint = (Vector3)data[0];
                enemyHealth.enemyHealth = (float)data[3];
                spider.defaultAggroRadius = (float)data[5];
                spider.biteDamage = (float)data[4];
                // Giving the copy the sender's view ID links it to the same network object for
                // RPCs and serialization.
                poll.ViewID = (int)data[2];
            }
            
            else if (monsterType.ToString() == "GOBLIN"){

                PhotonView poll = HeyMonster.GetComponent<PhotonView>();

                GoblinAI goblin = HeyMonster.GetComponent<GoblinAI>();
                EnemyHealth enemyHealth = HeyMonster.GetComponent<EnemyHealth>();

                goblin.SpawnPoint = (Vector3)data [0];

                enemyHealth.enemyHealth = (float) data[3];

                goblin.defaultAggroRadius = (float)data[5];
                
                goblin.attackDamage = (float)data[4];

                poll.ViewID = (int)data[2];
            }


            else if (monsterType.ToString() == "TrollGiant"){
                
                PhotonView poll = HeyMonster.GetComponent<PhotonView>();

                TrollGiant troll = HeyMonster.GetComponent<TrollGiant>();
                EnemyHealth enemyHealth = HeyMonster.GetComponent<EnemyHealth>();

                troll.SpawnPoint = (Vector3)data [0];

                enemyHealth.enemyHealth = (float) data[3];

                troll.defaultAggroRadius = (float)data[5];
                
                troll.attackDamage = (float)data[4];

                poll.ViewID = (int)data[2];
            }


            else if (monsterType.ToString() == "ZombieEnemy"){
                
                PhotonView poll = HeyMonster.GetComponent<PhotonView>();

                TrollGiant troll = HeyMonster.GetComponent<TrollGiant>();
                EnemyHealth enemyHealth = HeyMonster.GetComponent<EnemyHealth>();

                troll.SpawnPoint = (Vector3)data [0];

                enemyHealth.enemyHealth = (float) data[3];

                troll.defaultAggroRadius = (float)data[5];
                
                troll.attackDamage = (float)data[4];

                poll.ViewID = (int)data[2];
            }


            Debug.Log("I am a client");
        } 




        
    }

    /// <summary>
    /// Checks the length and each slot's runtime type so OnEvent's unboxing casts cannot throw;
    /// elements past the sixth are allowed.
    /// </summary>
    private static bool IsValidSpawnData(object[] data)
    {
        return data != null && data.Length >= 6
            && data[0] is Vector3 && data[1] is Quaternion && data[2] is int
            && data[3] is float && data[4] is float && data[5] is float;
    }

    /// <summary>
    /// The writing side sends its countdown, and readers overwrite theirs, so non-owners'
    /// respawnCurrentTime follows the owner.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting){

            stream.SendNext (respawnCurrentTime);
    
        }

        else {

            respawnCurrentTime = (float)stream.ReceiveNext();

        }

        
    }
    void IInRoomCallbacks.OnMasterClientSwitched(Player newMasterClient)
    {
        // Explicit interface implementation that forwards to the base handler, then logs.
        base.OnMasterClientSwitched(newMasterClient);

        Debug.Log("There is a newMaster Over here");
    }

    /// <summary>
    /// Registers for OnEvent and room callbacks while enabled; OnDisable removes the registration,
    /// so disabled spawners get no events.
    /// </summary>
    public override void OnEnable() {

        PhotonNetwork.AddCallbackTarget(this);
    }

    public override void OnDisable()
    {

        PhotonNetwork.RemoveCallbackTarget (this);
    }

}
