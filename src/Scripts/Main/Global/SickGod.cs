/*
 * Keeps the current world and stage ID as statics, and GetStageCode joins them into codes such as
 * S1_03 that many Resources paths here end with. Each world's progress is stored in PlayerPrefs as
 * one string and read back through LoadWorldData. SaveGameData advances progress only for the next
 * unplayed stage and leaves one-shot flags that UnLockNewStage and TakeStageScreen read and reset.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// 有病神：目前的關卡、存檔進度與資源路徑
public static class SickGod
{
	public const string resoStageParam = "GameText/Stage/";

	/// <summary>
	/// These three arrays are indexed by (int)StageWorld and hold one entry per world.
	/// </summary>
	private static readonly string[] worldCode = { "S1_", "S2_", "DS_" };
	private static readonly string[] prefsWorld = { GameConst.prefsStory1, GameConst.prefsStory2, GameConst.prefsDSquad };
	/// <summary>
	/// There are ten stages in each of the first two worlds and one in the third.
	/// </summary>
	private static readonly int[] stageMax = { 10, 10, 1 };
	private const int itemSlots = 10;

	private static StageWorld stageWorld = StageWorld.Story1;
	private static int stageID = 1;
	private static int score;
	private static bool keepStageScreen;
	private static bool unlockNewStage;
	private static string[] newItemTip;

	#region 目前關卡
	public static void SetStageWorld(StageWorld world) { stageWorld = world; }
	public static StageWorld GetStageWorld() { return stageWorld; }
	public static void SetStageID(int id) { stageID = id; }
	public static int GetStageID() { return stageID; }
	public static int GetStageMax(StageWorld world) { return stageMax[(int)world]; }

	public static string GetStageCode() { return GetStageCode(stageWorld, stageID); }

	private static string GetStageCode(StageWorld world, int id)
	{
		// "00" pads the ID to two digits: world index 0 with id 3 gives S1_03, and id 12 gives
		// S1_12.
		return worldCode[(int)world] + id.ToString("00");
	}

	public static StageParameters GetStageParam()
	{
		return Resources.Load<StageParameters>(resoStageParam + GetStageCode());
	}

	public static GamePlayTextData GetGameTextData()
	{
		return Resources.Load<GamePlayTextData>(GameConst.resoGameText + GetStageCode());
	}

	public static StoryTextData GetStoryTextData()
	{
		return Resources.Load<StoryTextData>(GameConst.resoStoryText + GetStageCode());
	}

	public static void SetScore(int value) { score = value; }
	public static int GetScore() { return score; }

	// 信仰爆裂的五個字：取自本關第一句有病句，不足五字則不替換
	public static List<string> GetSickTextGroup()
	{
		GamePlayTextData data = GetGameTextData();
		// A missing text asset or an empty option list also returns null. Otherwise the five
		// characters become five one-character strings.
		if (data == null || data.sickOptions.Count == 0 || data.sickOptions[0].sickText.Length < 5)
			return null;

		return data.sickOptions[0].sickText.Substring(0, 5).Select(c => c.ToString()).ToList();
	}
	#endregion

	#region 圖像資源
	public static Sprite GetGameBG() { return GetGameBG(GetStageCode()); }
	public static Sprite GetGameBG(string fileName) { return Resources.Load<Sprite>(GameConst.resoGameBG + fileName); }

	// 信徒狀態 0:普通 1:有病選項 2:無病選項
	public static Sprite GetBeliever() { return GetGameBelievers()[0]; }
	/// <summary>
	/// Appends 0, 1 and 2 to the stage's believer path; a sprite that is not found leaves null in
	/// its slot.
	/// </summary>
	public static Sprite[] GetGameBelievers() { return LoadSprites(GameConst.resoBeliever + GetStageCode() + "_", 3); }

	// 信仰爆裂的信徒 0:開場 1:第三段 2:變身後 3:失敗
	public static Sprite[] GetExplosionBelieverSprites() { return LoadSprites(GameConst.resoExplosion + GetStageCode() + "_", 4); }
	public static Sprite GetSickBeliever() { return GetExplosionBelieverSprites()[2]; }

	/// <summary>
	/// Loads one sprite per stage of the current world, each by that stage's own code rather than
	/// the current stage's code.
	/// </summary>
	public static Sprite[] GetStageBeliever()
	{
		Sprite[] sprites = new Sprite[GetStageMax(stageWorld)];
		for (int i = 0; i < sprites.Length; i++)
			sprites[i] = Resources.Load<Sprite>(GameConst.resoStageBeliever + GetStageCode(stageWorld, i + 1));
		return sprites;
	}

	public static Sprite GetStoryCharacter(string sprName) { return Resources.Load<Sprite>(GameConst.resoStoryChar + sprName); }
	public static Sprite GetStoryBalloon(string charTag) { return Resources.Load<Sprite>(GameConst.resoStoryBalloon + charTag); }
	/// <summary>
	/// Uses the world's enum name and the unpadded stageID, unlike the stage codes.
	/// </summary>
	public static Sprite GetItemSprite() { return Resources.Load<Sprite>(GameConst.resoStageItem + stageWorld + "/item" + stageID); }
	public static Sprite GetWorldTitleSprite() { return Resources.Load<Sprite>(GameConst.resoWorldScreen + stageWorld + "_Title"); }

	public static GameObject GetSWF(string fileName)
	{
		return Object.Instantiate(Resources.Load<GameObject>(GameConst.resoSWF + fileName));
	}

	// 依圖像本身的中心點設定 Image 的 pivot
	public static void SetImagePivotOffset(Image image)
	{
		Sprite spr = image.sprite;
		if (spr == null)
			return;

		// Dividing the pixel pivot by the rect size gives the normalized pivot: pivot x 50 on a
		// 200-wide sprite gives 0.25.
		image.rectTransform.pivot = new Vector2(spr.pivot.x / spr.rect.width, spr.pivot.y / spr.rect.height);
	}

	private static Sprite[] LoadSprites(string path, int count)
	{
		Sprite[] sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
			sprites[i] = Resources.Load<Sprite>(path + i);
		return sprites;
	}
	#endregion

	#region 存檔
	// 存檔格式 "進度:道具1/道具2/.../道具10"
	private static string[] LoadWorldData(StageWorld world)
	{
		string[] data = PlayerPrefs.GetString(prefsWorld[(int)world]).Split(':');
		// Without a colon the whole string is read as progress and ten 0 item flags are supplied,
		// so "3" reads as progress 3 with no items.
		if (data.Length < 2)
			return new[] { data[0], string.Join("/", Enumerable.Repeat("0", itemSlots)) };
		return data;
	}

	public static int GetProgress(StageWorld world)
	{
		int progress;
		// A failed parse leaves 0, so a missing or non-numeric entry means no stage has been
		// cleared.
		int.TryParse(LoadWorldData(world)[0], out progress);
		return progress;
	}

	public static bool[] GetItems(StageWorld world)
	{
		return LoadWorldData(world)[1].Split('/').Select(flag => flag == "1").ToArray();
	}

	private static void SaveProgress(StageWorld world, int progress)
	{
		PlayerPrefs.SetString(prefsWorld[(int)world], progress + ":" + LoadWorldData(world)[1]);
	}

	public static int[] LoadStoryProgress()
	{
		return new[] { GetProgress(StageWorld.Story1), GetProgress(StageWorld.Story2) };
	}

	// 故事一由貓咪教學解鎖，之後的世界線在前一個世界線全破後解鎖
	public static bool IsWorldUnlocked(StageWorld world)
	{
		if (world == StageWorld.Story1)
			return PlayerPrefs.HasKey(GameConst.prefsStory1);

		// Any later world opens once the world before it in the enum reaches its stage count,
		// which is 10 for the second world.
		StageWorld last = world - 1;
		return GetProgress(last) >= GetStageMax(last);
	}

	public static void UnlockWorld(StageWorld world)
	{
		// Writes progress 0 only when the key is absent, so a world that is already open keeps its
		// progress.
		if (!PlayerPrefs.HasKey(prefsWorld[(int)world]))
			SaveProgress(world, 0);
	}

	// 傳教成功：只有打下一關時進度才會前進
	public static void SaveGameData(ref string itemDescription, ref Sprite itemSprite, ref string unlockWorld)
	{
		int progress = GetProgress(stageWorld);
		// For example, progress 2 with stageID 3 saves 3, while replaying stage 1 or 2 changes
		// nothing. Saving a stage short of the last sets unlockNewStage. Saving the last stage of
		// a world before D_Squad names the next world in unlockWorld instead.
		if (stageID == progress + 1)
		{
			SaveProgress(stageWorld, stageID);

			if (stageID < GetStageMax(stageWorld))
				unlockNewStage = true;
			else if (stageWorld < StageWorld.D_Squad)
				unlockWorld = (stageWorld + 1).ToString();
		}

		// A tip left by UnlockNewItemTip fills the item text and loads its second entry as a
		// sprite path. The tip is then cleared so it shows only once.
		if (newItemTip != null)
		{
			itemDescription = newItemTip[0];
			itemSprite = Resources.Load<Sprite>(newItemTip[1]);
			newItemTip = null;
		}
	}

	public static bool UnLockNewStage()
	{
		bool unlock = unlockNewStage;
		unlockNewStage = false;
		return unlock;
	}

	public static void KeepStageScreen() { keepStageScreen = true; }

	// 取出是否回到關卡畫面 (只生效一次)
	public static bool TakeStageScreen()
	{
		bool keep = keepStageScreen;
		keepStageScreen = false;
		return keep;
	}

	public static void UnlockNewItemTip(string[] tip) { newItemTip = tip; }

	public static void ResetGame()
	{
		PlayerPrefs.DeleteAll();
		// 道具進度也回到新玩家的開始
		PlayerPrefs.SetInt(GameConst.prefsItem_StoryCollection, 0);
		PlayerPrefs.SetInt(GameConst.prefsItem_StoryClue, 0);
		Item_StoryMode.Init();
		// After DeleteAll and Item_StoryMode.Init, the statics return to stage 1 of Story1 with
		// score 0 and no pending flags or tip.
		stageWorld = StageWorld.Story1;
		stageID = 1;
		score = 0;
		keepStageScreen = false;
		unlockNewStage = false;
		newItemTip = null;
	}
	#endregion
}
