/*
 * Counts consecutive true events passed to RightArrowClick, and any false event resets the count.
 * The twentieth true event calls Item_StoryMode.UnlockNewItem and removes the component.
 */
using UnityEngine;

public class Item_Story1_6 : MonoBehaviour
{
	public int rightClickTimes = 0;

	public void RightArrowClick(object ev)
	{
		bool rightArrow = (bool)ev;

		if (rightArrow == false)
		{
			rightClickTimes = 0;
			return;
		}
		
		if (++rightClickTimes == 20)
		{
			Item_StoryMode.UnlockNewItem();
			DestroyImmediate(this);
		}
	}

}
