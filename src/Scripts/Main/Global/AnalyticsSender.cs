/*
 * Each public method fixes an event name and, where it has one, a key. Send then wraps
 * Analytics.CustomEvent.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

// 數據統計：每個事件送出一個具名事件與它的值
public static class AnalyticsSender
{
	public static void StageClearEvent(string stageCode)
	{
		Send("StageClear", "stage", stageCode);
	}

	public static void ShopStoreLinkEvent(string from)
	{
		Send("ShopStoreLink", "from", from);
	}

	public static void SickFanPageLinkEvent()
	{
		Send("SickFanPageLink", null, null);
	}

	public static void LineStickersLinkEvent()
	{
		Send("LineStickersLink", null, null);
	}

	public static void CreSpiritLinkEvent(string from)
	{
		Send("CreSpiritLink", "from", from);
	}

	private static void Send(string eventName, string key, object value)
	{
		var data = new Dictionary<string, object>();
		// A null key sends an empty dictionary, which the two link events that have no source use.
		if (key != null)
			data.Add(key, value);
		Analytics.CustomEvent(eventName, data);
	}
}
