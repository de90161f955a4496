/*
 * Picks the slot under which the next gift in the pile is parented.
 */
using UnityEngine;

public class GiftPile : MonoBehaviour
{
    public Transform[] giftDefaultPositions;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Returns the first slot with no children, otherwise the slot with the fewest children, or the
	/// pile itself when no slots exist. Example: child counts 2, 1, 1 give index 1, because the
	/// strict less-than keeps the earlier slot on a tie.
	/// </summary>
	public Transform GetNextPileParent()
	{
		int smallChildCount = int.MaxValue;
		int smallChildIndex = 0;
		
		if (giftDefaultPositions.Length == 0)
		{
			return this.gameObject.transform;
		}

		for (var i = 0; i < giftDefaultPositions.Length; i++)
		{
			Transform giftTransform = giftDefaultPositions[i];

			int childCount = giftTransform.childCount;
			
			if (childCount == 0)
			{
				return giftTransform;
			}

			if (childCount < smallChildCount)
			{
				smallChildCount = childCount;
				smallChildIndex = i;
			}
		}

		return giftDefaultPositions[smallChildIndex];
	}
}
