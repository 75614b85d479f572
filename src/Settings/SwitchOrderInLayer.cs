/*
 * Sets the referenced SpriteRenderer's sortingOrder to the value passed in.
 */
using UnityEngine;

public class SwitchOrderInLayer : MonoBehaviour
{
	public SpriteRenderer sr;

	void ChangeOrder(int order)
	{
		sr.sortingOrder = order;
	}
}
