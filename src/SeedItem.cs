/*
 * Shows the pickup's seed sprite and adds a CircleCollider2D if none exists, so the player's
 * collision handler can detect it.
 */
using UnityEngine;

public class SeedItem : MonoBehaviour
{
    public SeedSprite seedSprite;
    public SpriteRenderer spriteRenderer;
    private void Awake()
    {
        spriteRenderer.sprite = seedSprite.sprSeed;
        if(!GetComponent<CircleCollider2D>())
        {
            gameObject.AddComponent<CircleCollider2D>();
        }
    }

    void Update()
    {
        
    }
}
