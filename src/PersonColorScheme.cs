/*
 * Tints its own sprite at Start from the Person above it. Natural always draws from its own random
 * list. Gifting uses the person's giftingColor for SingleColor givers and the random list
 * otherwise. Primary and Secondary use preferredColors entries 0 and 1, the second through its
 * secondary color. Unlike the gift variant, this component stays attached.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[RequireComponent(typeof(SpriteRenderer))]
public class PersonColorScheme : MonoBehaviour
{
    public BehaviourType type;
    /// <summary>
    /// FormerlySerializedAs keeps colors saved under the old field name "natural".
    /// </summary>
    [FormerlySerializedAs("natural")] public Color[] random;

    void Start()
    {
        // Found through the parent chain, which includes this object itself.
        var person = GetComponentInParent<Person>();
        var spriteRenderer = GetComponent<SpriteRenderer>();
        
        switch (type)
        {
            case BehaviourType.Natural:
                spriteRenderer.color = Utils.Random(random);
                break;
            case BehaviourType.Gifting:
                if (person.giftingBehaviour == Person.GiftingBehaviour.SingleColor)
                {
                    spriteRenderer.color = person.giftingColor.color;
                }
                else
                {
                    spriteRenderer.color = Utils.Random(random);
                }
                break;
            case BehaviourType.Primary:
                spriteRenderer.color = person.preferredColors[0].color;
                break;
            case BehaviourType.Secondary:
                spriteRenderer.color = person.preferredColors[1].secondaryColor;
                break;
            default:
                break;
        }
    }
    
    public enum BehaviourType
    {
        Primary, Secondary, Gifting, Natural
    }
}
