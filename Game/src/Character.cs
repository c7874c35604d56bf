/*
 * Holds the components a character needs on one GameObject and hands out its Animator, Movement
 * and CharacterHealth through properties that fetch each component once and cache it.
 * PlayerCharacter builds on these, and CharacterCombat reaches the animator through them. The
 * RequireComponent attributes make the editor add any missing listed component when Character is
 * added.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Movement))]
[RequireComponent(typeof(CharacterHealth))]
[RequireComponent(typeof(CharacterCombat))]
public class Character : MonoBehaviour
{
    [SerializeField] private Animator _animator;
    public Animator animator
    {
        get
        {
            // Unity's overloaded == treats a destroyed or unassigned component as null, so the
            // lookup reruns on the next access; a reference set in the Inspector is returned as
            // is.
            if (_animator == null)
            {
                try
                {
                    _animator = GetComponent<Animator>();
                }
                catch
                {
                    _animator = gameObject.AddComponent<Animator>();
                }
            }

            return _animator;
        }
    }

    [SerializeField] private Movement _movement;
    protected Movement movement
    {
        get
        {
            if (_movement == null)
            {
                try
                {
                    _movement = GetComponent<Movement>();
                }
                catch
                {
                    _movement = gameObject.AddComponent<Movement>();
                }
            }

            return _movement;
        }
    }

    [SerializeField] private CharacterHealth _health;
    public CharacterHealth health
    {
        get
        {
            if (_health == null)
            {
                try
                {
                    _health = GetComponent<CharacterHealth>();
                }
                catch
                {
                    _health = gameObject.AddComponent<CharacterHealth>();
                }
            }

            return _health;
        }
    }

}
