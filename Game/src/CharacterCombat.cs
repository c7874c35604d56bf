/*
 * Links Combat's hitbox to player input: Awake subscribes to the attack event, and each attack
 * press fires the animator's attack trigger.
 */
using UnityEngine;

[RequireComponent(typeof(Character))]
public class CharacterCombat : Combat
{

    private PlayerCharacter _character;
    private PlayerCharacter character
    {
        get
        {
            if (_character == null)
            {
                try
                {
                    _character = GetComponent<PlayerCharacter>();
                }
                catch
                {
                    _character = gameObject.AddComponent<PlayerCharacter>();
                }
            }

            return _character;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // PlayerCharacter creates the controller on its first access and caches it, so this
        // subscription and PlayerCharacter's own reach one controller whatever the Awake order.
        character.inputController.AttackAction += Attack;
    }
    private void Attack()
    {
        character.animator.SetTrigger("attack");
    }
}
