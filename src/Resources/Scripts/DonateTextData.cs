/*
 * Text asset with three donation-tier text fields edited in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class DonateTextData : ScriptableObject
{
	[Header("海鯊級贊助"), TextArea] public string donate1;
	[Header("巨蜥級贊助"), TextArea] public string donate2;
	[Header("草馬級贊助"), TextArea] public string donate3;
}
