/*
 * Asset holding a gift color's display name, main color and secondary color.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewColor", menuName = "LD40/GiftColor", order = 1)]
public class GiftColor : ScriptableObject
{
    public string text;
    public Color color;
    public Color secondaryColor;
}
