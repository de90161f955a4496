/*
 * Asset holding a sweater's shape sprite and a set of pattern sprites.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewSweater", menuName = "LD40/Sweater", order = 1)]
public class Sweater : ScriptableObject
{
    public Sprite shape;
    public Sprite[] patterns;
}
