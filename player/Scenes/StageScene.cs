// Scene "Stage": stage select. The world screen (three worlds' windows, arrows, progress, the locked
// worlds' tips) and the stage screen (the stage scroller with ten slots, profile, introduction,
// item viewer, play button, and the click board under the scroller).
using System.Collections.Generic;
using UnityEngine;

static class StageScene
{
    /// <summary>
    /// Builds the Stage scene and its root with manager, UI and scroller. It names the buttons
    /// StageManager tells apart and hides everything except the world screen. Then it lays out the
    /// stage slots and swaps in a fresh click board.
    /// </summary>
    public static void Load()
    {
        Build.SceneBasics("Stage", 1, 7);
        GameObject root = Build.Root("Stage", typeof(StageManager), typeof(StageManagerUI), typeof(StageScroller));
        var ui = root.GetComponent<StageManagerUI>();
        var scroller = root.GetComponent<StageScroller>();
        // The click board starts inactive and is switched on only after it sits under the stage
        // panel at the end of Load.
        var board = new GameObject("stageClickBoard");
        board.SetActive(false);
        scroller.stageClickBoard = board.AddComponent<StageClickBoard>();
        Build.Fill(root, new Dictionary<string, int>
        {
            ["title"] = 2, ["bg"] = 3, ["window"] = 3, ["circle"] = 4, ["buttons"] = 3, ["dialogue"] = 2,
        });
        // There is one tip per world window, in world order; index 0 is shown first below.
        ui.windowTip = new[] { "點擊視窗開始傳教", "完成第一章的傳教後開放", "完成第二章的傳教後開放" };

        ui.world.buttons[0].name = "btnWindow";
        // StageManager.ArrowClickEvent compares the clicked object with buttons[1] to step left,
        // so this order matters.
        ui.world.buttons[1].name = "arrow left";
        ui.world.buttons[2].name = "arrow right";
        ui.basic.back.name = "btnBack";
        ui.basic.back.gameObject.SetActive(false);
        ui.basic.title[1].gameObject.SetActive(false);
        ui.basic.subTitle.gameObject.SetActive(false);
        ui.basic.leafFX.SetActive(false);
        // The loop starts at 1, so only the first sun stays visible.
        for (int i = 1; i < ui.basic.sun.Length; i++) ui.basic.sun[i].gameObject.SetActive(false);
        foreach (var window in ui.world.window) window.mask.gameObject.SetActive(false);
        ui.world.stageLock.SetActive(false);
        var world = ui.world;
        Build.Under(world.panel, world.buttons[0].transform, world.cgProgress, world.stageLock.transform, world.lockImage, world.circle[0], world.windowTip, world.lockMask[0], world.arrows[0]);
        foreach (var window in world.window) Build.Under(world.panel, window.window, window.mask);
        Build.Under(world.cgProgress, world.textProgress);
        world.windowTip.text = ui.windowTip[0];
        var (stage, profile, intro) = (ui.stage, ui.profile, ui.intro);
        Build.Under(stage.panel, stage.stageNum, stage.stageFX.transform, profile.border, profile.believer, profile.believerShadow, profile.background, profile.shadow, profile.tail,
            intro.panel, intro.nameBlock, intro.nameText, intro.briefBlock, intro.briefText, intro.itemCG, intro.item, intro.btnItemShow.transform, scroller.newFX[0], scroller.root);
        var item = ui.item;
        Build.Under(item.cg, item.bg, item.border, item.believer, item.focusLine, item.balloon, item.dialogue[0], item.panel, item.description, item.slot, item.item, item.btnClose, item.imgClue, item.textClue);
        Build.Under(ui.logo.cg, ui.logo.logo, ui.logo.border[0]);

        // The stage screen starts hidden; the world screen is left as the first view.
        ui.stage.panel.gameObject.SetActive(false);
        ui.stage.btnPlay.name = "btnPlay";
        ui.stage.btnPlay.gameObject.SetActive(false);
        ui.intro.btnItemShow.name = "btnItemShow";
        ui.intro.btnItemShow.SetActive(false);
        ui.item.btnClose.name = "btnItemClose";
        ui.item.cg.gameObject.SetActive(false);
        ui.logo.cg.gameObject.SetActive(false);

        // 關卡欄位沿著捲動列排開，點擊區放在捲動列之下，拖曳時由捲動列接手
        for (int i = 0; i < scroller.slots.Length; i++)
        {
            StageSlot slot = scroller.slots[i];
            slot.rect.name = "slot" + (i + 1);
            // Slots climb diagonally: slot i sits at (210·i, 33.6·i), so slot3 (i = 2) is at (420,
            // 67.2).
            slot.rect.anchoredPosition = new Vector2(210f * i, 33.6f * i);
            foreach (Component part in new Component[] { slot.board, slot.believerSmall, slot.clear.transform }) Build.Holder(part).transform.SetParent(slot.rect);
            // Each slot's board, small believer and clear mark are gathered under the slot, and
            // then the slot's holder goes under the scroller root.
            Build.Holder(slot.rect).transform.SetParent(scroller.root);
        }
        // The holder of the previous click-board object is destroyed, and the new StageClickBoard
        // takes its place in the UI and under the stage panel.
        Object.DestroyImmediate(Build.Holder(ui.stage.btnStageClickBoard.transform));
        ui.stage.btnStageClickBoard = board;
        board.transform.SetParent(ui.stage.panel.transform);
        board.SetActive(true);
        // This is added after the board, so the play button's holder becomes a later child of the
        // stage panel.
        Build.Holder(ui.stage.btnPlay).transform.SetParent(ui.stage.panel.transform);
        Build.Done(root);
    }
}
