/*
 * Applies damage, knockback, stuns and one-time consumption for a hitbox collider, choosing its
 * role from its own GameObject tag. OnTriggerEnter passes each contact to three branches in turn.
 * Their tags do not overlap, so at most one acts: PlayerAttack hits Enemy objects, PvP1 to PvP4
 * hit opposing teams or enemies, and EnemyAttack, BossAttack and ZombieAttack hit players and
 * shields. Damage always goes through the target's IDamageable and knockback through its
 * Rigidbody. Destroy(this) removes only this component, and Unity defers it, so code after it in
 * the same call still runs.
 */
using UnityEngine;

public class PlayerAttack : MonoBehaviour
{
    /// <summary>
    /// Most branches set this per hit; the player-versus-player path reads whatever value is
    /// stored, either from the inspector or from an earlier hit on this component.
    /// </summary>
    public float attackDamage;
    /// <summary>
    /// Must carry Mutant and EnemyHealth components when a BossAttack hitbox reaches an unshielded
    /// target.
    /// </summary>
    public GameObject bossObject;

    void OnTriggerEnter(Collider other)
    {
        // All three are tried for every contact, and each does nothing unless this object's tag
        // belongs to its group.
        PlayerAttackLogic(other);
        MonsterAttackLogic(other);
        PvPAttackLogic(other);
    }

    void PlayerAttackLogic(Collider other)
    {
        if (gameObject.tag == "PlayerAttack")
        {
            if (other.gameObject.tag == "Enemy")
            {
                // Every stun-capable enemy type present on the target is flagged; targets with
                // none of the three are still damaged.
                if (other.GetComponent<SpiderReloaded>() != null)
                {
                    other.GetComponent<SpiderReloaded>().isStunned = true;
                }
                if (other.GetComponent<GoblinAI>() != null)
                {
                    other.GetComponent<GoblinAI>().isStunned = true; ;
                }
                if (other.GetComponent<TrollGiant>() != null)
                {
                    other.GetComponent<TrollGiant>().isStunned = true;
                }
                // The integer overload of Random.Range excludes the upper bound, so damage is 20
                // to 24.
                attackDamage = Random.Range(20, 25);
                int eKnockBackForce = 2;
                if (other.GetComponent<Rigidbody>() != null)
                {
                    // A kinematic Rigidbody ignores AddForce, so it is made dynamic before the
                    // push.
                    other.GetComponent<Rigidbody>().isKinematic = false;
                }

                // This vector runs from target to hitbox and is negated below so the impulse
                // pushes away. It is not normalized, so a target 3 units away gets an impulse of
                // 6.
                Vector3 eKnockBackDirection = transform.position - other.transform.position;
                if (other.GetComponent<Rigidbody>() != null)
                {
                    other.GetComponent<Rigidbody>().AddForce(-eKnockBackDirection * eKnockBackForce, ForceMode.Impulse);
                }

                // Objects without IDamageable are still stunned and pushed but lose no health.
                if (other.gameObject.GetComponent<IDamageable>() != null)
                {
                    other.gameObject.GetComponent<IDamageable>().Damage(attackDamage);
                }

                // The hitbox is used up after its first enemy hit; contacts with other tags leave
                // it active.
                Destroy(this);

            }

        }
    }

