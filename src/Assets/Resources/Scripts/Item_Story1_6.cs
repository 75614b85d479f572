using UnityEngine;

public class Item_Story1_6 : MonoBehaviour
{
	public int rightClickTimes = 0;

	public void RightArrowClick(object ev)
	{
		bool isTrue = (bool)ev;

		if (isTrue == false)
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
