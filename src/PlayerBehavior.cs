/*
 * Holds a BaseClass stats reference set in the inspector; Start and Update do nothing.
 */
using UnityEngine;

public class PlayerBehavior : MonoBehaviour
{
    public BaseClass playerStatsInfo;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
