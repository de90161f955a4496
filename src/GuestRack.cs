/*
 * Lines guests up in a centered horizontal row.
 */
using UnityEngine;

public class GuestRack : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Wraps the guest in a new empty object under the rack, then lays out every child. Each child
	/// needs a Renderer somewhere beneath it.
	/// </summary>
	public void AddGuest(GameObject newGuest)
	{
		GameObject guestWrapper = new GameObject();

		guestWrapper.transform.parent = transform;
		newGuest.transform.parent = guestWrapper.transform;

		// Example: widths 1 and 2 give a total of 3.2 including one gap. The row starts at -1.6,
		// so the children sit at -1.6 and -0.4.
		float spacing = 0.2f;
		float totalw = 0;

		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject child = transform.GetChild(i).gameObject;
			
			Renderer childRenderer = child.GetComponentInChildren<Renderer>();
			
			totalw += childRenderer.bounds.size.x;
		}

		if (transform.childCount > 0)
		{
			totalw += spacing * (transform.childCount - 1);
		}

		float sw = -0.5f * totalw;

		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject child = transform.GetChild(i).gameObject;
			
			Renderer childRenderer = child.GetComponentInChildren<Renderer>();

			child.transform.localPosition = new Vector3(sw, 0, 0);

			sw += childRenderer.bounds.size.x + spacing;
		}
	}

	/// <summary>
	/// Only unparents the wrappers. They are not destroyed.
	/// </summary>
	public void Clear()
	{
		transform.DetachChildren();
	}
}
