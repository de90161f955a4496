/*
 * Treats two appearances as equal when each renderer in properties matches the other's at the same
 * index in both sprite and color; other objects use base equality.
 */
using UnityEngine;

public class Appearance : MonoBehaviour
{
    public SpriteRenderer[] properties;

    public override bool Equals(object other) {
        if (other is Appearance) {
            Appearance otherAppearance = (Appearance) other;
            for (int i = 0; i < properties.Length; i++) {
                if (properties[i].sprite != otherAppearance.properties[i].sprite) {
					return false;
                }
                if (properties[i].color != otherAppearance.properties[i].color) {
					return false;
                }
            }
            return true;
        }
        return base.Equals(other);
    }
}
