/*
 * Holds a BaseClassPlayer stats reference set in the inspector; Start and Update do nothing.
 */
using UnityEngine;

public class PlayerBehavior : MonoBehaviour
{
    public BaseClassPlayer playerStatsInfo;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
