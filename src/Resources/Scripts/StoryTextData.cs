/*
 * Story text asset. It holds an ordered list of dialogue units, fork entries that pair option
 * strings with two unit lists, and aside entries that pair an image path with text lines.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StoryTextData : ScriptableObject
{
	[Header("劇情順序")] public List<StoryTextDataUnit> listUnit;
	[Header("分歧")] public List<StoryForkText> listFork;
	[Header("旁白")] public List<StoryAsideText> listAside;
}

[Serializable]
public struct StoryTextDataUnit
{
	public string tag;
	public string text;
	public DialogueFX fx;

	public StoryTextDataUnit(string tag)
	{
		this.tag = tag;
		this.text = string.Empty;
		this.fx = DialogueFX.None;
	}

	public StoryTextDataUnit(string tag, string text, int fxID)
	{
		this.tag = tag;
		this.text = text;
		// The int is cast directly, so a value that matches no DialogueFX member is stored as it
		// is.
		this.fx = (DialogueFX)fxID;
	}
}

[Serializable]
public struct StoryForkText
{
	public List<string> options;
	public List<StoryTextDataUnit> fork1;
	public List<StoryTextDataUnit> fork2;

	public StoryForkText(string[] o)
	{
		options = new List<string>();
		// Copies the array's entries into a new list; a null array throws here.
		options.AddRange(o);
		fork1 = new List<StoryTextDataUnit>();
		fork2 = new List<StoryTextDataUnit>();
	}
}

[Serializable]
public struct StoryAsideText
{
	public string imagePath;
	public List<string> text;

	public StoryAsideText(string path)
	{
		imagePath = path;
		text = new List<string>();
	}
}
