/*
 * Moves a CharacterController across the ground plane from the Horizontal and Vertical input axes
 * each frame, and eases the character's facing toward the move direction.
 */
using UnityEngine;

public class LocalCharacterMovement : MonoBehaviour
{
    private CharacterController moveCharacter;

    public float speed = 12f;
    public float gravity = 8f;
    Vector3 moveVector = Vector3.zero;
    
     void Start()
    {
        if (GetComponent<CharacterController>())
        {
            moveCharacter = GetComponent<CharacterController>();
        }
        else
        {
            Debug.LogError("No CharacterController attached");
        }
    }
    void Update()
    {
        Move();
    }
    void Move()
    {
        // Axes in the range -1 to 1 times speed give units per second; full right input at speed
        // 12 moves 12 units per second along x.
        moveVector = new Vector3(Input.GetAxis("Horizontal") * speed, 0, Input.GetAxis("Vertical") * speed);

        moveCharacter.Move(moveVector * Time.deltaTime);

        if (moveVector.magnitude < 0.01) { return; } // prevent normalize error

        // Slerp covers 30% of the remaining angle each frame, so turning speed depends on frame
        // rate.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(moveVector), 0.3f);
    }
}