    /// <summary>
    /// Each block names the three opposing team tags for its own team; a same-team contact matches
    /// nothing and is ignored.
    /// </summary>
    void PvPAttackLogic(Collider other) 
    {
        if (gameObject.tag == "PvP1") { 
            if (other.gameObject.tag == "PvP2" || other.gameObject.tag == "PvP3" || other.gameObject.tag == "PvP4") 
            {
                // Player-versus-player hits go through EnemyAttackLogic with the stored
                // attackDamage.
                EnemyAttackLogic(other);
            }
            // Against monsters, a PvP hitbox stuns spiders and goblins but not TrollGiant, and
            // deals a flat 5 damage with knockback force 2.
            if (other.gameObject.tag == "Enemy") 
            {
                if (other.GetComponent<SpiderReloaded>() != null)
                {
                    other.GetComponent<SpiderReloaded>().isStunned = true;
                }
                if (other.GetComponent<GoblinAI>() != null)
                {
                    other.GetComponent<GoblinAI>().isStunned = true; ;
                }
                attackDamage = 5;
                int eKnockBackForce = 2;
                if (other.GetComponent<Rigidbody>() != null)
                {
                    other.GetComponent<Rigidbody>().isKinematic = false;
                }

                Vector3 eKnockBackDirection = transform.position - other.transform.position;
                if (other.GetComponent<Rigidbody>() != null)
                {
                    other.GetComponent<Rigidbody>().AddForce(-eKnockBackDirection * eKnockBackForce, ForceMode.Impulse);
                }

                if (other.gameObject.GetComponent<IDamageable>() != null)
                {
                    other.gameObject.GetComponent<IDamageable>().Damage(attackDamage);
                }

                Destroy(this);

            }
        }

        // The PvP2, PvP3 and PvP4 blocks repeat the PvP1 steps, changing only which tags count as
        // opponents.
        if (gameObject.tag == "PvP2") 
        {
            if (other.gameObject.tag == "PvP1" || other.gameObject.tag == "PvP3" || other.gameObject.tag == "PvP4") 
            {
                EnemyAttackLogic(other);
            }
            if (other.gameObject.tag == "Enemy") 
            {
                if (other.GetComponent<SpiderReloaded>() != null) 
                {
                    other.GetComponent<SpiderReloaded>().isStunned = true;
                }
                if (other.GetComponent<GoblinAI>() != null) 
                {
                    other.GetComponent<GoblinAI>().isStunned = true; ;
                }
                attackDamage = 5;
                int eKnockBackForce = 2;
                if (other.GetComponent<Rigidbody>() != null)
                {
                    other.GetComponent<Rigidbody>().isKinematic = false;
                }

                Vector3 eKnockBackDirection = transform.position - other.transform.position;
                if (other.GetComponent<Rigidbody>() != null)
                {
                    other.GetComponent<Rigidbody>().AddForce(-eKnockBackDirection * eKnockBackForce, ForceMode.Impulse);
                }

                if (other.gameObject.GetComponent<IDamageable>() != null)
                {
                    other.gameObject.GetComponent<IDamageable>().Damage(attackDamage);
                }

                Destroy(this);

            }
        }

        if (gameObject.tag == "PvP3") {
            if (other.gameObject.tag == "PvP1" || other.gameObject.tag == "PvP2" || other.gameObject.tag == "PvP4") {
                EnemyAttackLogic(other);
            }
            if (other.gameObject.tag == "Enemy")
            {
                if (other.GetComponent<SpiderReloaded>() != null)
                {
                    other.GetComponent<SpiderReloaded>().isStunned = true;
                }
                if (other.GetComponent<GoblinAI>() != null)
                {
                    other.GetComponent<GoblinAI>().isStunned = true; ;
                }
                attackDamage = 5;
                int eKnockBackForce = 2;
                if (other.GetComponent<Rigidbody>() != null)
                {
                    other.GetComponent<Rigidbody>().isKinematic = false;
                }

                Vector3 eKnockBackDirection = transform.position - other.transform.position;
                if (other.GetComponent<Rigidbody>() != null)
                {
                    other.GetComponent<Rigidbody>().AddForce(-eKnockBackDirection * eKnockBackForce, ForceMode.Impulse);
                }

                if (other.gameObject.GetComponent<IDamageable>() != null)
                {
                    other.gameObject.GetComponent<IDamageable>().Damage(attackDamage);
                }

                Destroy(this);

            }
        }

        if (gameObject.tag == "PvP4") {
            if (other.gameObject.tag == "PvP1" || other.gameObject.tag == "PvP2" || other.gameObject.tag == "PvP3") {
                EnemyAttackLogic(other);
            }
            if (other.gameObject.tag == "Enemy")
            {
                if (other.GetComponent<SpiderReloaded>() != null)
                {
                    other.GetComponent<SpiderReloaded>().isStunned = true;
                }
                if (other.GetComponent<GoblinAI>() != null)
                {
                    other.GetComponent<GoblinAI>().isStunned = true; ;
                }
                attackDamage = 5;
                int eKnockBackForce = 2;
                if (other.GetComponent<Rigidbody>() != null)
                {
                    other.GetComponent<Rigidbody>().isKinematic = false;
                }

                Vector3 eKnockBackDirection = transform.position - other.transform.position;
                if (other.GetComponent<Rigidbody>() != null)
                {
                    other.GetComponent<Rigidbody>().AddForce(-eKnockBackDirection * eKnockBackForce, ForceMode.Impulse);
                }

                if (other.gameObject.GetComponent<IDamageable>() != null)
                {
                    other.gameObject.GetComponent<IDamageable>().Damage(attackDamage);
                }

                Destroy(this);

            }
        }
    }

