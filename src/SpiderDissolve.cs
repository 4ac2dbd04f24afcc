/*
 * Dissolves a dead spider, troll or zombie: once the enemy above this child sets startDissolving,
 * dissolveValue rises from 0 to 1 over dissolveTime seconds. The enemy removes itself a while after
 * it reaches 1.
 */
using UnityEngine;

public class SpiderDissolve : MonoBehaviour
{
    public float dissolveValue;
    public float dissolveTime = 3f;

    void Update()
    {
        if (Dissolving() && dissolveValue < 1f)
        {
            dissolveValue = Mathf.Min(1f, dissolveValue + Time.deltaTime / dissolveTime);
        }
    }

    bool Dissolving()
    {
        SpiderReloaded spider = GetComponentInParent<SpiderReloaded>();
        TrollGiant troll = GetComponentInParent<TrollGiant>();
        SuicideZombie zombie = GetComponentInParent<SuicideZombie>();
        return (spider != null && spider.startDissolving) || (troll != null && troll.startDissolving) || (zombie != null && zombie.startDissolving);
    }
}
