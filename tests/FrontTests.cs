// Jobs 1-6: logo, cat tutorial, main menu, settings, coming-soon page, donate scene.
using System.Linq;
using Xunit;
using static Flows;

public class FrontTests
{
    [Fact]
    public void LogoShowsVersionAndSendsNewPlayerToCatTutorial()
    {
        using var game = new Game();
        Assert.Contains("version \"v1.0.0\"", game.Run("wait 4", "show").Select(l => l.Trim()));
        Assert.Empty(game.Run("click fullPanel"));
        var lines = game.Do("wait 15");
        Assert.Contains("scene loaded: CatStage", lines);
        Assert.DoesNotContain("movie played: PV.mp4", lines);
        Assert.Empty(game.Errors);
    }

    [Fact]
    public void LogoClickSkipsToPvAndMenuOnceStory1IsUnlocked()
    {
        using var game = new Game(Story1(0));
        game.Run("wait 4.4", "click fullPanel"); // 黑幕淡入中跳過：Logo 仍被拿掉
        Assert.DoesNotContain("logo", game.Shown());
        var lines = game.Run("click fullPanel 2", "wait 6");
        Assert.Equal(new[] { "movie played: PV.mp4", "scene loaded: Menu", "BGM played: Menu BGM 0" }, lines);
        Assert.Empty(game.Errors);
    }

    [Fact]
    public void CatTutorialTeachesThePickAndUnlocksStory1()
    {
        using var game = new Game();
        game.Do("wait 20");
        Assert.Contains("asideText \"一個平凡的下午，路邊有一隻貓。\"", game.Shown());
        game.Run("click story", "wait 2", "click story", "wait 4");
        Assert.Contains("background [Cat_BG_Alley]", game.Shown());
        game.Run("click story", "wait 10");
        Assert.DoesNotContain("boom", game.Shown());

        string[] sick = { "貓咪其實是一種液體", "我的襪子會在半夜自己散步" };
        Assert.Contains("SE played: CatStage SE 2", game.AnswerWrong(sick));
        game.Do("wait 2");
        Assert.Contains(game.Options(), o => o.text == sick[0]);
        game.Do("click " + game.Options().Single(o => o.text == sick[0]).option);
        game.Do("wait 2");
        game.Do("click " + game.Options().Single(o => o.text == sick[1]).option);
        Assert.Contains("BGM played: CatStage BGM 1", game.Do("wait 6"));
        var end = game.Run("click story", "wait 2", "click story", "wait 6");
        Assert.Equal(new[] { "BGM stopped: CatStage BGM 1", "movie played: PV.mp4", "scene loaded: Menu", "BGM played: Menu BGM 0" }, end);
        string saved = game.Pref("SickGod_Story1");
        Assert.Equal("0:" + Game.NoItems, saved);
        Assert.Empty(game.Errors);

        using var next = new Game(("SickGod_Story1", saved));
        Assert.Contains("scene loaded: Menu", next.Do("wait 20"));
    }

    [Fact]
    public void MenuSwitchesPagesAndEntersTheirScenes()
    {
        using var game = new Game(Story1(3));
        game.ToMenu();
        Assert.Contains("SE played: Menu SE 0", game.Run("click arrow right", "wait 2"));
        Assert.Contains("btnMain [btnMainSprites[1]]", game.Shown());
        game.Run("swipe btnMain 150", "wait 2");
        Assert.Contains("btnMain [btnMainSprites[0]]", game.Shown());

        // 當日第一次點兔兔：進度達 3 關的活動對話與商店連結
        game.Run("click clickBoard", "wait 1");
        Assert.Contains("content \"聽說商店有新的聖品！\"", game.Shown());
        Assert.Equal(new[] { "SE played: Menu SE 7", "analytics: ShopStoreLink {from=MainMenu TuTu}", "URL opened: http://www.store.example/store.html" }, game.Do("click btnLaunch"));
        game.Run("click btnClose", "wait 1");

        var stage = game.Run("click btnMain", "wait 3");
        Assert.Equal(new[] { "BGM stopped: Menu BGM 0", "SE played: Menu SE 1", "scene loaded: Stage", "BGM played: Stage BGM 0" }, stage);
        Assert.Empty(game.Errors);
    }

