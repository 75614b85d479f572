// Jobs 9-15: gameplay, pause menu, explosion, stage clear, sharing, stage failed, hidden items.
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Flows;

public class PlayTests
{
    /// <summary>Clears S1_01 through gameplay into the explosion's glass wall.</summary>
    static Game ToGlassWall()
    {
        var game = new Game(Story1(0));
        game.ToGamePlay();
        game.Do("wait 5");
        game.AnswerSick(Sick("S1_01"), "scene loaded: Explosion");
        game.Do("wait 10");
        Assert.Contains("SE played: Explosion SE 6", game.Transcript);
        Assert.Contains("glassWall", game.Shown());
        return game;
    }

    [Fact]
    public void GamePlayScoresSickAnswersAndClearsTheStage()
    {
        using var game = new Game(Story1(0));
        game.ToGamePlay();
        game.Do("wait 5");
        string[] sick = Sick("S1_01");
        var question = game.Options();
        Assert.Equal(3, question.Count);
        Assert.Single(question, o => sick.Contains(o.text));
        game.Run("click " + question.Single(o => sick.Contains(o.text)).option, "wait 1.5");
        Assert.Matches("^uiScore \"0*[1-9][0-9]*\"$", game.Shown().Single(l => l.StartsWith("uiScore")));
        game.AnswerSick(sick, "scene loaded: Explosion");
        Assert.Contains("BGM played: Explosion BGM 0", game.Transcript);
        Assert.Empty(game.Errors);
    }

    [Fact]
    public void MultiClickFakeThinkingAndResetTimerBalloons()
    {
        using (var multi = new Game(Story1(6)))
        {
            multi.ToGamePlay();
            multi.Do("wait 5");
            Assert.All(multi.Options(), o => Assert.Null(o.text));
            Assert.Equal(new[] { "SE played: GamePlay SE 8" }, multi.Do("click option1"));
            Assert.Null(multi.Options().Single(o => o.option == "option1").text);
            multi.Do("click option1");
            Assert.NotNull(multi.Options().Single(o => o.option == "option1").text);
            Assert.Empty(multi.Errors);
        }
        using (var fake = new Game(Story1(7)))
        {
            fake.ToGamePlay();
            fake.Do("wait 5");
            var before = fake.Options();
            Assert.DoesNotContain(before, o => Sick("S1_08").Contains(o.text));
            Assert.Equal(new[] { "SE played: GamePlay SE 9" }, fake.Do("click " + before[0].option));
            Assert.NotEqual(before[0].text, fake.Options().Single(o => o.option == before[0].option).text);
            Assert.Empty(fake.Errors);
        }
        using (var reset = new Game(Story1(3)))
        {
            reset.ToGamePlay();
            reset.Do("wait 5");
            Assert.Contains("timeCircle", reset.Shown());
            var first = reset.Options().Select(o => o.option).ToList();
            Assert.Contains("SE played: GamePlay SE 7", reset.Do("wait 7"));
            Assert.Empty(reset.Options().Select(o => o.option).Intersect(first));
            Assert.Equal("3:" + Game.NoItems, reset.Pref("SickGod_Story1"));
            Assert.Empty(reset.Errors);
        }
    }

    [Fact]
    public void LosingAllFaithFailsTheStageAndRetryReloadsIt()
    {
        using var game = new Game(Story1(4));
        game.ToGamePlay();
        game.Do("wait 5");
        string[] sick = Sick("S1_05");
        for (int i = 0; i < 3; i++)
        {
            game.AnswerWrong(sick);
            game.Do("wait 1.5");
        }
        game.Do("wait 8");
        var shown = game.Shown();
        Assert.Contains("feedback \"不買就不要摸啦！\"", shown);
        Assert.Contains("title [titleSprites[0]]", shown);
        Assert.DoesNotContain(shown, l => l.StartsWith("character"));
        Assert.Contains("scene loaded: GamePlay", game.Run("click btnRetry", "wait 1"));
        Assert.Empty(game.Errors);
    }

    [Fact]
    public void TimeUpFailsTheStageButNotWhilePaused()
    {
        using var game = new Game(Story1(5));
        game.ToGamePlay();
        game.Run("wait 5", "click btnMenu", "wait 70");
        Assert.DoesNotContain("btnBackStage", game.Shown());
        game.Run("click btnBoring", "wait 1", "click btnMenu", "wait 1");
        Assert.Contains("SE played: GamePlay SE 3", game.Run("click btnContinue", "wait 65"));
        var shown = game.Shown();
        Assert.Contains("title [titleSprites[1]]", shown);
        Assert.Contains("feedback \"少囉嗦，看拳！\"", shown);
        Assert.Contains("scene loaded: Stage", game.Run("click btnBackStage", "wait 1"));
        Assert.Contains("stageNum \"#6\"", game.Run("wait 3", "show").Select(l => l.Trim()));
        Assert.Empty(game.Errors);
    }

    [Fact]
    public void PauseMenuReturnsToTheStageScreen()
    {
        using var game = new Game(Story1(0));
        game.ToGamePlay();
        game.Do("wait 5");
        Assert.DoesNotContain("info[0] \"#1\"", game.Shown());
        game.Run("click btnMenu", "wait 1");
        var shown = game.Shown();
        Assert.Contains("info[0] \"#1\"", shown);
        Assert.Contains("info[1] \"「 乖寶寶小美 」\"", shown);
        var lines = game.Run("click btnMainMenu", "wait 4");
        Assert.Equal(new[] { "SE played: GamePlay SE 4", "scene loaded: Stage", "BGM played: Stage BGM 0" }, lines.Take(3));
        Assert.Contains("stageNum \"#1\"", game.Shown());
        Assert.Equal("0:" + Game.NoItems, game.Pref("SickGod_Story1"));
        Assert.Empty(game.Errors);
    }

