// The GAF clips SickGod.GetSWF loads under Swf/: the stage results (StageClear with its rift and
// tips, StageFailed), the gameplay's opening clips and the story's GameReady clip, each with the
// frame count its triggers need.
using System.Collections.Generic;
using GAF.Core;
using UnityEngine;

static class ResultScene
{
    /// <summary>
    /// Registers one factory per Swf/ key. The last five differ only in clip name and frame count,
    /// so they share Clip.
    /// </summary>
    public static void AddPrefabs()
    {
        Engine.AddPrefab("Swf/StageClear", StageClear);
        Engine.AddPrefab("Swf/StageFailed", StageFailed);
        Engine.AddPrefab("Swf/StageClear_NewItem", () => Clip("StageClear_NewItem", 40));
        Engine.AddPrefab("Swf/StageClear_NewStage", () => Clip("StageClear_NewStage", 30));
        Engine.AddPrefab("Swf/GameStart_TUTU", () => Clip("GameStart_TUTU", 80));
        Engine.AddPrefab("Swf/GameStart_Cat", () => Clip("GameStart_Cat", 80));
        Engine.AddPrefab("Swf/GameReady", () => Clip("GameReady", 30));
    }

    /// <summary>
    /// Builds a bare root carrying a GAFMovieClip and sets its frame count. For example,
    /// GameStart_TUTU gets 80 frames and GameReady gets 30.
    /// </summary>
    static GameObject Clip(string name, int frames)
    {
        GameObject root = Build.Root(name, typeof(GAFMovieClip));
        root.GetComponent<GAFMovieClip>().framesCount = frames;
        return root;
    }

    /// <summary>
    /// Builds the stage-clear root and fixes its background clip at 110 frames. It then names the
    /// buttons and hides every part that only appears while the result plays.
    /// </summary>
    static GameObject StageClear()
    {
        GameObject root = Build.Root("StageClear", typeof(StageClear));
        Build.Fill(root, new Dictionary<string, int>
        {
            ["feedback"] = 2, ["result"] = 2, ["comments"] = 4, ["bigtextLeft"] = 7, ["bittextRight"] = 7, ["bottomButtons"] = 7, ["fbShareTipSprites"] = 2, ["sfx"] = 7,
        });
        var clear = root.GetComponent<StageClear>();
        clear.bg.framesCount = 110;
        string[] names = { "btnBack", "btnSocial1", "btnSocial2", "btnSocial3" };
        // Only the first four bottom buttons are named and hidden here; any further entries keep
        // their state.
        for (int i = 0; i < names.Length; i++)
        {
            clear.bottomButtons[i].name = names[i];
            clear.bottomButtons[i].gameObject.SetActive(false);
        }
        clear.buttonSwitch.name = "btnSwitch";
        clear.buttonItem.name = "btnItemUnlock";
        clear.buttonNewStage.name = "btnNewStage";
        // Each listed part is switched off. The item and new-stage buttons are GameObjects, so
        // they are hidden separately below.
        foreach (Component part in new Component[] { clear.believer, clear.mark, clear.blackBlock, clear.commentChar, clear.commentTitle, clear.item, clear.itemBrief, clear.fbShareTip, clear.stageTip, clear.rift.root })
        {
            part.gameObject.SetActive(false);
        }
        Build.Under(clear.rift.root, clear.rift.shape, clear.rift.rift[0]);
        clear.buttonItem.SetActive(false);
        clear.buttonNewStage.SetActive(false);
        Build.Holder(clear.feedback[0]).SetActive(false);
        return Build.Done(root);
    }

    /// <summary>
    /// Follows the same pattern for the failure result: the background clip gets 120 frames, and
    /// the retry and back-to-stage buttons are named by index.
    /// </summary>
    static GameObject StageFailed()
    {
        GameObject root = Build.Root("StageFailed", typeof(StageFailed));
        Build.Fill(root, new Dictionary<string, int> { ["titleSprites"] = 2, ["buttons"] = 2, ["sfx"] = 3 });
        var failed = root.GetComponent<StageFailed>();
        failed.bg.framesCount = 120;
        failed.buttons[0].name = "btnRetry";
        failed.buttons[1].name = "btnBackStage";
        foreach (Component part in new Component[] { failed.believer, failed.title, failed.balloon, failed.fullPanel }) part.gameObject.SetActive(false);
        // The feedback holder is reparented under the balloon, which was just deactivated, so it
        // stays hidden until the balloon is shown.
        Build.Holder(failed.feedback).transform.SetParent(failed.balloon.transform);
        return Build.Done(root);
    }
}
