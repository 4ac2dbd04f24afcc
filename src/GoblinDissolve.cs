/*
 * Dissolves a dead goblin: once the GoblinAI above this child sets startDissolving, dissolveValue
 * rises from 0 to 1 over dissolveTime seconds.
 */
using UnityEngine;

public class GoblinDissolve : MonoBehaviour
{
    public float dissolveValue;
    public float dissolveTime = 3f;

    void Update()
    {
        if (GetComponentInParent<GoblinAI>().startDissolving && dissolveValue < 1f)
        {
            dissolveValue = Mathf.Min(1f, dissolveValue + Time.deltaTime / dissolveTime);
        }
    }
}
