using UnityEngine;

/// <summary>
/// Handles Player Movement
/// </summary>
internal interface IMovement 
{
    /// <summary>
    /// The Animator arrives with each call, so implementers animate whichever one the caller
    /// passes.
    /// </summary>
    void Move(Vector2 direction, Animator animator);
    void Dodge(Vector2 direction, Animator animator);
}
