/*
 * Moves a CharacterController with SimpleMove, which supplies gravity itself, from a world-space
 * direction and speed set by Move. On each frame that the position changed at all, OnMoveDelta
 * gets the offset since the last report. Rotation is stored as a yaw and applied directly to the
 * transform.
 */
using System;
using UnityEngine;

public class PawnSimple : MonoBehaviour, IPawn
{
    public bool EnableRotation { get; set; }

    public bool IsGrounded
    {
        get
        {
            if (controller)
            {
                return controller.isGrounded;
            }
            return false;
        }
    }

    public float moveSpeed;

    public float PawnPitch
    {
        get
        {
            return pawnPitch;
        }
    }

    public float MoveSpeed
    {
        get
        {
            return moveSpeed;
        }
    }

    public float pawnPitch;

    public CharacterController controller;
	public Action<Vector3> OnMoveDelta;
	
    void Awake()
    {
        controller = GetComponent<CharacterController>();

        pawnPitch = transform.eulerAngles.y;
        // Rotation is on by default here, unlike Pawn.
        EnableRotation = true;
    }

    public Vector3 movingDir = Vector3.zero;
    public Vector3 lastPos = Vector3.zero;
	public Vector3 offsetDelta = Vector3.zero;

    void Update()
    { 
		// SimpleMove takes a speed in units per second and ignores the y part.
		controller.SimpleMove(movingDir * moveSpeed);
		offsetDelta = transform.position - lastPos;
		if (offsetDelta.magnitude > 0f)
		{
			if (OnMoveDelta != null)
			{
				OnMoveDelta(offsetDelta);
			}
			
			lastPos = transform.position;
		}
    }

    #region ICharacterController方法
    public void Reset()
    {
        moveSpeed = 0.0f;
        // Reset zeroes the stored yaw but does not turn the transform.
        pawnPitch = 0.0f;
        movingDir = Vector3.zero;
        lastPos = transform.position;
    }

    public void Stop()
    {
        movingDir = Vector3.zero;
        moveSpeed = 0.0f;
    }

    public void Move()
    {
        Move(moveSpeed);
    }

    public void Move(float speed)
    {
        // The facing is captured at call time, so later turns do not change the direction until
        // Move is called again.
        Move(speed, this.transform.forward);
    }


    public void Move(float speed, Vector3 dir)
    {
        moveSpeed = speed;
        movingDir = dir;
    }
    


    public void SetRotation(float pitch)
    {
        if (!EnableRotation)
        {
            return;
        }
        pawnPitch = Mathf.Repeat(pitch, 360);
        transform.rotation = Quaternion.Euler(0, pawnPitch, 0);
    }

    public void SetRotation(Quaternion quaternion)
    {
        if (!EnableRotation)
        {
            return;
        }
        transform.rotation = quaternion;
    }

    public void AddRotation(float pitchAdd) 
    {
        SetRotation(pawnPitch + pitchAdd);
    }
    #endregion
}
