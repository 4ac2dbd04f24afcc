/*
 * Moves a projectile along its own forward axis each frame and resolves hits when it enters a
 * trigger. OnTriggerEnter first branches on the projectile's own tag: PlayerAttack projectiles
 * damage Enemy objects and EnemyAttack projectiles damage Player objects. PvP_Projectile then runs
 * on every hit, handling arena team tags, Shield-tagged projectiles, Enemy targets and walls.
 * Damage goes through IDamageable, and each hit spawns weaponHitEffect for one second.
 */
using Photon.Pun;
using UnityEngine;

public class RangerProjectile : MonoBehaviour
{
    public GameObject projectileObjectHit;
    public GameObject weaponHitEffect;
    public AudioClip attackSound;
    public AudioSource audioSource;
    /// <summary>
    /// Set by the creator after Instantiate; GoblinAI assigns speed 10 and its own attackDamage.
    /// Otherwise the prefab's values apply.
    /// </summary>
    public float projectileSpeed;
    public float attackDamage;

    void Start()
    {
        // Overwrites any inspector-assigned source with the AudioSource on this object.
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Translate works in local space by default, so the direction is the rotation the
        // projectile was created with; at speed 10 it covers 10 units per second.
        transform.Translate(Vector3.forward * projectileSpeed * Time.deltaTime);
    }

    private void OnTriggerEnter(Collider other)
    {
        //if projectile that has been launched has a tag of PlayerAttack it must be launched by the player
        if (this.gameObject.tag == "PlayerAttack")
        {
            // If it collides with an enemy tag
            if (other.gameObject.tag == "Enemy")
            {
                        // Damages the enemy if it implements IDamageable, spawns the effect there,
                        // and removes the projectile after 0.17 s; until then it can still enter
                        // other triggers.
                        if (other.gameObject.GetComponent<IDamageable>() != null)
                        {
                            other.gameObject.GetComponent<IDamageable>().Damage(attackDamage); //enemy takes damage
                        }



                        GameObject weaponHitEffectInstance = Instantiate(weaponHitEffect, other.transform.position, other.transform.rotation);

                        Destroy(weaponHitEffectInstance, 1);
                        Destroy(gameObject, 0.17f);
                
            }
            else if (other.transform.root != transform)
            {
                // Reached for colliders outside the projectile's hierarchy: a wall leaves an
                // impact effect for 1.5 s and ends the projectile at the end of the frame; other
                // colliders change nothing here.
                if (other.transform.tag == "Wall" || other.transform.tag == "Enemy")
                {
                    GameObject projectileObjectHitInstance = Instantiate(projectileObjectHit, transform.position, transform.rotation);
                    Destroy(projectileObjectHitInstance, 1.5f);
                    DestroyProjectile();
                }
            }
            else
            {
                // A collider in the projectile's own hierarchy only schedules removal after 4 s.
                Destroy(this.gameObject, 4f);
            }
        }

        //If projectle has a tag of EnemyAttack it means it must be shot by an enemy
        else if (this.gameObject.tag == "EnemyAttack")
        {
         

            if (other.gameObject.tag == "Player")
            {

                        // The hit sound plays on the projectile itself, which is destroyed 0.17 s
                        // later.
                        audioSource.PlayOneShot(attackSound, 0.7f);
                        if (other.gameObject.GetComponent<IDamageable>() != null)
                        {
                            other.gameObject.GetComponent<IDamageable>().Damage(attackDamage);
                        }



                        GameObject weaponHitEffectInstance = Instantiate(weaponHitEffect, other.transform.position, other.transform.rotation);

                        Destroy(weaponHitEffectInstance, 1);
                        Destroy(gameObject, 0.17f);
                
            }
            else if (other.transform.root != transform)
            {
                // Walls and Enemy objects end an enemy projectile here without damage.
                if (other.transform.tag == "Wall" || other.transform.tag == "Enemy")
                {
                    DestroyProjectile();
                }
            }
            else
            {
                // For colliders in the projectile's own hierarchy: a non-wall child of a Wall
                // parent schedules removal after 4 s, and anything else is damaged and ends the
                // projectile. The collider needs a parent here, or the tag lookup throws.
                if (other.transform.parent.tag == "Wall" && other.transform.tag != "Wall" && (other.transform.tag != "Enemy"))
                {
                    Destroy(this.gameObject, 4f);
                }
                else
                {
                    if (other.gameObject.GetComponent<IDamageable>() != null)
                    {
                        other.gameObject.GetComponent<IDamageable>().Damage(attackDamage);
                    }



                    GameObject weaponHitEffectInstance = Instantiate(weaponHitEffect, other.transform.position, other.transform.rotation);
                    Destroy(weaponHitEffectInstance, 1);
                    DestroyProjectile();
                }
            }
        }

        // Runs after either branch and for every other tag, so one trigger entry can be handled by
        // both methods.
        PvP_Projectile(other);
    }

