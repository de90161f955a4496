/*
 * Picks a random sprite from choices in Awake, assigns it, then removes itself.
 */
using UnityEngine;

public class RandomSprite : MonoBehaviour
{

    public Sprite[] choices;
    
	// Use this for initialization
	void Awake()
	{
	 	var sprite = Utils.Random(choices);

	 	GetComponent<SpriteRenderer>().sprite = sprite;
	 
	 	Destroy(this);
	}
}
