/*
 * Serializable data for one ability, holding its stats, visuals and a cooldown timer flag.
 */
using System;
using System.Xml.Schema;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Ability
{
    public string abilityName;
    public int abilityID;
    public Image abilityImage;
    public string abilityClip;

    public float abilityDamage;
    public float abilityTimer;
    public float abilityCooldown;
    public float abilityDuration;
    public float abilityChargeUp;
    public bool abilityActive;
    public GameObject abilityVFX;
    public GameObject abilityAttack;
    public GameObject pvpAbilityParticle;
    public GameObject shieldObject;
    public Material abilityShader;
    public Transform abilityTransform;



    /// <summary>
    /// Marks the ability active and loads the timer with the full cooldown; nothing in this class
    /// counts it down or calls endtimer.
    /// </summary>
    public void startTimer()
    {
        abilityActive = true;
        abilityTimer = abilityCooldown;
    }

    public void endtimer()
    {
        abilityActive = false;
    }
    
}
