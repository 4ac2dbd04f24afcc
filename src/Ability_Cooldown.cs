/*
 * A component whose Start and Update callbacks have empty bodies.
 */
using UnityEngine;

public class Ability_Cooldown : MonoBehaviour
{
    private void Start()
    {

    }

    private void Update()
    {

    }
}
