/*
 * A shared float asset that FloatReference reads when useConstant is off.
 */
using UnityEngine;

public class Variables : ScriptableObject
{
    public float float_Value;
}
