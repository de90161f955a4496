/*
 * Tints its own sprite once from the parent Gift's color asset, or from its own random list for
 * ornaments, then removes itself.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class GiftColorScheme : MonoBehaviour
{
    public BehaviourType type;
    public Color[] random;

    private void Start()
    {
        var gift = GetComponentInParent<Gift>();
        var spriteRenderer = GetComponent<SpriteRenderer>();

        // With no Gift above it, the component returns before Destroy and stays attached, leaving
        // the sprite's color unchanged.
        if (gift == null)
        {
            return;
        }

        switch (type)
        {
            case BehaviourType.Base:
                spriteRenderer.color = gift.color.color;
                break;
            case BehaviourType.Secondary:
                spriteRenderer.color = gift.color.secondaryColor;
                break;
            case BehaviourType.Ornament:
                spriteRenderer.color = Utils.Random(random);
                break;
        }

        Destroy(this);
    }
    
    public enum BehaviourType
    {
        Base, Secondary, Ornament
    }
}
