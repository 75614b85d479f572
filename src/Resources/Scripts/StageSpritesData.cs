/*
 * Asset that holds only an array of believer sprites set in the Inspector.
 */
using UnityEngine;

public class StageSpritesData : ScriptableObject
{
	public Sprite[] believers;
}
