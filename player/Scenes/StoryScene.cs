// Scene "Story": the stage's story (GameText/Story/<stage code>) told in dialogue balloons, forks,
// asides, background and BGM switches and the believer's entrance, then the stage tip.
using System.Collections.Generic;
using StoryManagerUIPart;
using UnityEngine;

static class StoryScene
{
    /// <summary>
    /// Builds the Story scene root with manager, UI and cache. It then sets the starting state
    /// StoryManagerUI expects: black cover, hidden believer, hidden second background, and hidden
    /// balloons, forks, aside and tip.
    /// </summary>
    public static void Load()
    {
        Build.SceneBasics("Story", 4, 5);
        GameObject root = Build.Root("Story", typeof(StoryManager), typeof(StoryManagerUI), typeof(StoryManagerCache));
        Build.Fill(root, new Dictionary<string, int>
        {
            ["background"] = 2, ["blocks"] = 3, ["balloonSuspand"] = 5, ["forkBalloons"] = 2, ["forkTexts"] = 2, ["forkSprites"] = 2,
            ["charSprites"] = 0, ["balloonSprites"] = 0,
        });

        var ui = root.GetComponent<StoryManagerUI>();
        // StoryManagerUI.Init fades this panel to transparent, so the scene opens from black.
        ui.main.fullPanel.color = Color.black;
        ui.main.believer.gameObject.SetActive(false);
        ui.main.skip.name = "btnSkip";
        ui.main.background[1].gameObject.SetActive(false);

        Transform dialogue = ui.main.uiRoot;
        // StoryManagerUI.Init hooks manager.ClickBoardEvent on this uiRoot, which makes it the
        // dialogue's click area.
        dialogue.name = "clickBoard";
        ui.dialo.imgChar.gameObject.SetActive(false);
        ui.dialo.imgShadow.gameObject.SetActive(false);
        foreach (Component part in new Component[] { ui.dialo.imgShadow, ui.dialo.imgChar, ui.dialo.blocks[0] }) Build.Holder(part).transform.SetParent(dialogue);
        foreach (RectTransform block in ui.dialo.blocks) block.gameObject.SetActive(false);
        // Every balloon starts hidden in balloonSuspand; NewDialogueEvent takes them from the
        // front of that list.
        for (int i = 0; i < ui.dialo.balloonSuspand.Count; i++)
        {
            DialogueBalloon balloon = ui.dialo.balloonSuspand[i];
            balloon.rect.name = "balloon" + (i + 1);
            Build.Holder(balloon.balloon).transform.SetParent(balloon.rect);
            Build.Holder(balloon.text).transform.SetParent(balloon.rect);
            Build.Holder(balloon.rect).transform.SetParent(dialogue);
            balloon.rect.gameObject.SetActive(false);
        }

        ui.fork.forkPanel.gameObject.SetActive(false);
        for (int i = 0; i < ui.fork.forkBalloons.Count; i++)
        {
            ui.fork.forkBalloons[i].name = "fork" + (i + 1);
            ui.fork.forkBalloons[i].gameObject.SetActive(false);
            // Each fork text goes under its balloon, so EndForkEvent's scaling carries the text
            // with it. forkTexts needs at least as many entries as forkBalloons.
            ui.fork.forkTexts[i].transform.SetParent(ui.fork.forkBalloons[i]);
        }

        ui.aside.asidePanel.name = "asidePanel";
        ui.aside.asidePanel.gameObject.SetActive(false);
        Build.Holder(ui.aside.asideText).transform.SetParent(ui.aside.asidePanel.transform);
        Build.Holder(ui.tip.world).transform.SetParent(ui.tip.worldRect);
        Build.Holder(ui.tip.stage).transform.SetParent(ui.tip.worldRect);
        // Only the tip's root holder is hidden; the world and stage tips inside it follow.
        Build.Holder(ui.tip.worldRect).SetActive(false);
        Build.Done(root);
    }
}
