/*
 * Keeps story-mode hidden-item progress in PlayerPrefs: a count of unlocked items capped at 20,
 * and a flag for whether the next item's clue has been found. Init runs on load and seeds or reads
 * both keys. ShowItemSlot sets the clue flag when the slot of the current count is shown, and
 * OnCollection then lets the next item be collected. UnlockNewItem advances the count, clears the
 * flag, rewrites both story progress strings and passes the new item's tip to the registered
 * callback.
 */
using System;
using System.Text;
using UnityEngine;

public static class Item_StoryMode
{
	/// <summary>
	/// Number of items unlocked so far, from 0 to 20; item n is unlocked once this is at least n.
	/// </summary>
	private static int collectionID;

	private static bool onClueTip;

	private static Action<string[]> unlockTipAction;

	/// <summary>
	/// Missing keys are written as 0, and the statics keep their defaults, 0 and false.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	public static void Init()
	{
		if (!PlayerPrefs.HasKey(GameConst.prefsItem_StoryCollection))
		{
			PlayerPrefs.SetInt(GameConst.prefsItem_StoryCollection, 0);
		}
		else
		{
			collectionID = PlayerPrefs.GetInt(GameConst.prefsItem_StoryCollection);
		}
		if (!PlayerPrefs.HasKey(GameConst.prefsItem_StoryClue))
		{
			PlayerPrefs.SetInt(GameConst.prefsItem_StoryClue, 0);
		}
		else
		{
			onClueTip = PlayerPrefs.GetInt(GameConst.prefsItem_StoryClue) == 1;
		}
		SaveDataCheck();
		Debug.Log($"進度: {collectionID} 取得線索: {onClueTip}");
	}

	public static void RegisterNewItemTipAction(Action<string[]> act)
	{
		unlockTipAction = act;
	}

	public static bool OnCollection(int id)
	{
		// Past the first item, collection needs the clue; at progress 0 the first item is
		// available regardless. Example: at progress 14 with the clue, only id 15 returns true.
		if (!onClueTip && collectionID > 0)
		{
			return false;
		}
		return collectionID == id - 1;
	}

	public static void UnlockNewItem()
	{
		// Uses the same gate as OnCollection without the id check; if it fails, nothing is written
		// and no tip fires.
		if (onClueTip || collectionID <= 0)
		{
			PlayerPrefs.SetInt(GameConst.prefsItem_StoryClue, 0);
			onClueTip = false;
			PlayerPrefs.SetInt(GameConst.prefsItem_StoryCollection, ++collectionID);
			SaveDataCheck();
			UnlockItemTipAction();
			Debug.Log($"[解鎖新道具] 進度: {collectionID} 取得線索: {onClueTip}");
		}
	}

	private static void SaveDataCheck()
	{
		// With no items unlocked, the story strings are left untouched.
		if (collectionID == 0)
		{
			return;
		}
		if (collectionID > 20)
		{
			PlayerPrefs.SetInt(GameConst.prefsItem_StoryCollection, 20);
			collectionID = 20;
		}
		// Keeps the text before the first ':' and rebuilds the rest as ten '/'-separated flags.
		// Example: progress 12 gives story1 all 1s and story2 1/1/0/0/0/0/0/0/0/0.
		string[] story1Data = PlayerPrefs.GetString(GameConst.prefsStory1).Split(':');
		StringBuilder story1Builder = new StringBuilder();
		story1Builder.Append(story1Data[0] + ":");
		for (int i = 0; i < 10; i++)
		{
			story1Builder.Append((collectionID < i + 1) ? "0" : "1");
			if (i < 9)
			{
				story1Builder.Append('/');
			}
		}
		string[] story2Data = PlayerPrefs.GetString(GameConst.prefsStory2).Split(':');
		StringBuilder story2Builder = new StringBuilder();
		story2Builder.Append(story2Data[0] + ":");
		for (int j = 0; j < 10; j++)
		{
			story2Builder.Append((collectionID < j + 11) ? "0" : "1");
			if (j < 9)
			{
				story2Builder.Append('/');
			}
		}
		PlayerPrefs.SetString(GameConst.prefsStory1, story1Builder.ToString());
		PlayerPrefs.SetString(GameConst.prefsStory2, story2Builder.ToString());
	}

