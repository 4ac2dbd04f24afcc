/*
 * Switches to the attack cursor when the mouse pointer enters this object's collider.
 */
using UnityEngine;

public class Attackable : MonoBehaviour
{
    private void OnMouseEnter()
    {
        CursorController.instance.SetAttackCursor();
    }
}
