/*
 * Turns PlayerInput messages into state and events: the move vector is stored for PlayerCharacter
 * to poll each frame, and dodge, use, attack and start presses raise public delegates.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

[RequireComponent(typeof(Animator))]
public class CharacterInputController : MonoBehaviour
{
    public System.Action<Vector2, Animator> DodgeAction;
    public System.Action AttackAction;
    public System.Action StartAction;
    public System.Action OnUseAction;

    public Vector2 MovementInput => movementInput;
    private Vector2 movementInput = Vector2.zero;

    private Character _character;
    private Character character
    {
        get
        {
            if (_character == null)
            {
                try
                {
                    _character = GetComponent<Character>();
                }
                catch
                {
                    _character = gameObject.AddComponent<Character>();
                }
            }

            return _character;
        }
    }

    /// <summary>
    /// The Input System PlayerInput component calls these by message name. The method names must
    /// match the action names.
    /// </summary>
    private void OnMove(InputValue value)
    {
        movementInput = value.Get<Vector2>();
    }
    private void OnDodge()
    {
        // The dodge direction is the last stored move vector, so when that is zero Movement.Dodge
        // does nothing.
        DodgeAction(movementInput, character.animator);
    }
    private void OnUse()
    {
        // Like every handler here, this calls its delegate without a null check, so a subscriber
        // must be attached before the first matching press.
        OnUseAction();
    }
    private void OnAttack()
    {
        AttackAction();
    }
    private void OnStart()
    {
        StartAction();
    }
}
