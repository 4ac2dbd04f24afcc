/*
 * Damage-over-time zone: while colliders stay inside its trigger, it slows them and deals
 * attackDamage each time their own damageTimer runs out, then refills that timer to
 * timeBetweenDamage. Tags choose the targets. A PlayerAttack zone hits Enemy objects, and a PvP1
 * to PvP4 zone hits the other three PvP tags, so teams never hurt themselves. The countdown lives
 * on each target, so overlapping zones all drain the same timer.
 */
using UnityEngine;

public class Attack_DOT : MonoBehaviour
{
    
    /// <summary>
    /// Counts down each frame from Start onward and may go negative; no clamp is applied.
    /// </summary>
    public float timer = 5f;
    bool timerStarted;
    public float timeBetweenDamage = 2;
    public float attackDamage = 2;

    void Start()
    {
        timerStarted = true;
    }

    
    void Update()
    {
        if(timerStarted == true)
        {
            timer -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Runs every physics step for each overlapping collider; inside this callback Time.deltaTime
    /// equals the fixed timestep, so the per-target timers drain in physics time.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        // These tag checks are separate ifs, but a zone has one tag, so at most one branch fires
        // per call.
        if(this.gameObject.tag == "PlayerAttack"  && other.gameObject.tag == "Enemy")
        {
            DealingDamage(other);
        }

        if (this.gameObject.tag == "PvP1")
        {
            if(other.gameObject.tag == "PvP2" || other.gameObject.tag == "PvP3" || other.gameObject.tag == "PvP4")
            {
                DealingDamage(other);
            }
        }

        if (this.gameObject.tag == "PvP2")
        {
            if (other.gameObject.tag == "PvP1" || other.gameObject.tag == "PvP3" || other.gameObject.tag == "PvP4")
            {
                DealingDamage(other);
            }
        }

        if (this.gameObject.tag == "PvP3")
        {
            if (other.gameObject.tag == "PvP1" || other.gameObject.tag == "PvP2" || other.gameObject.tag == "PvP4")
            {
                DealingDamage(other);
            }
        }
        if (this.gameObject.tag == "PvP4")
        {
            if (other.gameObject.tag == "PvP1" || other.gameObject.tag == "PvP2" || other.gameObject.tag == "PvP3")
            {
                DealingDamage(other);
            }
        }
    }

    /// <summary>
    /// Each enemy type keeps its own damageTimer. Example: with timeBetweenDamage 2 and a fixed
    /// step of 0.02s, a refilled timer needs 100 steps inside the zone, about 2 seconds, before the
    /// next hit of attackDamage. A target whose timer is already at or below zero when it enters is
    /// hit on its first step.
    /// </summary>
    void DealingDamage(Collider other)
    {
        if (other.GetComponent<SpiderReloaded>() != null)
        {
                other.GetComponent<SpiderReloaded>().damageTimer -= Time.deltaTime;
                // Slows navmesh movement to 0.5 on every step inside the zone; the original speed
                // is not stored here.
                other.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 0.5f;

            if (other.GetComponent<SpiderReloaded>().damageTimer <= 0)
            {
                resetTimer(other);
                other.gameObject.GetComponent<IDamageable>().Damage(attackDamage);
            }
        }
        if (other.GetComponent<GoblinAI>() != null)
        {
            other.GetComponent<GoblinAI>().damageTimer -= Time.deltaTime;
            other.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 0.5f;

            if (other.GetComponent<GoblinAI>().damageTimer <= 0)
            {
                resetTimer(other);
                other.gameObject.GetComponent<IDamageable>().Damage(attackDamage);
            }
        }
        // Mutant takes the damage ticks, but its movement speed is left unchanged.
        if (other.GetComponent<Mutant>() != null)
        {
            other.GetComponent<Mutant>().damageTimer -= Time.deltaTime;

            if (other.GetComponent<Mutant>().damageTimer <= 0)
            {
                resetTimer(other);
                other.gameObject.GetComponent<IDamageable>().Damage(attackDamage);
            }
        }
        if (other.GetComponent<TrollGiant>() != null)
        {
            other.GetComponent<TrollGiant>().damageTimer -= Time.deltaTime;
            other.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 0.5f;

            if (other.GetComponent<TrollGiant>().damageTimer <= 0)
            {
                resetTimer(other);
                other.gameObject.GetComponent<IDamageable>().Damage(attackDamage);
            }
        }
        if (other.GetComponent<SuicideZombie>() != null)
        {
            other.GetComponent<SuicideZombie>().damageTimer -= Time.deltaTime;
            other.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 0.5f;

            if (other.GetComponent<SuicideZombie>().damageTimer <= 0)
            {
                resetTimer(other);
                other.gameObject.GetComponent<IDamageable>().Damage(attackDamage);
            }
        }

        // In PvP, the rival's PlayerController gets the same slow and tick cycle as the enemies.
        if (other.GetComponent<PlayerController>() != null)
        {
            Debug.Log("AoE PVP DAMAGE");
            other.GetComponent<PlayerController>().speed = 0.5f;
            other.GetComponent<PlayerController>().damageTimer -= Time.deltaTime;
            if (other.GetComponent<PlayerController>().damageTimer <= 0)
            {
                resetTimer(other);
                other.gameObject.GetComponent<IDamageable>().Damage(attackDamage);
            }
        }
    }

    /// <summary>
    /// Sets every matching damageTimer to timeBetweenDamage; an object with several of these
    /// components has each one refilled.
    /// </summary>
    void resetTimer(Collider other)
    {
        if (other.GetComponent<SpiderReloaded>() != null)
        {
            other.GetComponent<SpiderReloaded>().damageTimer = timeBetweenDamage;
        }
        if (other.GetComponent<GoblinAI>() != null)
        {
            other.GetComponent<GoblinAI>().damageTimer = timeBetweenDamage;
        }
        if (other.GetComponent<Mutant>() != null)
        {
            other.GetComponent<Mutant>().damageTimer = timeBetweenDamage;
        }
        if (other.GetComponent<TrollGiant>() != null)
        {
            other.GetComponent<TrollGiant>().damageTimer = timeBetweenDamage;
        }
        if (other.GetComponent<SuicideZombie>() != null)
        {
            other.GetComponent<SuicideZombie>().damageTimer = timeBetweenDamage;
        }
        if (other.GetComponent<PlayerController>() != null)
        {
            other.GetComponent<PlayerController>().damageTimer = timeBetweenDamage;
        }
    }
}
