using UnityEngine;

/// <summary>
/// What moves a unit: Pawn and PawnSimple.
/// </summary>
public interface IPawn
{
    bool EnableRotation { get; set; }

    bool IsGrounded { get; }

    float PawnPitch { get; }

    float MoveSpeed { get; }

    void Reset();

    void Stop();

    void Move();

    void Move(float speed);

    void Move(float speed, Vector3 dir);

    void SetRotation(float pitch);

    void SetRotation(Quaternion quaternion);

    void AddRotation(float pitchAdd);
}
