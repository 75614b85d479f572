/*
 * Handles input on the stage-select screens. Start loads the current world's data and builds the
 * UI. Each click handler returns early while lockClick is set, and sets it itself before starting
 * UI work, so the next input counts only after something clears it, e.g. SetLockClick. World
 * switching wraps around the StageWorld values and only stores a world that is unlocked.
 */
using System;
using UnityEngine;

public class StageManager : MonoBehaviour
{
    [Header("關卡資料")]
    public StageManagerData data = new StageManagerData();

    [Header("世界線副標題")]
    public string[] subtitles = { "第一章 有病的日常", "第二章 有病的旅程", "D小隊 有病的任務" };

    [Header("道具15的密碼(依序定位的關卡)")]
    public int[] itemPassword = { 3, 1, 4, 1, 5 };

    [Header("點擊鎖定")]
    public bool lockClick = true;
    public bool onLockItemClick;

    [Header("世界線畫面")]
    public bool onWorldScreen;
    public int worldID;

    // 本場景的隱藏道具事件
    public Action<object> itemEventDetector;

    private StageManagerUI ui;

    void Start()
    {
        ui = GetComponent<StageManagerUI>();
        worldID = (int)SickGod.GetStageWorld();
        data.Init(SickGod.GetStageWorld());

        bool showWorldScreen = !SickGod.TakeStageScreen();
        ui.Init(this, showWorldScreen, worldID, GetWorldSprite("Title"), subtitles[worldID], GetWorldSprite("BG"), GetWorldSprite("Window"));
    }

    private Sprite GetWorldSprite(string part)
    {
        // The path is the world-screen folder, then the world's enum name, '_' and the part, e.g.
        // name + "_Title".
        return Resources.Load<Sprite>(GameConst.resoWorldScreen + (StageWorld)worldID + "_" + part);
    }

    public void SetWorldScreenState(bool state)
    {
        onWorldScreen = state;
    }

    public void SetLockClick(bool locked)
    {
        lockClick = locked;
    }

    // 世界線視窗：左右滑動切換世界線，點擊進入關卡選擇
    public void WorldWindowEvent(int direction)
    {
        if (lockClick || !onWorldScreen)
            return;

        // A direction of 0 opens the world; any other value steps the opposite way, so 1 moves to
        // the previous world.
        if (direction == 0)
            OpenWorld();
        else
            SwitchWorld(-direction);
    }

    public void ArrowClickEvent(UGUIClickListener ev)
    {
        if (lockClick || !onWorldScreen)
            return;

        SwitchWorld(ev.gameObject == ui.world.buttons[1] ? -1 : 1);
    }

    private void SwitchWorld(int step)
    {
        lockClick = true;
        AudioPlayer.PlaySE(0);

        int count = Enum.GetValues(typeof(StageWorld)).Length;
        // Adding count keeps the left side non-negative: with three worlds, 0 − 1 becomes (0 − 1 +
        // 3) % 3 = 2.
        worldID = (worldID + step + count) % count;
        StageWorld world = (StageWorld)worldID;
        bool unlocked = SickGod.IsWorldUnlocked(world);
        // A locked world is still shown, but SickGod and data keep the previous unlocked world.
        if (unlocked)
        {
            SickGod.SetStageWorld(world);
            data.Init(world);
        }

        ui.SwitchWorld(GetWorldSprite("Title"), subtitles[worldID], GetWorldSprite("Window"), GetWorldSprite("BG"), unlocked, worldID);
    }

    // 開啟世界線的關卡選擇，未解鎖的世界線維持關閉
    private void OpenWorld()
    {
        if (!SickGod.IsWorldUnlocked((StageWorld)worldID))
        {
            AudioPlayer.PlaySE(2);
            return;
        }

        lockClick = true;
        AudioPlayer.PlaySE(1);
        // Opens on the first uncleared stage: progress 0 gives stage 1, and a fully cleared world
        // stays on stageMax.
        data.SetStageID(Mathf.Clamp(data.progress + 1, 1, data.stageMax));
        ui.ShowStageScreen(data);
    }

    public void BackClickEvent(UGUIClickListener ev)
    {
        if (lockClick)
            return;

        lockClick = true;
        AudioPlayer.PlaySE(0);

        if (onWorldScreen)
            ui.BackMainMenu();
        else
            ui.BackMainSelect();
    }

    // 道具檢視：開啟與關閉
    public void ItemShowClickEvent(UGUIClickListener ev)
    {
        bool open = ev.gameObject == ui.intro.btnItemShow;
        // Opening obeys the general lock, while closing obeys only the item lock; both locks are
        // set below.
        if (open ? lockClick : onLockItemClick)
            return;

        lockClick = true;
        onLockItemClick = true;
        AudioPlayer.PlaySE(0);
        ui.ShowItemScreen(open);
    }

    public void PlayClickEvent(UGUIClickListener ev)
    {
        if (lockClick)
            return;

        lockClick = true;
        AudioPlayer.Stop();
        AudioPlayer.PlaySE(1);
        ui.LogoFX();
    }

    // 隨著遊戲進程解鎖本場景的隱藏道具
    public void ItemCollectionCheck()
    {
        Item_StoryMode.RegisterNewItemTipAction(UnLockNewItemTip);

        // Adds the item 15 password detector once, and only while item 15 is the next collectible.
        if (Item_StoryMode.OnCollection(15) && itemEventDetector == null)
        {
            Item_Story2_5 script = gameObject.AddComponent<Item_Story2_5>();
            script.Init(itemPassword);
            itemEventDetector = script.EnterNumber;
        }
    }

    void UnLockNewItemTip(string[] tip)
    {
        AudioPlayer.PlaySE(4);
        // tip[1] is the item's sprite path from Item_StoryMode.
        NewItemMsg.Launch(tip[1]);
    }
}
