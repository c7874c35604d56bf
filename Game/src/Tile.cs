using UnityEngine;

/// <summary>
/// Turn a tile into a randomly sprited tile
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class Tile : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Access to the sprite renderer on this object
    /// </summary>
    private SpriteRenderer spriteRenderer;

    /// <summary>
    /// Access to all possible sprites that may be chosen from
    /// </summary>
    [SerializeField]
    private Sprite[] sprites;
    #endregion

    #region Custom Methods

    /// <summary>
    /// Picks a random sprite from the list of available sprites in this unit
    /// </summary>
    private void InitializeRandomSprite()
    {
        //Prevents the root tile from initializing itself from throwing and exception
        if (sprites == null)
        {
            // With no sprites assigned, the renderer keeps its current sprite.
            return;
        }

        // This is UnityEngine.Random. Its integer Range excludes the max, giving 0 to Length-1. An
        // empty array yields 0 and the index throws.
        spriteRenderer.sprite = sprites[Random.Range(0, sprites.Length)];
    }
    #endregion

    #region Unity Messages
    protected virtual void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Start runs after Awake, so spriteRenderer is set before use.
    /// </summary>
    protected virtual void Start()
    {
        InitializeRandomSprite();
    }
    #endregion
}
