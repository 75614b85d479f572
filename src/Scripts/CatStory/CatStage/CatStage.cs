/*
 * Runs the cat stage tutorial as a queue of story units. Start appends the loaded units after any
 * set in the inspector, then each accepted click on the story area takes the front unit and sends
 * it by tag to the UI or the question component.
 */
using System.Collections.Generic;
using UnityEngine;

public class CatStage : MonoBehaviour
{
    [Header("教學劇本")]
    public List<StoryTextDataUnit> script = new List<StoryTextDataUnit>();

    [Header("旁白鎖定")]
    public bool lockAside = true;

    private CatStageUI ui;
    private CatStageQuestion question;

    void Start()
    {
        ui = GetComponent<CatStageUI>();
        question = GetComponent<CatStageQuestion>();
        ui.Init(this);

        script.AddRange(Resources.Load<StoryTextData>(GameConst.resoStoryText + "CatStage").listUnit);
        UGUIClickListener.Init(ui.story, ClickAsideEvent);

        AudioPlayer.PlayBGM();
        GameProcessCheck();
    }

    // 依照劇本進行下一步：背景切換、旁白、傳教，劇本結束後解鎖故事一
    public void GameProcessCheck()
    {
        // An empty queue ends the stage: world Story1 is unlocked before the UI switches scene.
        if (script.Count == 0)
        {
            SickGod.UnlockWorld(StageWorld.Story1);
            ui.ReadySwitchScene();
            return;
        }

        StoryTextDataUnit unit = NextUnit();
        switch (unit.tag)
        {
            case "對話背景":
                ui.SwitchBG(unit.text);
                break;
            case "傳教":
                question.Init(this, unit.text);
                ui.ReadyPreach(unit.text);
                break;
            default:
                ui.NextAside(unit.text);
                break;
        }
    }

    private StoryTextDataUnit NextUnit()
    {
        StoryTextDataUnit unit = script[0];
        script.RemoveAt(0);
        return unit;
    }

    private void ClickAsideEvent(UGUIClickListener ev)
    {
        // Clicks do nothing while locked. An accepted click locks again before advancing, so one
        // click moves only one step.
        if (lockAside)
        { return; }

        lockAside = true;
        GameProcessCheck();
    }

    // 貓咪的問題全部答對：回到劇情的背景
    public void PreachCompleted()
    {
        // Takes the next unit whatever its tag and hands its text to the UI.
        ui.PreachCompleted(NextUnit().text);
    }
}
