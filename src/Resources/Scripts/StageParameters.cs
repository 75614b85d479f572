/*
 * Per-stage data asset that SickGod.GetStageParam loads by stage code. It holds the stage's texts
 * for stage select and results, plus a GameParameters block.
 */
using UnityEngine;
using System;

public class StageParameters : ScriptableObject
{
	[Header("關卡代碼")] public string stageCode;
	[Header("關卡名稱")] public string stageName;
	[Header("關卡簡介"), TextArea] public string stageBrief;
	[Header("遊戲參數")] public GameParameters gameParam = new GameParameters();
	/// <summary>
	/// These arrays start sized for two success feedbacks and three sick lines.
	/// </summary>
	[Header("傳教成功的信徒回饋")] public string[] successedFeedback = new string[2];
	[Header("傳教失敗的信徒回饋"), TextArea] public string failedFeedback;
	[Header("有病台詞")] public string[] sickDialogue = new string[3];
	[Header("道具說明"), TextArea] public string itemDescription;
	[Header("下個道具的線索"), TextArea] public string clue;
}

[Serializable]
public class GameParameters
{
	[Header("遊戲時間(秒)，0為不限時")] public int gameTime;
	[Header("氣泡重置時間，0為不重置")] public float balloonResetTime;
	[Header("信仰值上限，0為不扣信仰")] public int faithPointMax;
	[Header("氣泡交換時間，0為不交換")] public float balloonSwitchTime;
	[Header("多重點擊次數")] public int multiClick;
	[Header("假思考數量")] public int fakeThinkingAmount;
}
