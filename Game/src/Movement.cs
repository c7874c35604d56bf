/*
 * Moves a 2D body by setting Rigidbody2D velocity on each call and dodges with one impulse,
 * mirroring localScale on x to face the direction of travel. canMove gates both Move and Dodge,
 * and an animator passed in gets its isMoving bool and dodge trigger set to match.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(SpriteRenderer))]
public class Movement : MonoBehaviour, IMovement
{
    public bool canMove = true;
    public float movementSpeed = 2f;
    public bool canFlipDirection = true;

    /// <summary>
    /// playerMask is set here but nothing reads it.
    /// </summary>
    [SerializeField] private LayerMask playerMask;

    protected float dodgeDistence = 2f;

    private Rigidbody2D _rigidbody2D;
    public Rigidbody2D rigidbody2D
    {
        get
        {
            if (_rigidbody2D == null)
            {
                try
                {
                    _rigidbody2D = GetComponent<Rigidbody2D>();
                }
                catch
                {
                    _rigidbody2D = gameObject.AddComponent<Rigidbody2D>();
                }
            }

            return _rigidbody2D;
        }
    }

    [SerializeField] private SpriteRenderer _spriteRenderer;
    protected SpriteRenderer spriteRenderer
    {
        get
        {
            if (_spriteRenderer == null)
            {
                try
                {
                    _spriteRenderer = GetComponent<SpriteRenderer>();
                }
                catch
                {
                    _spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
                }
            }

            return _spriteRenderer;
        }
    }

    private void FlipCharactersDirection(Vector2 direction)
    {
        if (!canFlipDirection) return;

        // A zero x keeps the previous facing; because a Vector2 converts to Vector3 with z = 0,
        // both branches also set the z scale to 0.
        if (direction.x > 0)
        {
            transform.localScale = Vector2.one;
        }
        else if (direction.x < 0)
        {
            transform.localScale = new Vector2(-1, 1);
        }
    }

    public virtual void Move(Vector2 direction, Animator animator = null)
    {
        if (!canMove) return;
        if (direction == Vector2.zero)
        {
            animator?.SetBool("isMoving", false);
        }
        else
        {
            animator?.SetBool("isMoving", true);
        }

        FlipCharactersDirection(direction);
        // Normalizing keeps speed the same in every direction: input (1, 1) at movementSpeed 2
        // gives a velocity of about (1.41, 1.41), not (2, 2), and zero input stops the body.
        rigidbody2D.velocity = direction.normalized * movementSpeed;
    }

    public virtual void Dodge(Vector2 direction, Animator animator = null)
    {
        if (direction.normalized == -Vector2.zero || !canMove) return;

        // The Dodge state sets canMove back on exit, so Move is ignored until the dodge animation
        // ends.
        canMove = false;

        animator?.SetBool("isMoving", false);
        animator?.SetTrigger("dodge");

        // The impulse changes velocity by dodgeDistence divided by the body's mass, so with mass 1
        // the dodge adds 2 units per second toward the input.
        rigidbody2D.AddForce(direction.normalized * dodgeDistence, ForceMode2D.Impulse);
    }
}
