/*
 * Checks ints from EnterNumber against the password entries in order; the fifth consecutive match
 * unlocks an item and removes the component, and a null input removes it as well.
 */
using UnityEngine;

public class Item_Story2_5 : MonoBehaviour
{
	private int[] password;

	public int step;

	public void Init(int[] pw)
	{
		password = pw;
	}

	public void EnterNumber(object obj)
	{
		if (obj != null)
		{
			if (obj.GetType() == typeof(int))
			{
				Calculate(System.Convert.ToInt32(obj));
			}
		}
		else
		{
			Object.DestroyImmediate(this);
		}
	}

	private void Calculate(int number)
	{
		if (number == password[step])
		{
			if (++step == 5)
			{
				Item_StoryMode.UnlockNewItem();
				Object.DestroyImmediate(this);
			}
		}
		else if (number == password[0])
		{
			step = 1;
		}
		else
		{
			step = 0;
		}
	}
}
