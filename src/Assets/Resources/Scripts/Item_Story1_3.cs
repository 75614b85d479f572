/*
 * Waits 180 seconds after the component starts, then calls Item_StoryMode.UnlockNewItem. StopTimer
 * removes the component first, which cancels the wait.
 */
using UnityEngine;
using System.Collections;

public class Item_Story1_3 : MonoBehaviour
{
	private IEnumerator Start()
	{
		yield return new WaitForSeconds(180f);
		Item_StoryMode.UnlockNewItem();
		DestroyImmediate(this);
	}

	public void StopTimer(object ev)
	{
		DestroyImmediate(this);
	}

}