    [Fact]
    public void GlassWallBrokenClearsTheStageSharesAndSavesProgress()
    {
        using var game = ToGlassWall();
        game.Run("click glassWall 100", "wait 30");
        Assert.Contains("analytics: StageClear {stage=S1_01}", game.Transcript);
        var shown = game.Shown();
        Assert.Contains("feedback[0] \"原來上學也可以帶兔子！\"", shown);
        Assert.Contains("result[0] \"「 乖寶寶小美 」\"", shown);
        Assert.DoesNotContain("shape", shown);
        Assert.Equal("1:" + Game.NoItems, game.Pref("SickGod_Story1"));

        game.Run("click btnSwitch", "wait 5");
        var facebook = game.Run("click btnSocial1", "wait 0.5").Where(l => l.StartsWith("Facebook")).ToList();
        Assert.Equal("Facebook: POST me/photos [image (2760 bytes), message (0 bytes)]", facebook[2]);
        Assert.Contains("fbShareTip [fbShareTipSprites[0]]", game.Shown());
        Assert.StartsWith("URL opened: http://www.plurk.com/m?content=", game.Do("click btnSocial2").Last());
        Assert.EndsWith("%0A%0A%23%E6%9C%89%E7%97%85", game.Do("click btnSocial3").Last());

        game.Run("click btnBack", "wait 5");
        Assert.Contains("scene loaded: Stage", game.Transcript);
        Assert.Contains("stageNum \"#2\"", game.Shown());
        Assert.Empty(game.Errors);
    }

    [Fact]
    public void GlassWallTimeUpFailsAndRetryReloadsTheExplosion()
    {
        using var game = ToGlassWall();
        game.Run("click glassWall 20", "wait 60");
        Assert.Contains("SE played: Explosion SE 9", game.Transcript);
        Assert.Contains("feedback \"請不要妨礙我上學，謝謝。\"", game.Shown());
        Assert.Equal("0:" + Game.NoItems, game.Pref("SickGod_Story1"));
        Assert.Contains("scene loaded: Explosion", game.Run("wait 4", "click btnRetry", "wait 1"));
        Assert.Empty(game.Errors);
    }

    [Fact]
    public void ClearingTheLastStageOpensTheNextWorld()
    {
        using var game = new Game(Story1(9));
        game.ToGamePlay();
        game.Do("wait 5");
        game.AnswerSick(Sick("S1_10"), "scene loaded: Explosion");
        game.Run("wait 10", "click glassWall 100", "wait 30", "click btnSwitch", "wait 5", "click btnBack", "wait 2");
        Assert.Contains("stageTip \"Story2\"", game.Shown());
        Assert.Equal("10:" + Game.NoItems, game.Pref("SickGod_Story1"));
        game.Run("click btnNewStage", "wait 2");
        Assert.Contains("scene loaded: Stage", game.Transcript);
        game.Run("wait 3", "click btnBack", "wait 1", "click arrow right", "wait 1");
        Assert.Contains("windowTip \"點擊視窗開始傳教\"", game.Shown());
        Assert.Empty(game.Errors);
    }

    [Fact]
    public void TwentyRightArrowsInARowUnlockTheSixthItem()
    {
        using var game = new Game(Story1(6, "1/1/1/1/1/0/0/0/0/0"), ("SickGod_Item_StoryModeID", 5), ("SickGod_Item_StoryClue", 1));
        game.ToMenu();
        for (int i = 0; i < 19; i++) game.Run("click arrow right", "wait 1");
        Assert.Equal("5", game.Pref("SickGod_Item_StoryModeID"));
        Assert.Contains("SE played: Menu SE 4", game.Run("click arrow right", "wait 0.5"));
        Assert.Contains("item[0] [item6]", game.Shown());
        Assert.Equal("6", game.Pref("SickGod_Item_StoryModeID"));
        Assert.Equal("0", game.Pref("SickGod_Item_StoryClue"));
        Assert.Equal("6:1/1/1/1/1/1/0/0/0/0", game.Pref("SickGod_Story1"));
        Assert.Empty(game.Errors);
    }

    [Fact]
    public void LocatingThePasswordStagesUnlocksTheFifteenthItem()
    {
        using var game = new Game(Story1(10, "1/1/1/1/1/1/1/1/1/1"), Story2(4, "1/1/1/1/0/0/0/0/0/0"), ("SickGod_Item_StoryModeID", 14), ("SickGod_Item_StoryClue", 1));
        game.ToMenu();
        game.ToStageScreen();
        Assert.Contains("stageNum \"#10\"", game.Shown());
        foreach (int dx in new[] { 1470, 420, -630, 630 }) game.Run("swipe stageClickBoard " + dx, "wait 3");
        Assert.Equal("14", game.Pref("SickGod_Item_StoryModeID"));
        Assert.Contains("SE played: Stage SE 4", game.Run("swipe stageClickBoard -840", "wait 3"));
        Assert.Contains("stageNum \"#5\"", game.Shown());
        Assert.Equal("15", game.Pref("SickGod_Item_StoryModeID"));
        Assert.Equal("4:1/1/1/1/1/0/0/0/0/0", game.Pref("SickGod_Story2"));
        Assert.Empty(game.Errors);
    }
}
