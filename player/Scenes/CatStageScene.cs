// Scene "CatStage": the cat tutorial. Its script is GameText/Story/CatStage; the cat's questions
// (the first option of each is the sick sentence) and the preaching lines are the scene's own texts.
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Builds the cat tutorial scene: a camera, an audio player with two BGM and three SE clips, and
/// one inactive root carrying the four scripts, whose empty serialized fields Build.Fill stocks
/// with placeholders. The question's balloons, cat, effects and prologue text are then moved under
/// ui.preach, which starts inactive, and the effects start hidden. Build.Done activates the root
/// last.
/// </summary>
static class CatStageScene
{
    public static void Load()
    {
        Build.SceneBasics("CatStage", 2, 3);
        GameObject root = Build.Root("CatStage", typeof(CatStage), typeof(CatStageUI), typeof(CatStageQuestion), typeof(CatStagePrologue));
        // Keys match field names in every script and part on the root. Without an entry, an empty
        // array or list of scene objects gets four placeholders, so mark = 2 yields only mark[0]
        // and mark[1].
        Build.Fill(root, new Dictionary<string, int> { ["suspendPool"] = 4, ["samplePos"] = 4, ["catSprtes"] = 3, ["scaleFX"] = 2, ["mark"] = 2 });

        var ui = root.GetComponent<CatStageUI>();
        ui.fullPanel.color = Color.black;
        ui.preach.SetActive(false);

        var question = root.GetComponent<CatStageQuestion>();
        question.options = new List<CatStageQuestion.CatOptions>
        {
            new CatStageQuestion.CatOptions { options = new List<string> { "貓咪其實是一種液體", "今天天氣很好", "我想喝水" } },
            new CatStageQuestion.CatOptions { options = new List<string> { "我的襪子會在半夜自己散步", "晚餐吃咖哩", "公車來了", "明天要上班" } },
        };
        Build.OptionBalloons(question.balloon.suspendPool, ui.preach.transform);
        // Build.Holder returns the [field] holder, so an array element such as mark[0] moves the
        // whole shared holder, both marks included.
        foreach (Component part in new Component[] { question.cat, question.catIllusion, question.bgIllusion, question.mark[0], question.flash, question.circle, question.boom, question.focusLine, question.bgShadow, question.balloon.samplePos[0] })
        {
            Build.Holder(part).transform.SetParent(ui.preach.transform);
        }
        Build.Holder(question.thinking.transform).transform.SetParent(ui.preach.transform);
        // 特效在用到時才開啟；第一題的選項彈出前不接受點擊
        foreach (Component part in new Component[] { question.flash, question.circle, question.boom, question.focusLine, question.bgShadow, question.thinking.transform, question.mark[0], question.mark[1] }) part.gameObject.SetActive(false);
        question.lockBalloon = true;

        foreach (var anim in question.scaleFX) Build.Tween(anim.gameObject, DOTweenAnimationType.Scale, 0.1f, Vector3.one * 1.1f, 2);

        var prologue = root.GetComponent<CatStagePrologue>();
        prologue.lines = new[] { "聽好了，病病神說：", "在一堆正常的話裡，", "找出那句最有病的！" };
        prologue.prologueText.gameObject.SetActive(false);
        Build.Holder(prologue.prologueText).transform.SetParent(ui.preach.transform);
        Build.Done(root);
    }
}
