using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class GamePlayTextData : ScriptableObject
{
	[Header("有病選項")] public List<SickOptionText> sickOptions = new List<SickOptionText>();
	[Header("無病選項")] public List<string> normalOptions = new List<string>();
	[Header("有病吐槽")] public List<string> sickSpeaking = new List<string>();
	[Header("無病吐槽")] public List<string> normalSpeaking = new List<string>();

	public void GetTextData(ref List<SickOptionText> list1, ref List<string> list2, ref List<string> list3, ref List<string> list4)
	{
		list1 = new List<SickOptionText>();
		list1.AddRange(sickOptions);

		list2 = new List<string>();
		list2.AddRange(normalOptions);

		list3 = new List<string>();
		list3.AddRange(sickSpeaking);

		list4 = new List<string>();
		list4.AddRange(normalSpeaking);
	}
}

[Serializable]
public class SickOptionText
{
	public string sickText;
	public int amount;

	public SickOptionText(string text, int num)
	{
		sickText = text;
		amount = num;
	}
}
