/*
 * Editor-creatable asset holding two sprite arrays, expressions and heads.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewFace", menuName = "LD40/Face", order = 1)]
public class Face : ScriptableObject
{
    public Sprite[] expressions;
    public Sprite[] heads;

}
