/*
 * Makes one CursorController reachable through instance and switches the system cursor to
 * attackCursor. This happens either when the per-frame mouse raycast from the main camera hits a
 * collider with an Attackable component, or when Attackable's OnMouseEnter calls in.
 */
using UnityEngine;

public class CursorController : MonoBehaviour
{
    //Singleton of function we will use.
    public static CursorController instance { get; private set; }

    /// This is the cursor shown when the mouse is over something attackable.
    [SerializeField] private Texture2D attackCursor;

    private void Awake()
    {
        /// Initialize our singleton.
        instance = this;
    }

    void Start()
    {
    }

    void Update()
    {
        /// Find our mouse raycast that will tell us if what we are looking at has the attackable script component.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),
                            out RaycastHit raycastHit, Mathf.Infinity))
        {
            // Only the nearest collider the ray hits is checked, so anything in front of an
            // Attackable stops the cursor from changing.
            if (raycastHit.collider.GetComponent<Attackable>() != null)
            {
                /// If we are looking at what we have specified to be attackable, display the Attack Cursor.
                SetAttackCursor();
            }
        }
    }

    public void SetAttackCursor()
    {
        // A hotspot of Vector2.zero makes the top-left corner of the texture the click point.
        Cursor.SetCursor(attackCursor, Vector2.zero, CursorMode.Auto);
    }
}
