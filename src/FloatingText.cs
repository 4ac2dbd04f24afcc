/*
 * Turns a world-space damage TextMesh to face the same way as the main camera each frame, and
 * destroys the object destroyTime seconds after Start.
 */
using UnityEngine;

/// <summary>
/// This is a "reusable" script that we wanted to use to pop off a amount of damage that player's did to enemies and vice versa.
/// </summary>
public class FloatingText : MonoBehaviour
{
    public float destroyTime;
    public TextMesh damageDisplay;
    public Color textColor;

    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject, destroyTime);
    }

    // Update is called once per frame
    void Update()
    {
        // The destroy time was fixed when Start ran, so counting this field down does not change
        // when the object is removed.
        destroyTime -= Time.deltaTime;
        // The target point is one unit along the camera's forward direction and the up vector
        // comes from the camera, so the text stays parallel to the screen instead of turning
        // toward the camera's position.
        transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward,
            Camera.main.transform.rotation * Vector3.up);
    }

}
