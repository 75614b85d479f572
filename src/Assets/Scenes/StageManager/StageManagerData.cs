/*
 * Holds the selected world's stage count, progress and item flags, plus the selected stage; every
 * SetStageID also writes that stage to SickGod.
 */
using UnityEngine;

[System.Serializable]
public class StageManagerData
{
    [Header("關卡索引")]
    public int stageID = 1;

    [Header("關卡數量")]
    public int stageMax;

    [Header("已通過的關卡數")]
    public int progress;

    [Header("各關卡是否取得道具")]
    public bool[] item;

    // 讀取世界線的進度與道具
    public void Init(StageWorld world)
    {
        stageMax = SickGod.GetStageMax(world);
        progress = SickGod.GetProgress(world);
        item = SickGod.GetItems(world);
        // A stored stage ID outside 1–stageMax is clamped into that range.
        SetStageID(Mathf.Clamp(SickGod.GetStageID(), 1, stageMax));
    }

    public void SetStageID(int id)
    {
        stageID = id;
        SickGod.SetStageID(id);
    }

    public StageParameters GetStageParameters(string stageCode)
    {
        return Resources.Load<StageParameters>(SickGod.resoStageParam + stageCode);
    }
}
