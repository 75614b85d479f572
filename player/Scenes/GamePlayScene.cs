// Scene "GamePlay": the preaching itself. All its systems sit on one object, as GameManager takes
// them with GetComponent: the UI and pause menu, questions with their option balloons, score,
// believer, flare and comments.
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Builds the GamePlay scene: an audio player with four BGM and ten SE clips, then one root
/// carrying all eight systems so a single Fill stocks their fields. The rest arranges the filled
/// placeholders. It names buttons for the click command, groups holders under the prologue, pause
/// menu and comment roots, hides what appears later, and adds tweens and a flash clip.
/// </summary>
static class GamePlayScene
{
    public static void Load()
    {
        Build.SceneBasics("GamePlay", 4, 10);
        GameObject root = Build.Root("GamePlay", typeof(GameManager), typeof(GamePlayUI), typeof(PauseMenu), typeof(QuestionSystem),
            typeof(ScoreSystem), typeof(BelieverSystem), typeof(FlareSystem), typeof(CommentSystem));
        // charSprites = 0 leaves that array or list empty instead of giving it four placeholders.
        // suspendPool and samplePos size the question balloons' pool at six.
        Build.Fill(root, new Dictionary<string, int>
        {
            ["suspendPool"] = 6, ["samplePos"] = 6, ["uiFaithPoint"] = 3, ["uiFaithSprite"] = 2, ["blocks"] = 3, ["charSprites"] = 0,
        });

        var ui = root.GetComponent<GamePlayUI>();
        ui.fullPanel.color = Color.black;
        ui.btnMenu.name = "btnMenu";
        foreach (Component part in new Component[] { ui.bgIllusion, ui.believerIllusion, ui.bgShadow }) part.gameObject.SetActive(false);
        ui.prologueTextArray = new[] { "最近總覺得哪裡怪怪的……", "你是來聽我說話的嗎？" };
        // The [prologueMain] holder becomes the group root, so hiding it below hides all six
        // prologue parts.
        GameObject prologue = Build.Holder(ui.prologueMain);
        foreach (Component part in new Component[] { ui.prologueTop, ui.prologueBottom, ui.prologueBeliever, ui.prologueMainMask, ui.prologueText })
        {
            Build.Holder(part).transform.SetParent(prologue.transform);
        }
        prologue.SetActive(false);

        var menu = root.GetComponent<PauseMenu>();
        string[] names = { "btnBoring", "btnMainMenu", "btnContinue" };
        // Only the first three buttons get names. With no sizes entry, an empty buttons field gets
        // four, and the fourth would keep its placeholder name buttons[3].
        for (int i = 0; i < names.Length; i++) menu.buttons[i].name = names[i];
        // Holders go under cg's own object, not its holder, so deactivating cg below hides them
        // together.
        Build.Under(menu.cg, menu.buttons[0], menu.title, menu.info[0], menu.bg[0]);
        menu.cg.gameObject.SetActive(false);

        var question = root.GetComponent<QuestionSystem>();
        Build.OptionBalloons(question.balloon.suspendPool, Build.Holder(question.balloon.samplePos[0]).transform);
        foreach (OptionBalloon option in question.balloon.suspendPool)
        {
            // With loops = 1, each shake plays once for 0.5 s, so the Yoyo loop type never comes
            // into play.
            Build.Tween(option.image.gameObject, DOTweenAnimationType.ShakePosition, 0.5f, new Vector3(10f, 0f, 0f));
        }

        var score = root.GetComponent<ScoreSystem>();
        Build.Holder(score.gameTimer.uiGameTimerBar).SetActive(false);
        score.combo.uiComboCG.gameObject.SetActive(false);
        foreach (var point in score.faith.uiFaithPoint) point.gameObject.SetActive(false);
        Build.Holder(score.faith.uiFaithPoint[0]).SetActive(false);

        var believer = root.GetComponent<BelieverSystem>();
        // With loops 2 and Yoyo, each scales to 1.1 over 0.1 s and back over another 0.1 s.
        foreach (var anim in believer.animScale) Build.Tween(anim.gameObject, DOTweenAnimationType.Scale, 0.1f, Vector3.one * 1.1f, 2);
        foreach (Component part in new Component[] { believer.uiSurprised, believer.uiConfused, believer.timeCircle }) part.gameObject.SetActive(false);
        // 選項出現時信徒閃光，動畫結束時關閉
        believer.flash.SetActive(false);
        believer.flash.AddComponent<BelieverFlash>();
        Build.Animate(believer.flash, 0.4f, false, Build.Event(0.2f, "ResetRotation"), Build.Event(0.4f, "DisableGameObject"));

        var flare = root.GetComponent<FlareSystem>();
        foreach (Component part in new Component[] { flare.flash, flare.uiEvaluation, flare.circle, flare.boom, flare.focusLine }) part.gameObject.SetActive(false);

        var comment = root.GetComponent<CommentSystem>();
        Build.Under(comment.root, comment.character, comment.shadow, comment.text, comment.blocks[0]);
        comment.root.gameObject.SetActive(false);
        Build.Done(root);
    }
}
