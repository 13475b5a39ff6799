/*
 * Moves a CharacterController each frame from a yaw, a local direction, a speed and a vertical
 * fall speed, and applies its own gravity while airborne. The other methods only set these fields;
 * Update turns them into motion through OnMove. It then reports position change through
 * OnMoveDelta and collision changes through OnCollisionChanged.
 */
using System;
using UnityEngine;

public class Pawn : MonoBehaviour, IPawn
{
    /// <summary>
    /// Starts false, and nothing here sets it, so SetRotation does nothing until a caller enables
    /// it.
    /// </summary>
    public bool EnableRotation { get; set; }

    public bool useGravity;
    public float fallSpeed;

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

    public float gravity;//重力

    public CharacterController controller;

    public CollisionFlags moveFlags = CollisionFlags.None;

    public Action<Vector3> OnMoveDelta;
    public Action<CollisionFlags> OnCollisionChanged;

    Vector3 offsetDelta;

    void Awake()
    {
        controller = GetComponent<CharacterController>();

        pawnPitch = transform.eulerAngles.y;
    }

    /// <summary>
    /// True after a move with no horizontal part; the next Move call then runs Reset first, which
    /// restores the gravity defaults and also zeroes pawnPitch.
    /// </summary>
    public bool isFreezen = true;        //是否冻结
	Vector3 moveDelta;

    public Vector3 movingDir = Vector3.zero;
    public Vector3 lastPos = Vector3.zero;


	void Update()
	{
		OnMove ();
        offsetDelta = transform.position - lastPos;
        // A jump of over 500 units is treated as a teleport and dropped, while a change between 1
        // and 500 fires the event. Under 1, lastPos is kept so small steps add up: 0.3 per frame
        // fires on the fourth frame with about 1.2.
        if (Mathf.Abs( offsetDelta.magnitude) > 500f)
        {
            //异常：角色位移过大 - 修正（忽略）
            lastPos = transform.position;
        }
        else if (Mathf.Abs(offsetDelta.magnitude) > 1f)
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
        fallSpeed = 0.0f;
        gravity = 9.8f;
        moveSpeed = 0.0f;
        useGravity = true;
        pawnPitch = 0.0f;
        movingDir = Vector3.zero;
        lastPos = transform.position;
    }
    
    public void Freeze()
    {
        fallSpeed = 0;
        gravity = 0;
        moveSpeed = 0;

    }

    public void Stop()
    {
        movingDir = Vector3.zero;
        moveSpeed = 0.0f;
    }

    public void FloatMove()
    {
        fallSpeed = 0;
        gravity = 0;
    }

    public void Fall(float fSpeed = 0)
    {
        fallSpeed = fSpeed;
        gravity = 9.8f;
    }

    public void Move()
    {
        Move(moveSpeed);
    }

    public void Move(float speed)
    {
        Move(speed, Vector3.forward);
    }
      

    public void Move(float speed, Vector3 dir)
    {
        if(isFreezen)
        {
            Reset();
        }

        moveSpeed = speed;
        movingDir = dir;
    }

    public void Jump(float jumpSpeed)
    {
        fallSpeed = jumpSpeed * 1.5f;
        // Jump uses twice the 9.8 gravity set by Fall and Reset.
        gravity = 19.6f;
    }

    public void Jump(float s, float g)
    {
        fallSpeed = s;
        gravity = g;
    }

    private void OnMove()
    {
        if (controller == null)
        {
        return;
        }

        // The direction is rotated by the yaw; at pawnPitch 90, forward and speed 2 give (2, 0,
        // 0). Its y part is then replaced by fallSpeed.
        moveDelta = Quaternion.Euler(0, pawnPitch, 0) * movingDir * moveSpeed;
        moveDelta.y = fallSpeed;

        if (moveDelta != Vector3.zero)
        {
            isFreezen = (moveDelta.x == 0 && moveDelta.z == 0);
            var flag = controller.Move(moveDelta * Time.deltaTime);
            // The event fires only when the flags differ from those of the last move.
            if (flag != moveFlags)
            {
                moveFlags = flag;
                if (OnCollisionChanged != null)
                {
                    OnCollisionChanged(moveFlags);
                }
            }
        }
        //重力下坠
        if (!IsGrounded && useGravity)
        {
            // IsGrounded reflects the Move just made; while airborne the fall speed drops by
            // gravity each second, and on the ground it resets.
            fallSpeed -= gravity * Time.deltaTime;
        }
        else
        {
            fallSpeed = 0.0f;
        }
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
        // pawnPitch is left as it was, so OnMove and AddRotation still use the old yaw.
        transform.rotation = quaternion;
    }

    public void AddRotation(float pitchAdd) 
    {
        SetRotation(pawnPitch + pitchAdd);
    }
    #endregion
}