    void MonsterAttackLogic(Collider other)
    {
        if (gameObject.tag == "EnemyAttack" || gameObject.tag == "BossAttack")
        {
            // Shield-tagged colliders are valid targets alongside players of any team.
            if (other.gameObject.tag == "Player" || other.gameObject.tag == "Shield" || other.gameObject.tag == "PvP1" || other.gameObject.tag == "PvP2" || other.gameObject.tag == "PvP3" || other.gameObject.tag == "PvP4")
            {
                // Fixed 5 damage. Knockback of 3000 per unit of distance pushes the target away
                // from the hitbox; for example, 0.5 units apart gives an impulse of 1500.
                attackDamage = 5;
                int knockBackForce = 3000;
                Vector3 knockBackDirection = transform.position - other.transform.position;
                if (other.GetComponent<Rigidbody>() != null)
                {
                    other.GetComponent<Rigidbody>().AddForce(-knockBackDirection * knockBackForce, ForceMode.Impulse);
                }

                if (gameObject.tag == "BossAttack")
                {
                    // ShieldStats on the target itself sends the hit to the shield path below. A
                    // target with ShieldStats only on a child passes neither check and takes no
                    // damage from a boss hit.
                    if (other.GetComponent<ShieldStats>() == null)
                    {
                        if (other.GetComponentInChildren<ShieldStats>() == null)
                        {
                            // Requires PlayerStats on the target. When the boss's EnemyHealth is 0
                            // or less and the player's HP is at most the Mutant's tackleDamage, HP
                            // is set to 2 instead of applying damage; for example, HP 10,
                            // tackleDamage 15 and boss health 0 give HP 2. The != 2 test means a
                            // player already at 2 is not clamped again and takes normal damage.
                            if (other.GetComponent<PlayerStats>().currentHP <= bossObject.GetComponent<Mutant>().tackleDamage && other.GetComponent<PlayerStats>().currentHP != 2 && bossObject.GetComponent<EnemyHealth>().enemyHealth <= 0) 
                            {
                                other.GetComponent<PlayerStats>().currentHP = 2;
                            }
                            else if (other.GetComponent<IDamageable>() != null)
                            {
                                other.gameObject.GetComponent<IDamageable>().Damage(attackDamage);
                            }
                        }
                    }
                    else 
                    {
                        Debug.Log("SHIELD HIT");
                        // Because destruction is deferred, the shield still takes the damage below
                        // in this same call.
                        Destroy(this);
                        if (other.GetComponent<IDamageable>() != null)
                        {
                            other.gameObject.GetComponent<IDamageable>().Damage(attackDamage);
                        }
                    }
                }
                else 
                {
                    if (other.GetComponent<IDamageable>() != null)
                    {
                        other.gameObject.GetComponent<IDamageable>().Damage(attackDamage);
                    }
                }



            }

            // This runs after any contact in this tag group, target or not, so these hitboxes are
            // spent on their first trigger enter.
            Destroy(this);
        }
        if (gameObject.tag == "ZombieAttack")
        {
            if (other.gameObject.tag == "Player" || other.gameObject.tag == "Shield" || other.gameObject.tag == "PvP1" || other.gameObject.tag == "PvP2" || other.gameObject.tag == "PvP3" || other.gameObject.tag == "PvP4")
            {
                // Zombie hits deal 30 damage with the same 3000 knockback as other monster hits.
                attackDamage = 30;
                int knockBackForce = 3000;
                Vector3 knockBackDirection = transform.position - other.transform.position;
                if (other.GetComponent<Rigidbody>() != null)
                {
                    other.GetComponent<Rigidbody>().AddForce(-knockBackDirection * knockBackForce, ForceMode.Impulse);
                }

                if (gameObject.tag == "BossAttack")
                {
                    if (other.GetComponent<ShieldStats>() == null)
                    {
                        if (other.GetComponentInChildren<ShieldStats>() == null)
                        {
                            if (other.GetComponent<PlayerStats>().currentHP <= bossObject.GetComponent<Mutant>().tackleDamage && other.GetComponent<PlayerStats>().currentHP != 2 && bossObject.GetComponent<EnemyHealth>().enemyHealth <= 0)
                            {
                                other.GetComponent<PlayerStats>().currentHP = 2;
                            }
                            else 
                            {
                                if (other.GetComponent<IDamageable>() != null)
                                {
                                    other.gameObject.GetComponent<IDamageable>().Damage(attackDamage);
                                }
                                Destroy(this);
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("SHIELD HIT");
                        Destroy(this);
                        if (other.GetComponent<IDamageable>() != null)
                        {
                            other.gameObject.GetComponent<IDamageable>().Damage(attackDamage);
                        }
                    }
                }
                else
                {
                    if (other.GetComponent<IDamageable>() != null)
                    {
                        other.gameObject.GetComponent<IDamageable>().Damage(attackDamage);
                    }
                    Destroy(this);
                }
            }

            // As with the other monster attacks, the first contact of any kind uses up the hitbox.
            Destroy(this);
        }
    }
    /// <summary>
    /// Handles a hit on an opposing PvP player. The impulse pushes the target away from the hitbox,
    /// scaled by 3000 and not normalized, and damage uses the stored attackDamage. A target
    /// with ShieldStats on itself takes the damage and consumes this component. A target without it
    /// is damaged only if no child has ShieldStats, and the component stays, so it can hit again on
    /// a later trigger enter.
    /// </summary>
    void EnemyAttackLogic(Collider other) 
    {
        int knockBackForce = 3000;
        Vector3 knockBackDirection = transform.position - other.transform.position;
        if (other.GetComponent<Rigidbody>() != null)
        {
            other.GetComponent<Rigidbody>().AddForce(-knockBackDirection * knockBackForce, ForceMode.Impulse);
        }

        Debug.Log("DEALING PVP DAMAGE");
        if (other.GetComponent<ShieldStats>() == null)
        {
            if (other.GetComponentInChildren<ShieldStats>() == null && other.GetComponent<IDamageable>() != null)
            {
                other.gameObject.GetComponent<IDamageable>().Damage(attackDamage);
            }
        }
        else
        {
            if (other.GetComponent<IDamageable>() != null)
            {
                other.gameObject.GetComponent<IDamageable>().Damage(attackDamage);
            }
            Destroy(this);
        }
    }
}
