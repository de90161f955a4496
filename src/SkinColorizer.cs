/*
 * Draws one random color at Start and gives every listed renderer that same color, then removes
 * the component.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class SkinColorizer : MonoBehaviour
{
    public SpriteRenderer[] sprites;
    [FormerlySerializedAs("natural")] public Color[] random;
    
	void Start()
    {
        var randomSkinColor = Utils.Random(random);

        foreach (var spriteRenderer in sprites)
        {
            spriteRenderer.color = randomSkinColor;
        }
        
        Destroy(this);
    }
}