    private void PvP_Projectile(Collider collision)
    {
      

        // A team's projectile reacts only to the other three team tags, so it never damages its
        // own team in this method. Shielded or not, the target takes damage through IDamageable
        // and the projectile is destroyed at once; the shielded path finds the damage target with
        // GetComponentInChildren.
        if (this.gameObject.tag == "PvP1")
        {
            if (collision.gameObject.tag == "PvP2" || collision.gameObject.tag == "PvP3" || collision.gameObject.tag == "PvP4")
            {
                if (collision.GetComponentInChildren<ShieldStats>() != null) //checking if enemy has a shield
                {
                    if (collision.gameObject.GetComponent<IDamageable>() != null)
                    {
                        collision.GetComponentInChildren<IDamageable>().Damage(attackDamage);
                    }


                    GameObject weaponHitEffectInstance = Instantiate(weaponHitEffect, collision.transform.position, collision.transform.rotation);
                    Destroy(weaponHitEffectInstance, 1);
                    Destroy(gameObject);
                }
                else
                {
                   
                    if (collision.gameObject.GetComponent<IDamageable>() != null)
                    {
                        
                        collision.gameObject.GetComponent<IDamageable>().Damage(attackDamage); //removes health from enemy
                    }

                        GameObject weaponHitEffectInstance = Instantiate(weaponHitEffect, collision.transform.position, collision.transform.rotation);
                        Destroy(weaponHitEffectInstance, 1); //Removes attack effect
                        Destroy(gameObject); //destroy
                }
               
            }

        }
        else if (this.gameObject.tag == "PvP2")
        {
            // Same handling as PvP1, excluding PvP2.
            if (collision.gameObject.tag == "PvP1" || collision.gameObject.tag == "PvP3" || collision.gameObject.tag == "PvP4")
            {
                if (collision.GetComponentInChildren<ShieldStats>() != null) //checking if enemy has a shield
                {
                    if (collision.gameObject.GetComponent<IDamageable>() != null)
                    {
                        collision.GetComponentInChildren<IDamageable>().Damage(attackDamage);
                    }

                    GameObject weaponHitEffectInstance = Instantiate(weaponHitEffect, collision.transform.position, collision.transform.rotation);
                    Destroy(weaponHitEffectInstance, 1);
                    Destroy(gameObject);
                }
                else
                {

                    if (collision.gameObject.GetComponent<IDamageable>() != null)
                    {
                        collision.gameObject.GetComponent<IDamageable>().Damage(attackDamage); //removes health from enemy
                    }

                    GameObject weaponHitEffectInstance = Instantiate(weaponHitEffect, collision.transform.position, collision.transform.rotation);
                    Destroy(weaponHitEffectInstance, 1); //Removes attack effect
                    Destroy(gameObject); //destroy
                }
                
            }

        }
        else if (this.gameObject.tag == "PvP3")
        {
            // Same handling, excluding PvP3.
            if (collision.gameObject.tag == "PvP1" || collision.gameObject.tag == "PvP2" || collision.gameObject.tag == "PvP4")
            {
                if (collision.GetComponentInChildren<ShieldStats>() != null) //checking if enemy has a shield
                {
                    if (collision.gameObject.GetComponent<IDamageable>() != null)
                    {
                        collision.GetComponentInChildren<IDamageable>().Damage(attackDamage);
                    }

                    GameObject weaponHitEffectInstance = Instantiate(weaponHitEffect, collision.transform.position, collision.transform.rotation);
                    Destroy(weaponHitEffectInstance, 1);
                    Destroy(gameObject);
                }
                else
                {
                   
                    if (collision.gameObject.GetComponent<IDamageable>() != null)
                    {
                        collision.gameObject.GetComponent<IDamageable>().Damage(attackDamage); //removes health from enemy
                    }

                    GameObject weaponHitEffectInstance = Instantiate(weaponHitEffect, collision.transform.position, collision.transform.rotation);
                    Destroy(weaponHitEffectInstance, 1); //Removes attack effect
                    Destroy(gameObject); //destroy
                }
                
            }

        }
        else if (this.gameObject.tag == "PvP4")
        {
            // Same handling, excluding PvP4, with a log on every trigger entry.
            Debug.Log("Projectile Hit");
            if (collision.gameObject.tag == "PvP1" || collision.gameObject.tag == "PvP2" || collision.gameObject.tag == "PvP3")
            {
                if (collision.GetComponentInChildren<ShieldStats>() != null) //checking if enemy has a shield
                {
                    if (collision.gameObject.GetComponent<IDamageable>() != null)
                    {
                        collision.GetComponentInChildren<IDamageable>().Damage(attackDamage);
                    }

                    GameObject weaponHitEffectInstance = Instantiate(weaponHitEffect, collision.transform.position, collision.transform.rotation);
                    Destroy(weaponHitEffectInstance, 1);
                    Destroy(gameObject);
                }
                else
                {
                    
                    if (collision.gameObject.GetComponent<IDamageable>() != null)
                    {
                        collision.gameObject.GetComponent<IDamageable>().Damage(attackDamage); //removes health from enemy
                    }

                    GameObject weaponHitEffectInstance = Instantiate(weaponHitEffect, collision.transform.position, collision.transform.rotation);
                    Destroy(weaponHitEffectInstance, 1); //Removes attack effect
                    Destroy(gameObject); //destroy
                }

            }

        }

        // A Shield-tagged projectile damages whatever it enters, with no check on the target's
        // tag, and is destroyed; this check runs separately from the team branches.
        if (this.gameObject.tag == "Shield")
        {
            Debug.Log("SHIELD COLLISION");
            if (collision.gameObject.GetComponent<IDamageable>() != null)
            {
                collision.gameObject.GetComponent<IDamageable>().Damage(attackDamage); //removes health from enemy
            }
            GameObject weaponHitEffectInstance = Instantiate(weaponHitEffect, collision.transform.position, collision.transform.rotation);
            Destroy(weaponHitEffectInstance, 1); //Removes attack effect
            Destroy(this.gameObject); //destroy
        }

        // Enemy hit by the projectile takes damage
        if (collision.gameObject.tag == "Enemy" && this.gameObject.tag != "PlayerAttack" && this.gameObject.tag != "EnemyAttack" && this.gameObject.tag != "Shield")
        {
            // A player's projectile has hurt the Enemy in OnTriggerEnter and a shield's just
            // above, and an enemy's leaves it unhurt; with any other tag, an Enemy it enters takes
            // damage and the projectile is removed 0.17 s later.
            if (collision.gameObject.GetComponent<IDamageable>() != null)
            {
                collision.gameObject.GetComponent<IDamageable>().Damage(attackDamage); //enemy takes damage
            }



            GameObject weaponHitEffectInstance = Instantiate(weaponHitEffect, collision.transform.position, collision.transform.rotation);

            Destroy(weaponHitEffectInstance, 1);
            Destroy(gameObject, 0.17f);

        }

        // A wall ends the projectile at the end of the frame; any other collider schedules removal
        // after 4 s, so entering any trigger ends it within 4 s.
        if (collision.gameObject.tag == "Wall")
        {
            if (collision.transform.tag == "Wall" || collision.transform.tag == "Enemy" )
            {
                DestroyProjectile();
            }
        }
        else
        {
            Destroy(gameObject, 4f);
        }
    }

    //Destroying Projectile
    void DestroyProjectile()
    {
        // Unity carries out the destruction at the end of the current frame.
        Destroy(gameObject);
    }
}
