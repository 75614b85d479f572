// Jobs 7 and 8: stage select (world and stage screens, item viewer) and the story scene.
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Flows;

public class StageTests
{
    [Fact]
    public void StageSelectSwitchesWorldsLocatesStagesAndViewsItems()
    {
        // The save has story 1 at progress 3 with items 1 and 2 held, plus a story mode pref of 2,
        // so the world screen opens on chapter one.
        using var game = new Game(Story1(3, "1/1/0/0/0/0/0/0/0/0"), ("SickGod_Item_StoryModeID", 2));
        game.ToMenu();
        game.Run("click btnMain", "wait 6");
        var shown = game.Shown();
        Assert.Contains("textProgress \"25%\"", shown);
        Assert.Contains("windowTip \"點擊視窗開始傳教\"", shown);
        // No slot1 element is shown on the chapter one world screen with this save.
        Assert.DoesNotContain("slot1", shown);

        // The next world is still locked: there is no progress text, and clicking its window only
        // plays a sound.
        game.Run("click arrow right", "wait 1");
        shown = game.Shown();
        Assert.Contains("windowTip \"完成第一章的傳教後開放\"", shown);
        Assert.DoesNotContain(shown, l => l.StartsWith("textProgress"));
        Assert.Equal(new[] { "SE played: Stage SE 2" }, game.Run("click btnWindow", "wait 1"));
        // A positive swipe of 150 moves the carousel back to chapter one.
        game.Run("swipe btnWindow 150", "wait 1");
        Assert.Contains("subTitle \"第一章 有病的日常\"", game.Shown());

        game.Run("click btnWindow", "wait 5");
        shown = game.Shown();
        // The stage screen opens on stage #4, the one right after progress 3.
        Assert.Contains("stageNum \"#4\"", shown);
        Assert.Contains("nameText \"花藝老師芳姐\"", shown);
        Assert.DoesNotContain("btnItemShow", shown);

        // Stage #5 is past the next stage, so it shows no play button.
        game.Run("swipe stageClickBoard -210", "wait 3");
        shown = game.Shown();
        Assert.Contains("stageNum \"#5\"", shown);
        Assert.Contains("nameText \"到底是誰咧？\"", shown);
        Assert.DoesNotContain("btnPlay", shown);

        // A swipe of 630 back goes to a stage whose item is held. Opening it shows the description
        // and the clue, and saves StoryClue as "1".
        game.Run("swipe stageClickBoard 630", "wait 3", "click btnItemShow", "wait 2");
        shown = game.Shown();
        Assert.Contains("nameText \"風紀股長阿正\"", shown);
        Assert.Contains("description \"帶著光輝的有病證明，似乎可以和其他有病的人產生共鳴，你擁有了嗎\"", shown);
        Assert.Contains("textClue \"在主選單什麼都別按，發呆滿3分鐘看看？\"", shown);
        Assert.Equal("1", game.Pref("SickGod_Item_StoryClue"));
        game.Run("click btnItemClose", "wait 1");
        Assert.DoesNotContain("btnItemClose", game.Shown());

        game.Run("click btnBack", "wait 1");
        // Back on the world screen, the locked world still gives only a sound. Back from there
        // loads the Menu scene.
        Assert.Contains("SE played: Stage SE 2", game.Run("click arrow right", "wait 1", "click btnWindow"));
        Assert.Contains("scene loaded: Menu", game.Run("click btnBack", "wait 1"));
        Assert.Empty(game.Errors);
    }

    [Fact]
    public void PlayFromTheClickBoardLoadsStory()
    {
        using var game = new Game(Story1(1));
        game.ToMenu();
        game.ToStageScreen();
        // Clicking the click board itself, not only btnPlay, starts the Story scene.
        Assert.Contains("scene loaded: Story", game.Run("click stageClickBoard", "wait 2"));
        Assert.Empty(game.Errors);
    }

    [Fact]
    public void StoryTellsDialogueForkAsideAndBelieverThenLoadsGamePlay()
    {
        // Progress 0 makes stage 1 the next stage, so btnPlay opens its story.
        using var game = new Game(Story1(0));
        game.ToMenu();
        game.ToStageScreen();
        var lines = game.Run("click btnPlay", "wait 5");
        Assert.Contains("BGM played: Story BGM 0", lines);
        var said = new List<string>();
        // The loop is capped at 30 rounds so a story that never ends fails the test instead of
        // hanging it.
        for (int i = 0; i < 30 && !game.Transcript.Contains("scene loaded: GamePlay"); i++)
        {
            var shown = game.Shown();
            // The substring from the first quote keeps each spoken line with its quotes, matching
            // the quoted forms checked below.
            said.AddRange(shown.Where(l => l.StartsWith("text \"") || l.StartsWith("asideText \"")).Select(l => l.Substring(l.IndexOf('"'))));
            // The first word of a shown line is the element's name. The loop picks fork2 when a
            // fork is offered, then the aside panel, and otherwise advances the dialogue by the
            // click board.
            string next = new[] { "fork2", "asidePanel" }.FirstOrDefault(n => shown.Any(l => l.Split(' ')[0] == n)) ?? "clickBoard";
            game.Run("click " + next, "wait 2");
        }
        Assert.Contains("scene loaded: GamePlay", game.Transcript);
        string[] expected =
        {
            "有病神大人，今天要去哪裡傳教呢？", "咦？那邊有個抱著兔子的女生！", "小美是全校最乖的學生，從不遲到，也從不說謊。", "她唯一的朋友，是一隻叫做白白的兔子。",
            "喵！就是她，正常得太可怕了！", "先觀察一下", "喵…觀察完了，她連走路都靠右。", "好，這個人非救不可！", "開始傳教吧！讓她知道有病的美好！",
        };
        foreach (string text in expected) Assert.Contains("\"" + text + "\"", said);
        // This line must not be reached along the branch the loop takes.
        Assert.DoesNotContain("\"等、等一下啦有病神大人！\"", said);
        Assert.Contains("SE played: Story SE 2", game.Transcript);
        Assert.Empty(game.Errors);
    }

    [Fact]
    public void StorySkipGoesStraightToGamePlay()
    {
        using var game = new Game(Story1(0));
        game.ToMenu();
        game.ToStageScreen();
        game.Run("click btnPlay", "wait 5");
        var lines = game.Run("click btnSkip", "wait 2");
        // Skipping stops the story music and plays a sound before GamePlay loads, in exactly that
        // order.
        Assert.Equal(new[] { "BGM stopped: Story BGM 0", "SE played: Story SE 4", "scene loaded: GamePlay" }, lines.Take(3));
        Assert.Empty(game.Errors);
    }
}
