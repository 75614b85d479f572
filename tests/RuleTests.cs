// The save rules the jobs rest on, through SickGod itself (in this process, prefs in a temporary file).
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class RuleTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own prefs file under a fresh GUID name, so no two tests read or
    /// write the same saved state.
    /// </summary>
    readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");

    public RuleTests()
    {
        // The path has to be set before Reload so that the reload reads this test's empty file.
        // ResetGame then brings SickGod's in-memory state back to its starting point as well.
        PlayerPrefs.FilePath = file;
        PlayerPrefs.Reload();
        SickGod.ResetGame();
    }

    /// <summary>
    /// File.Delete does not throw when the file was never written, so a test that saves nothing
    /// still disposes cleanly.
    /// </summary>
    public void Dispose() => File.Delete(file);

    /// <summary>
    /// Clears a stage the way a finished game would: it selects the world and stage, then lets
    /// SaveGameData fill the three refs. The first two start empty or null, so whatever comes back
    /// is what SaveGameData reported. The third ref is returned as the world name that the clear
    /// opened.
    /// </summary>
    static (string item, Sprite sprite, string world) Clear(StageWorld world, int stage)
    {
        SickGod.SetStageWorld(world);
        SickGod.SetStageID(stage);
        string item = string.Empty, unlocked = string.Empty;
        Sprite sprite = null;
        SickGod.SaveGameData(ref item, ref sprite, ref unlocked);
        return (item, sprite, unlocked);
    }

    [Fact]
    public void ProgressRisesOnlyWhenTheNextStageIsClearedAndKeepsItemFlags()
    {
        // The save format is progress, a colon, then ten slash-separated item flags. Here progress
        // is 3 and items 1 and 2 are held.
        PlayerPrefs.SetString(GameConst.prefsStory1, "3:1/1/0/0/0/0/0/0/0/0");
        // Stage 2 is below progress 3, so the string stays untouched and no new stage is reported.
        Clear(StageWorld.Story1, 2);
        Assert.Equal("3:1/1/0/0/0/0/0/0/0/0", PlayerPrefs.GetString(GameConst.prefsStory1));
        Assert.False(SickGod.UnLockNewStage());

        // Stage 5 skips past stage 4, so progress stays at 3. Only the stage right after progress
        // counts.
        Clear(StageWorld.Story1, 5);
        Assert.Equal(3, SickGod.GetProgress(StageWorld.Story1));

        // Clearing stage 4 (progress + 1) raises progress to 4 and keeps the item flags.
        // UnLockNewStage reports true once, then false.
        Clear(StageWorld.Story1, 4);
        Assert.Equal("4:1/1/0/0/0/0/0/0/0/0", PlayerPrefs.GetString(GameConst.prefsStory1));
        Assert.True(SickGod.UnLockNewStage());
        Assert.False(SickGod.UnLockNewStage());
        // The range [..3] checks only the first three parsed flags against the save string.
        Assert.Equal(new[] { true, true, false }, SickGod.GetItems(StageWorld.Story1)[..3]);
    }

    [Fact]
    public void AWorldOpensAfterItsPredecessorsLastStage()
    {
        // Right after ResetGame even the first story world is locked until UnlockWorld is called.
        Assert.False(SickGod.IsWorldUnlocked(StageWorld.Story1));
        SickGod.UnlockWorld(StageWorld.Story1);
        Assert.True(SickGod.IsWorldUnlocked(StageWorld.Story1));

        // Progress 9 makes stage 10 the next stage, and here it is the last stage. So the clear
        // returns the next world's name instead of flagging a new stage.
        PlayerPrefs.SetString(GameConst.prefsStory1, "9:" + Game.NoItems);
        Assert.False(SickGod.IsWorldUnlocked(StageWorld.Story2));
        Assert.Equal("Story2", Clear(StageWorld.Story1, 10).world);
        Assert.False(SickGod.UnLockNewStage());
        Assert.True(SickGod.IsWorldUnlocked(StageWorld.Story2));
        Assert.False(SickGod.IsWorldUnlocked(StageWorld.D_Squad));

        PlayerPrefs.SetString(GameConst.prefsStory2, "9:" + Game.NoItems);
        Assert.Equal("D_Squad", Clear(StageWorld.Story2, 10).world);
        Assert.True(SickGod.IsWorldUnlocked(StageWorld.D_Squad));
        // The world after Story2 has no successor in these asserts. Clearing its stage 1 returns
        // an empty world name and sets progress to 1.
        Assert.Equal(string.Empty, Clear(StageWorld.D_Squad, 1).world);
        Assert.Equal(1, SickGod.GetProgress(StageWorld.D_Squad));
    }

    [Fact]
    public void APendingItemTipIsReportedOnceByTheNextClear()
    {
        // The tip is a name, a resource path for the sprite and an empty third entry. The sprite's
        // name is the last path segment, "item1".
        SickGod.UnlockNewItemTip(new[] { "小兔子", "Stage/Item/Story1/item1", string.Empty });
        var first = Clear(StageWorld.Story2, 10);
        Assert.Equal("小兔子", first.item);
        Assert.Equal("item1", first.sprite.name);
        // A repeat clear yields no sprite, so a pending tip is handed out by a single clear only.
        Assert.Null(Clear(StageWorld.Story2, 10).sprite);

        SickGod.UnlockNewItemTip(new[] { "小兔子", "Stage/Item/Story1/item1", string.Empty });
        // Passing null after a tip was set drops it, and the next clear reports an empty item
        // name.
        SickGod.UnlockNewItemTip(null);
        Assert.Equal(string.Empty, Clear(StageWorld.Story1, 1).item);
    }

    [Fact]
    public void ResetErasesSavesAndTheStateKeptInMemory()
    {
        PlayerPrefs.SetString(GameConst.prefsStory1, "10:1/1/1/1/1/1/1/1/1/1");
        // Saved progress, a kept stage screen and a stage selection are set first, so the asserts
        // below show that ResetGame clears every one of them.
        SickGod.KeepStageScreen();
        SickGod.SetStageWorld(StageWorld.Story2);
        SickGod.SetStageID(7);
        SickGod.ResetGame();
        Assert.False(PlayerPrefs.HasKey(GameConst.prefsStory1));
        Assert.False(SickGod.IsWorldUnlocked(StageWorld.Story1));
        Assert.False(SickGod.TakeStageScreen());
        Assert.Equal("S1_01", SickGod.GetStageCode());
        Assert.Equal(new[] { 0, 0 }, SickGod.LoadStoryProgress());
    }

    [Fact]
    public void StageDataLoadsForEveryReachableStage()
    {
        // Walks stages 1 through GetStageMax of every world. For each it checks that the stage
        // parameters match the stage code and that the text data is present. Each stage must also
        // have exactly five sick text entries.
        foreach (StageWorld world in Enum.GetValues<StageWorld>())
        {
            SickGod.SetStageWorld(world);
            for (int id = 1; id <= SickGod.GetStageMax(world); id++)
            {
                SickGod.SetStageID(id);
                string code = SickGod.GetStageCode();
                Assert.Equal(code, SickGod.GetStageParam().stageCode);
                Assert.NotEmpty(SickGod.GetGameTextData().sickOptions);
                Assert.NotEmpty(SickGod.GetStoryTextData().listUnit);
                Assert.Equal(5, SickGod.GetSickTextGroup().Count);
            }
        }
    }
}