    [Fact]
    public void SettingsOpenLinksSoundPanelAndBackToMenu()
    {
        using var game = new Game(Story1(0));
        game.ToMenu();
        game.Run("click btnSettings", "wait 3");
        var links = game.Run("click btnStore", "click btnFB", "click btnLine", "click staff link", "click SuperDonate1").Where(l => !l.StartsWith("SE")).ToArray();
        Assert.Equal(new[]
        {
            "analytics: ShopStoreLink {from=Settings Page}", "URL opened: http://www.studio.example/store.html",
            "analytics: SickFanPageLink {}", "URL opened: https://www.facebook.com/studiopage/?fref=ts",
            "analytics: LineStickersLink {}", "URL opened: https://store.line.me/stickershop/product/0000000/zh-Hant",
            "URL opened: http://www.studio.example/team.html",
            "analytics: CreSpiritLink {from=Settings}", "URL opened: https://www.facebook.com/exampledonation/?fref=ts",
        }, links);
        game.Run("click btnSound", "wait 2");
        Assert.Contains("btnSoundBack", game.Shown());
        game.Run("click btnSoundBack", "wait 1");
        Assert.DoesNotContain("btnSoundBack", game.Shown());
        game.Run("click btnBack", "wait 1");
        Assert.DoesNotContain("btnStore", game.Shown());
        Assert.Contains("SE played: Menu SE 0", game.Do("click btnSettings"));
        Assert.Empty(game.Errors);
    }

    [Fact]
    public void SettingsResetErasesProgressAndRestartsAtLogo()
    {
        using var game = new Game(Story1(6, "1/1/1/1/1/0/0/0/0/0"), ("SickGod_Item_StoryModeID", 5), ("SickGod_Item_StoryClue", 1));
        game.ToMenu();
        game.Run("click arrow left", "wait 2", "click btnSettings", "wait 3", "click btnReset", "wait 2");
        game.Run("click btnResetNo", "wait 1");
        Assert.Equal("6:1/1/1/1/1/0/0/0/0/0", game.Pref("SickGod_Story1"));
        game.Run("click btnReset", "wait 2");
        var lines = game.Run("click btnResetYes", "wait 3");
        Assert.Contains("scene loaded: Logo", lines);
        Assert.Null(game.Pref("SickGod_Story1"));
        Assert.Contains("scene loaded: CatStage", game.Do("wait 20"));

        // 在即將推出頁重設：教學後的選單回到Play畫面，道具從零開始
        game.Run("click story", "wait 2", "click story", "wait 4", "click story", "wait 10");
        game.AnswerSick(new[] { "貓咪其實是一種液體", "我的襪子會在半夜自己散步" }, "BGM played: CatStage BGM 1");
        Assert.Contains("scene loaded: Menu", game.Run("wait 4", "click story", "wait 2", "click story", "wait 6"));
        game.Do("wait 3");
        var menu = game.Shown();
        Assert.Contains("btnMain [btnMainSprites[0]]", menu);
        Assert.DoesNotContain("btnLaunch", menu);
        for (int i = 0; i < 20; i++) game.Run("click arrow right", "wait 1");
        Assert.Equal("0:" + Game.NoItems, game.Pref("SickGod_Story1"));
        Assert.Equal("0", game.Pref("SickGod_Item_StoryModeID"));
        Assert.Empty(game.Errors);
    }

    [Fact]
    public void ComingSoonPagesAndShopLink()
    {
        using var game = new Game(Story1(0));
        game.ToMenu();
        game.Run("click arrow left", "wait 2", "click btnMain", "wait 3");
        var page = game.Shown();
        Assert.Contains("text2", page);
        Assert.DoesNotContain("text4", page);
        Assert.DoesNotContain("btnShopStore", page);
        game.Run("click btnEnter", "wait 3");
        page = game.Shown();
        Assert.Contains("btnShopStore", page);
        Assert.DoesNotContain("text2", page);
        var shop = game.Run("click btnShopStore", "wait 1");
        Assert.Equal(new[] { "SE played: Menu SE 0", "analytics: ShopStoreLink {from=Coming Soon}", "URL opened: http://www.shop.example/store.html" }, shop);
        game.Run("click btnBack", "wait 2");
        Assert.Contains("SE played: Menu SE 0", game.Run("click arrow right", "wait 1"));
        Assert.Empty(game.Errors);
    }

    [Fact]
    public void DonateSceneShowsSavedListsAndLinks()
    {
        using var game = new Game(Story1(0), ("SickGod_DonateTextVersion", 2), ("SickGod_DonateList1", "海鯊級贊助者\n大雄"));
        game.ToMenu();
        Assert.Contains("scene loaded: Donate", game.Run("click arrow right", "wait 2", "click btnMain", "wait 4"));
        var shown = game.Shown().ToList();
        Assert.Contains("textDonat1 \"海鯊級贊助者\\n大雄\"", shown);
        Assert.Contains("textDonat2 \"巨蜥級贊助者\\n小華\\n阿強\"", shown);
        Assert.Equal(new[] { "SE played: Donate SE 0", "analytics: CreSpiritLink {from=God Creator}", "URL opened: https://www.facebook.com/exampledonation/?fref=ts" }, game.Do("click SuperDonate1"));
        Assert.Contains("URL opened: http://www.studio-shop.example/store.html", game.Run("click btnShop", "wait 1"));
        Assert.Contains("scene loaded: Menu", game.Run("click btnBack", "wait 1"));
        Assert.Empty(game.Errors);
    }
}
