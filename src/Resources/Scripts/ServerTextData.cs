/*
 * Asset with per-platform version strings and a donate version and URL.
 */
using UnityEngine;

public class ServerTextData : ScriptableObject
{
	public string androidVersion = "1.0.0";
	public string iosVersion = "1.0.0";
	public string DonateVersion = "0";
	public string DonateURL = string.Empty;
}
