/*
 * Yields a float that is either a fixed constant or the float_Value of a shared Variables asset,
 * chosen by useConstant, which defaults to the constant.
 */
using UnityEngine;
 
[System.Serializable]
public class FloatReference : ScriptableObject
{
    public float constantValue; 
    public Variables Variable; 
    public bool useConstant = true; 

    public float Value
    {
        get
        {
            if (!useConstant)
            {
                return Variable.float_Value;
            }
            else
            {
                return constantValue;
            }
            
        }
    }
}
