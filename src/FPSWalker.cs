using System;
using UnityEngine;

[RequireComponent(typeof (CharacterController))]
[Serializable]
public class FPSWalker : MonoBehaviour
{
    public float speed = 6f;
    public float jumpSpeed = 8f;
    public float gravity = 20f;
    private Vector3 moveDirection = Vector3.zero;
    
    private bool grounded = false;

    /// <summary>
    /// Input is read only while grounded, so the direction is kept in the air while gravity pulls
    /// down at 20 units per second squared.
    /// </summary>
    public virtual void  FixedUpdate ()
    {
        if (grounded)
        {
            // We are grounded, so recalculate movedirection directly from axes

            moveDirection = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));

            moveDirection = transform.TransformDirection(moveDirection);
            moveDirection *= speed;
            
            if (Input.GetButton("Jump"))
            {
                // A jump speed of 8 against gravity of 20 reaches its peak after 0.4 seconds.
                moveDirection.y = jumpSpeed;
            }
        }

        // Apply gravity
        moveDirection.y = moveDirection.y - (gravity * Time.deltaTime);

        // Move the controller, and set grounded true or false depending on whether we're standing on something
        CollisionFlags flags = GetComponent<CharacterController> ().Move (moveDirection * Time.deltaTime);
        // grounded comes from this move's collisions and decides whether input is read on the next
        // step.
        grounded = (flags & CollisionFlags.CollidedBelow) != 0;
    }

    public virtual void Main()
    {
    }
}
