/*
 * Dissolves the dead mutant boss: once the Mutant above this child sets startDissolving,
 * dissolveValue rises from 0 to 1 over dissolveTime seconds.
 */
using UnityEngine;

public class BossDissolve : MonoBehaviour
{
    public float dissolveValue;
    public float dissolveTime = 3f;

    void Update()
    {
        if (GetComponentInParent<Mutant>().startDissolving && dissolveValue < 1f)
        {
            dissolveValue = Mathf.Min(1f, dissolveValue + Time.deltaTime / dissolveTime);
        }
    }
}
