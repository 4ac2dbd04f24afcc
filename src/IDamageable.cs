/*
 * Anything that can take a hit: EnemyHealth, PlayerStats and ShieldStats. Attacks find it with
 * GetComponent<IDamageable>() and pass the damage they deal.
 */
public interface IDamageable
{
    void Damage(float damage);
}
