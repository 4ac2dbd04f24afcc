/*
 * Keeps one surviving manager that holds named particle systems and starts or stops them by name.
 * Each frame it moves every playing system onto the PlayerController's position, so the effects
 * stay on the player; while it has no player, it looks for one.
 */
using UnityEngine;

/// <summary>
/// One named entry; particleName is the key that ActivateEffect and stopEffect search by.
/// </summary>
[System.Serializable]
public class ParticleSettings
{
    enum EffectType { aura, projectile }

    EffectType effectType;
    
    public ParticleSystem particle;
    public string particleName;
    public Color particleColor;
    public int _maxParticles;
}

public class EffectsManager : MonoBehaviour
{
    //Singleton
    public static EffectsManager thisInstance;

    public ParticleSettings[] particleList;
    
    //position reference for all effects to check.
    public Transform playerPositionReference;

    private void Awake()
    {
        // The first instance claims the static slot; a later one destroys itself and returns
        // before DontDestroyOnLoad, so only the first persists across scenes.
        if (thisInstance == null)
        {
            thisInstance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        //Set the position reference, once a player is in the scene
        if (FindObjectOfType<PlayerController>() != null)
        {
            playerPositionReference = FindObjectOfType<PlayerController>().transform;
        }
    }

    void Update()
    {
        if (playerPositionReference != null)
        {
            for (int i = 0; i < particleList.Length; i++)
            {
                // Stopped systems are skipped, so they stay where they last played.
                if (particleList[i].particle != null && particleList[i].particle.isPlaying)
                {
                    particleList[i].particle.GetComponent<Transform>().position = playerPositionReference.position;
                }
            }
        }
        // A player that spawns later, or the one in a newly loaded scene, becomes the reference.
        else if (FindObjectOfType<PlayerController>() != null)
        {
            playerPositionReference = FindObjectOfType<PlayerController>().transform;
        }
    }

    public void ActivateEffect(string pName)
    {
        // Array.Find returns the first entry with a matching name, so with duplicate names only
        // the first is ever played or stopped.
        ParticleSettings effectToCheck = System.Array.Find(particleList, ParticleSettings => ParticleSettings.particleName == pName);

        if(effectToCheck == null)
        {
            Debug.Log("EffectsManager Script: Effect: " + pName + " not found.");
            return;
        }

        effectToCheck.particle.GetComponent<Transform>().position = playerPositionReference.position;
        effectToCheck.particle.Play();
    }

    public void stopEffect(string pName)
    {
        
        ParticleSettings particle = System.Array.Find(particleList, ParticleSettings => ParticleSettings.particleName == pName);

        if (particle == null)
        {

            Debug.Log("EffectsManager Script: Effect: " + pName + " not found.");
            return;

        }

        particle.particle.Stop();
    }
}
