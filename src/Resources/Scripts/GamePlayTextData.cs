/*
 * Asset holding the option and speaking text lists for gameplay. GetTextData hands out new copies
 * of all four lists, so callers can add or remove entries without changing the asset's own lists.
 */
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

	public void GetTextData(ref List<SickOptionText> sickOptionList, ref List<string> normalOptionList, ref List<string> sickSpeakingList, ref List<string> normalSpeakingList)
	{
		// The list is new, but its SickOptionText entries are the same objects as in the asset.
		sickOptionList = new List<SickOptionText>();
		sickOptionList.AddRange(sickOptions);

		normalOptionList = new List<string>();
		normalOptionList.AddRange(normalOptions);

		sickSpeakingList = new List<string>();
		sickSpeakingList.AddRange(sickSpeaking);

		normalSpeakingList = new List<string>();
		normalSpeakingList.AddRange(normalSpeaking);
	}
}

[Serializable]
public class SickOptionText
{
	public string sickText;
	public int amount;

	public SickOptionText(string text, int optionAmount)
	{
		sickText = text;
		amount = optionAmount;
	}
}