	private static void UnlockItemTipAction()
	{
		string[] tip = new string[2];
		// Each entry holds the description and the sprite path, and StageManager reads index 1.
		// Progress outside 1–20 leaves an array of two nulls.
		switch (collectionID)
		{
		case 1:
			tip = new string[3]
			{
				"這是隻溫順的小兔子，牠的興趣是睡覺，另外尤其喜歡女主人的一雙大大細嫩的手手",
				"Stage/Item/Story1/item1",
				string.Empty
			};
			break;
		case 2:
			tip = new string[2]
			{
				"帶著光輝的有病證明，似乎可以和其他有病的人產生共鳴，你擁有了嗎",
				"Stage/Item/Story1/item2"
			};
			break;
		case 3:
			tip = new string[2]
			{
				"教育部107學年度暑假建議選書，第一本的書名是《小羊和牠的快樂小夥伴》",
				"Stage/Item/Story1/item3"
			};
			break;
		case 4:
			tip = new string[2]
			{
				"2017年日本的名花雜誌封面，是台灣某位自我流派重新定義的花藝作品－「臭之華」",
				"Stage/Item/Story1/item4"
			};
			break;
		case 5:
			tip = new string[2]
			{
				"張教授拿出名片「老太太您好，您的高麗菜實在了得!!有沒有機會帶我的學生跟您請教?」",
				"Stage/Item/Story1/item5"
			};
			break;
		case 6:
			tip = new string[2]
			{
				"「烈焰鴨嘴帽」的拳擊手手套，傳說中擁有無敵信念的人持有它，就能得到所向披靡的力量",
				"Stage/Item/Story1/item6"
			};
			break;
		case 7:
			tip = new string[2]
			{
				"辦公桌上一個破舊的碗安穩擺在明顯的位置，似乎在告誡著誰，莫忘過往的教訓一般",
				"Stage/Item/Story1/item7"
			};
			break;
		case 8:
			tip = new string[2]
			{
				"課本的碎片變成了絢爛的衣擺，在旋轉的踢踏下留下快樂的軌跡",
				"Stage/Item/Story1/item8"
			};
			break;
		case 9:
			tip = new string[2]
			{
				"看起來別緻的禮物盒，裡面寫著這麼一段話「父親節快樂~by.第一次寫給父親卡片的女兒」",
				"Stage/Item/Story1/item9"
			};
			break;
		case 10:
			tip = new string[2]
			{
				"一包極度稀有的素食鹽酥雞，雖然有雞的口感，卻沒有雞的細胞組織，非常神奇!!(嚼嚼嚼)",
				"Stage/Item/Story1/item10"
			};
			break;
		case 11:
			tip = new string[2]
			{
				"別緻的海獅照片，上面寫著國際攝影大賞，似乎準備要被錶框在一棟嶄新的攝影工作室裡",
				"Stage/Item/Story2/item1"
			};
			break;
		case 12:
			tip = new string[2]
			{
				"有著小熊貓樣子的吊飾，似乎是非常稀有的紀念品，散發著讓人感到幸福的味道",
				"Stage/Item/Story2/item2"
			};
			break;
		case 13:
			tip = new string[2]
			{
				"「這是你的新家~還有新項圈」男人開心的說著「上面刻著你的名字唷!皮卡!」",
				"Stage/Item/Story2/item3"
			};
			break;
		case 14:
			tip = new string[2]
			{
				"破舊的帽子上夾著些砂礫與風滾草細枝，若非什麼冒險家持有的，其主人想必是個熱血牛仔",
				"Stage/Item/Story2/item4"
			};
			break;
		case 15:
			tip = new string[2]
			{
				"這隻快分岔的鋼筆，靜靜的躺在桌案旁，它不再論人未來生死，而是記載一個午後的當下",
				"Stage/Item/Story2/item5"
			};
			break;
		case 16:
			tip = new string[2]
			{
				"一張散發著歡心的名片，似乎很希望把愉悅的分子散發出去，但背後...似乎藏著些傷心事?",
				"Stage/Item/Story2/item6"
			};
			break;
		case 17:
			tip = new string[2]
			{
				"上面有個隱藏的扣環，似乎可以扣在某個圓滑的地方，背面還有一行小字「MadeinTaiwan」",
				"Stage/Item/Story2/item7"
			};
			break;
		case 18:
			tip = new string[2]
			{
				"曾經帶來絕望的繩子，重新被賦予了希望的意義，想必是它神也很難預料的吧",
				"Stage/Item/Story2/item8"
			};
			break;
		case 19:
			tip = new string[2]
			{
				"方塊從中間碎裂開，似乎代表了某個契約的消散，究竟是什麼事情，看來只有神才知道了...",
				"Stage/Item/Story2/item9"
			};
			break;
		case 20:
			tip = new string[2]
			{
				"謝謝菠菜，你作了一款很有病的作品，讓我得到了救贖，我\u3000決\u3000定要成為一株芹菜",
				"Stage/Item/Story2/item10"
			};
			break;
		}
		unlockTipAction?.Invoke(tip);
	}

	public static bool ShowItemSlot(int id)
	{
		// Showing the slot of the latest unlocked item marks its clue as found, unless all 20 are
		// unlocked.
		if (collectionID == id && !onClueTip && collectionID < 20)
		{
			Debug.Log("取得線索: " + id);
			PlayerPrefs.SetInt(GameConst.prefsItem_StoryClue, 1);
			onClueTip = true;
		}
		// Visible slots run from 1 to progress + 1; at progress 3, ids 1–4 show.
		return collectionID > 0 && collectionID >= id - 1;
	}
}
