/*
 * Converts Animator parameter names to integer hashes once in Awake, so other code can set those
 * parameters by int; each field stays 0 until Awake runs.
 */
using UnityEngine;

public class AnimationHash : MonoBehaviour
{
    public int Speed;
    public int TurnAngle;
    public int Attack;
    public int Dead;

    void Awake()
    {
        Speed = Animator.StringToHash("Speed");
        TurnAngle = Animator.StringToHash("TurnAngle");
        Attack = Animator.StringToHash("Attack");
        Dead = Animator.StringToHash("Dead");
    }
}
