/*
 * Runs the main menu scene. On start it fades out a full-screen curtain panel, instantiates one
 * menu screen prefab and animates the main button, arrows and settings button in, and only then
 * hooks up input. The static pageID picks the page and keeps its value across scene reloads, and
 * showEnterAnimation lets only the first entry play the Play screen's enter animation. Arrow
 * clicks and horizontal swipes on the main button go through SwitchScreen1 then SwitchScreen2 to
 * swap pages behind the curtain, while a tap runs the current page's action. Both input handlers
 * set lockUI on entry, so input during a transition is dropped until a completion callback clears
 * it.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class MenuManager : MonoBehaviour 
{
	/// <summary>
	/// Current page index into btnMainSprites. SwitchScreen2 maps 0 to Play, 1 to Donate and 2 to
	/// ComingSoon, and SwitchScreen1 wraps it within the sprite array's length.
	/// </summary>
	private static int pageID;

	public Canvas canvas;
	[Header("轉場布幕")]
	public Image fullPanel;
	[Header("主按鈕")]
	public Image btnMain;
	public Sprite[] btnMainSprites;
	[Header("左右箭頭")]
	public RectTransform[] arrow;
	[Header("設定按鈕")]
	public RectTransform btnSettings;
	[Header("兔兔對話")]
	public Menu_TuTuDialogue tutuDialogue;
	[Header("UI操作鎖定")]
	public bool lockUI = true;

	private GameObject currentScreen;
	private System.Action<object> itemEventDetector;
	
	/// <summary>
	/// Static, so it is cleared on the first Start and stays false for later loads of this scene.
	/// </summary>
	private static bool showEnterAnimation = true;

	void Start()
	{
		AudioPlayer.PlayBGM();

		// These stay hidden until PlayUIEnterFX and SetSettingButton reveal them.
		btnMain.gameObject.SetActive(false);
		arrow[0].gameObject.SetActive(false);
		arrow[1].gameObject.SetActive(false);
		btnSettings.gameObject.SetActive(false);

		Sequence seq = DOTween.Sequence().SetAutoKill();
		seq.Insert(0.5f, fullPanel.DOFade(0, 0.3f).SetEase(Ease.OutSine));

		if (showEnterAnimation)
		{
			showEnterAnimation = false;
			//載入Play畫面
			currentScreen = Instantiate(Resources.Load<GameObject>(GameConst.resoMainScreen + "Screen_Play"));
			ScreenPlay scriptPlay = currentScreen.GetComponent<ScreenPlay>();
			// The first entry hands PlayUIEnterFX to the screen's enter animation as its callback
			// instead of chaining it onto seq.
			scriptPlay.PlayEnterAnimations(PlayUIEnterFX, 0);
		}
		else
		{
			// Page 2 has no entry screen here, so a return from it falls back to Play.
			if (pageID > 1) pageID = 0; //即將推出頁沒有入場畫面，回到Play畫面
			switch (pageID)
			{
				case 0: //載入Play畫面
					currentScreen = Instantiate(Resources.Load<GameObject>(GameConst.resoMainScreen + "Screen_Play"));
					ScreenPlay scriptPlay = currentScreen.GetComponent<ScreenPlay>();
					scriptPlay.PlayLoopAnimations(0.85f);	
					// The curtain fade runs from 0.5s to 0.8s, and the UI then starts its own
					// entry 1.2s later.
					seq.OnComplete(() => { PlayUIEnterFX(1.2f); });
					break;
				case 1: //載入Donate畫面
					currentScreen = Instantiate(Resources.Load<GameObject>(GameConst.resoMainScreen + "Screen_Donate"));
					seq.OnComplete(() => { PlayUIEnterFX(0.5f); });
					break;
			}	
		}

		seq.Play();
	}

	/// <summary>
	/// The button slides from x=100 to (100,-370) while fading to 0.1, then at delay+0.3 swaps
	/// sprite and bounces in from x=-100 to 0, and the arrows follow at delay+0.6. With pageID 0 it
	/// first shows sprite 1 and then settles on sprite 0, and with pageID 1 it shows sprite 2 and
	/// then 1.
	/// </summary>
	void PlayUIEnterFX(float delaySec)
	{
		Sequence seq = DOTween.Sequence().SetAutoKill();
		float delay = delaySec;

		RectTransform rect = btnMain.rectTransform;
		rect.anchoredPosition = Vector2.right * 100;
		Sprite spr1 = btnMainSprites[1];
		Sprite spr2 = btnMainSprites[0];
		if (pageID == 1)
		{
			spr1 = btnMainSprites[2];
			spr2 = btnMainSprites[1];
		}
		btnMain.sprite = spr1;
		btnMain.SetNativeSize();

		seq.Insert(delay, rect.DOAnchorPos(new Vector2(100, -370), 0.3f).SetEase(Ease.Linear).OnPlay(() => rect.gameObject.SetActive(true)));
		seq.Insert(delay, btnMain.DOFade(0.1f, 0.2f).SetEase(Ease.Linear));

		delay += 0.3f;
		// ChangeStartValue makes it start at x=-100 rather than where the first slide ended, and
		// OnPlay restores full white to undo the 0.1 fade.
		seq.Insert(delay, rect.DOAnchorPos(new Vector2(0, -370), 0.3f).SetEase(Ease.OutBack).ChangeStartValue(new Vector2(-100, -370), -1f).OnPlay(
			() =>
			{
				btnMain.sprite = spr2;
				btnMain.SetNativeSize();
				btnMain.color = Color.white;
			}
		));

		delay += 0.3f;
		Color colBase = new Color(1,1,1,0);
		Image img = arrow[0].GetComponent<Image>();
		img.color = colBase;
		// The original position is captured before the 30-unit offset, so the arrow fades in to 15
		// units outside it and SetArrowFX loops relative to the true position.
		Vector2 arrowPos1 = arrow[0].anchoredPosition;
		arrow[0].anchoredPosition += Vector2.right * 30;
		arrow[0].gameObject.SetActive(true);
		// The settings button's drop starts when this tween plays, and its completion calls
		// CB_PlayUIEnterFX, so input is wired after that drop rather than at this sequence's end.
		seq.Insert(delay, arrow[0].DOAnchorPos(arrowPos1 + Vector2.right * 15, 0.3f).SetEase(Ease.OutSine).OnPlay(() => SetSettingButton()));
		seq.Insert(delay, img.DOFade(1, 0.3f).SetEase(Ease.Linear));

		Image img2 = arrow[1].GetComponent<Image>();
		img2.color = colBase;
		Vector2 arrowPos2 = arrow[1].anchoredPosition;
		arrow[1].anchoredPosition += Vector2.left * 30;
		arrow[1].gameObject.SetActive(true);
		seq.Insert(delay, arrow[1].DOAnchorPos(arrowPos2 + Vector2.left * 15, 0.3f).SetEase(Ease.OutSine));
		seq.Insert(delay, img2.DOFade(1, 0.3f).SetEase(Ease.Linear));

		seq.OnComplete(() => SetArrowFX(arrowPos1, arrowPos2));
		seq.Play();
	}

	/// <summary>
	/// Endless 0.7s loop: each arrow moves back to its original spot in 0.1s, squeezes its X scale
	/// to 0.5 and back over 0.3s, then drifts 15 units outward, where the next cycle begins.
	/// </summary>
	void SetArrowFX(Vector2 pos1, Vector2 pos2)
	{
		Sequence seq = DOTween.Sequence().SetLoops(-1, LoopType.Restart);

		RectTransform rect = arrow[0];
		seq.Insert(0, rect.DOAnchorPos(pos1, 0.1f).SetEase(Ease.OutSine));
		seq.Insert(0.1f, rect.DOScaleX(0.5f, 0.15f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
		seq.Insert(0.4f, rect.DOAnchorPos(pos1 + Vector2.right * 15, 0.3f).SetEase(Ease.Linear));

		rect = arrow[1];
		seq.Insert(0, rect.DOAnchorPos(pos2, 0.1f).SetEase(Ease.OutSine));
		seq.Insert(0.1f, rect.DOScaleX(0.5f, 0.15f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
		seq.Insert(0.4f, rect.DOAnchorPos(pos2 + Vector2.left * 15, 0.3f).SetEase(Ease.Linear));

		seq.Play();
	}

	void SetSettingButton()
	{
		Sequence seq = DOTween.Sequence().SetAutoKill();
		Vector2 pos = btnSettings.anchoredPosition;
		btnSettings.gameObject.SetActive(true);
		// The button starts 100 units above its layout position and drops back with an OutBack
		// overshoot.
		btnSettings.anchoredPosition += Vector2.up * 100;
		seq.Insert(0, btnSettings.DOAnchorPos(pos, 0.5f).SetEase(Ease.OutBack));
		seq.Play().OnComplete(() => CB_PlayUIEnterFX());
	}

	//UI動畫結束後
	void CB_PlayUIEnterFX()
	{
		// The curtain is hidden and the button's parent is moved to the last sibling so it draws
		// on top. Listeners are registered only here, which is why lockUI starts true.
		fullPanel.gameObject.SetActive(false);
		btnMain.transform.parent.SetAsLastSibling();
		lockUI = false;
		UGUIHorizontalListener.Init(btnMain.gameObject, MainButtonEvent);		
		UGUIClickListener.Init(arrow[0].gameObject, ButtonClickEvent);
		UGUIClickListener.Init(arrow[1].gameObject, ButtonClickEvent);
		UGUIClickListener.Init(btnSettings.gameObject, ButtonClickEvent);

		if (pageID == 0)
		{
			tutuDialogue.Launch();	
		}

		ItemCollectionCheck();
	}

	//隨著遊戲進程會解鎖新版面功能
	void ItemCollectionCheck()
	{
		// Collections 3, 6 and 18 are checked in that order and the first match wins, so at most
		// one helper is added here. The board for 18 is added only on page 0, and SwitchScreen1
		// adds it again on later returns to page 0.
		Item_StoryMode.RegisterNewItemTipAction(UnLockNewItemTip);

		if (Item_StoryMode.OnCollection(3))
		{
			Item_Story1_3 script3 = gameObject.AddComponent<Item_Story1_3>();
			itemEventDetector = script3.StopTimer;
		}
		else if (Item_StoryMode.OnCollection(6))
		{
			Item_Story1_6 script6 = gameObject.AddComponent<Item_Story1_6>();
			itemEventDetector = script6.RightArrowClick;
		}
		else if (Item_StoryMode.OnCollection(18) && pageID == 0)
		{
			Item_StoryClickBoard script = gameObject.AddComponent<Item_StoryClickBoard>();
			itemEventDetector = script.Self_Destroy;
			script.Init(30, canvas.transform, 0, new Vector2(-155, -50), new Vector2(200, 600));
		}
	}

	void UnLockNewItemTip(string[] tip)
	{
		AudioPlayer.PlaySE(4);
		// Reads tip[1], so the tip array must have at least two entries.
		NewItemMsg.Launch(tip[1]);
	}

	//玩家點擊按鍵，選擇進入遊戲或是捐贈購買界面
	void MainButtonEvent(int direction)
	{
		// Direction 0 counts as a tap, and any other value is treated as a swipe and subtracted
		// from pageID in SwitchScreen1.
		if (lockUI) return;	
		lockUI = true;

		if (direction == 0) 
		{
			tutuDialogue.SetClickable(false);

			switch (pageID)
            {
                case 0:
					AudioPlayer.Stop();
					AudioPlayer.PlaySE(1);
					ReadyForStageScene();
                    break;
				case 1:
					AudioPlayer.Stop();
					AudioPlayer.PlaySE(1);
					ReadyForDonateScene();
					break;
				case 2:
					AudioPlayer.PlaySE(0);
					ShowComingSoon();
					break;
            }

			//解鎖新功能
			if (Item_StoryMode.OnCollection(3))
			{
				// The collection 3 callback gets null, and only on pages 0 and 1.
				if (pageID < 2 && itemEventDetector != null) 
					itemEventDetector(null);
			}	
			else if (Item_StoryMode.OnCollection(6))
			{
				if (itemEventDetector != null) 
					itemEventDetector(false);
			}			
		} 
		else
		{
			SwitchScreen1(direction);
		}
	}

	//按鍵功能選項
	void ButtonClickEvent(UGUIClickListener ev)
	{
		if (lockUI) return;	
		lockUI = true;

		// This switch matches on the clicked object's name, so the scene objects must keep exactly
		// these names.
		switch (ev.name)
		{
			case "arrow left" :
				// Left passes 1 and lowers pageID, while right passes -1 and raises it.
				SwitchScreen1(1); 
				if (Item_StoryMode.OnCollection(6))
				{
					if (itemEventDetector != null) 
						itemEventDetector(false);
				}
				break;
			case "arrow right":
				SwitchScreen1(-1);
				if (Item_StoryMode.OnCollection(6))
				{
					if (itemEventDetector != null) 
						itemEventDetector(true);
				}
				break;
			case "btnSettings" :
				ShowSettingsScreen();
				if (Item_StoryMode.OnCollection(6))
				{
					if (itemEventDetector != null) 
						itemEventDetector(false);
				}
				break;
		}
	}

	/// <summary>
	/// A tap on page 2 leaves lockUI set, and from this code it is cleared only through this method
	/// or the public field.
	/// </summary>
	public void UnlockUI()
	{
		lockUI = false;
	}


	//用左右按鈕進行轉場
	void SwitchScreen1(int direction)
	{
		AudioPlayer.PlaySE(0);
		tutuDialogue.SetClickable(false);

		// With three sprites last is 2, so pageID 0 with direction 1 gives -1 and wraps to 2, and
		// pageID 2 with direction -1 gives 3 and wraps to 0.
		pageID -= direction;
		int last = btnMainSprites.Length - 1;
		if (pageID < 0)
		{
			pageID = last;
		}
		else if (pageID > last)
		{
			pageID = 0;
		}
		//若解鎖新功能
		if (Item_StoryMode.OnCollection(18)) 
		{
			//解鎖本地Egg Story
			if (pageID == 0)
			{
				// Each arrival on page 0 adds a new board and stores its Self_Destroy, and leaving
				// page 0 calls it with null.
				Item_StoryClickBoard board = gameObject.AddComponent<Item_StoryClickBoard>();
				itemEventDetector = board.Self_Destroy;
				board.Init(30, canvas.transform, 0, new Vector2(-155, -50), new Vector2(200, 600));
			}
			else 
			{
				if (itemEventDetector != null)
					itemEventDetector(null);
			}
		}
		

		Sequence seq = DOTween.Sequence().SetAutoKill();
		fullPanel.gameObject.SetActive(true);
		seq.Insert(0, fullPanel.DOFade(1, 0.2f).SetEase(Ease.Linear));
		RectTransform rect = btnMain.rectTransform;
		// The button slides 100 units toward the swipe direction, to x=100 for 1 and x=-100 for
		// -1.
		Vector2 touchPos = new Vector2(100 * direction, -370);
		seq.Insert(0, rect.DOAnchorPos(touchPos, 0.2f).SetEase(Ease.OutSine));
		seq.Insert(0, btnMain.DOFade(0, 0.2f).SetEase(Ease.Linear));

		// This keeps the curtain fully opaque for another 0.1s before SwitchScreen2 swaps screens.
		seq.Insert(0.2f, fullPanel.DOFade(1, 0.1f));

		seq.Play().OnComplete(() => { SwitchScreen2(); });
	}

	void SwitchScreen2()
	{	
		// The old screen is destroyed immediately so that UnloadUnusedAssets can free what only it
		// referenced.
		DestroyImmediate(currentScreen);
		Resources.UnloadUnusedAssets();

		switch (pageID)
		{
			case 0: //載入Play畫面
				currentScreen = Instantiate(Resources.Load<GameObject>(GameConst.resoMainScreen + "Screen_Play"));
				ScreenPlay scriptPlay = currentScreen.GetComponent<ScreenPlay>();
				scriptPlay.PlayLoopAnimations(0.3f);
				break;
			case 1: //載入Donate畫面
				currentScreen = Instantiate(Resources.Load<GameObject>(GameConst.resoMainScreen + "Screen_Donate"));
				break;
			case 2: //載入ComingSoon畫面
				currentScreen = Instantiate(Resources.Load<GameObject>(GameConst.resoMainScreen + "Screen_ComingSoon"));
				break;
		}

		Sequence seq = DOTween.Sequence();

		RectTransform rect = btnMain.rectTransform;
		Vector2 pos = rect.anchoredPosition;
		// Mirroring x makes a button that left at x=100 re-enter from x=-100. The sprite swap
		// happens in OnPlay after the 0.2s delay, while the button is still faded out.
		rect.anchoredPosition = new Vector2(-pos.x, pos.y);
		
		seq.Insert(0.2f, rect.DOAnchorPos(new Vector2(0, -370), 0.3f).SetEase(Ease.OutBack).OnPlay(
		() =>
		{
			btnMain.sprite = btnMainSprites[pageID];
			btnMain.SetNativeSize();
			btnMain.color = Color.white;
		}));
		seq.Insert(0.2f, fullPanel.DOFade(0, 0.5f).SetEase(Ease.Linear));
		
		seq.OnComplete(() =>
		{
			fullPanel.gameObject.SetActive(false);
			lockUI = false;
			if (pageID == 0) 
				tutuDialogue.Launch();
		});

		seq.Play();
	}

	//點擊設定按鈕
	void ShowSettingsScreen()
	{
		AudioPlayer.PlaySE(0);

		fullPanel.rectTransform.SetAsLastSibling();
		// Default Color is transparent black, so the curtain fades in to opaque black.
		fullPanel.color = new Color();
		fullPanel.gameObject.SetActive(true);

		Sequence seq = DOTween.Sequence().SetAutoKill();
		Image img = btnSettings.GetComponent<Image>();
		Color target = new Color(0.35f, 0.35f, 0.35f, 1);
		// The colour is set to the target right away, so this tween changes nothing visible and
		// only holds the darkened colour for 0.1s before OnComplete restores white.
		img.color = target;
		seq.Insert(0, img.DOColor(target, 0.1f).SetEase(Ease.OutExpo).OnComplete(() => { img.color = Color.white; }));
		seq.Insert(0.2f, fullPanel.DOFade(1, 0.2f).SetEase(Ease.OutSine));
		
		seq.Play().OnComplete(() =>
		{
			// The screen is only deactivated, which lets LeaveSettingsScreen show it again without
			// reloading.
			currentScreen.SetActive(false);

			GameObject settingsScreen = Instantiate(Resources.Load<GameObject>(GameConst.resoSettings));
			settingsScreen.SetActive(true);
		});
	}

	public void LeaveSettingsScreen()
	{
		currentScreen.SetActive(true);

		Tween tween = fullPanel.DOFade(0, 0.2f).SetEase(Ease.Linear).SetAutoKill();
		tween.OnComplete(() => 
		{
			Resources.UnloadUnusedAssets();
			fullPanel.gameObject.SetActive(false);
			// This resets the curtain to transparent white after hiding it. The button's parent
			// goes back on top because ShowSettingsScreen moved the curtain above it.
			fullPanel.color = new Color(1,1,1,0);
			btnMain.rectTransform.parent.SetAsLastSibling();
			lockUI = false;
		}).Play();
	}

	//決定進入遊戲戲劇模式
	void ReadyForStageScene()
	{
		SickGod.SetStageWorld(StageWorld.Story1);
		SickGod.SetStageID(1);

		//按鍵消失淡出
		Sequence seq = DOTween.Sequence().SetAutoKill();
		// A CanvasGroup fades the button's parent and all of its children together.
		CanvasGroup cg = btnMain.transform.parent.gameObject.AddComponent<CanvasGroup>();
		seq.Insert(0, cg.DOFade(0, 0.3f).SetEase(Ease.OutSine));
		//主按鈕動態轉場
		ScreenPlay scriptPlay = currentScreen.GetComponent<ScreenPlay>();
		// The same sequence is handed to ScreenPlay before it plays.
		scriptPlay.ReadyForNextScene(seq);

		//布幕淡出
		float delaySec = 1.3f;
		fullPanel.rectTransform.SetAsLastSibling();
		fullPanel.color = new Color();
		fullPanel.gameObject.SetActive(true);
		seq.Insert(delaySec, fullPanel.DOFade(1, 0.3f).SetEase(Ease.OutSine).OnComplete(() =>
		{
			// KillAll also stops the endless SetArrowFX loop before the scene changes.
			DOTween.KillAll();
			SceneSystem.SwitchScene("Stage");
		}));

		seq.Play();
	}

	//決定進入遊戲捐獻模式
	void ReadyForDonateScene()
	{
		Sequence seq = DOTween.Sequence().SetAutoKill();
		Transform tran = currentScreen.transform;
		// The screen zooms to 1.5x and shifts over 1s while the curtain fades in over 0.3s, and
		// OnComplete fires when the 1s tweens end.
		seq.Insert(0, tran.DOScale(1.5f, 1f).SetEase(Ease.OutExpo));
		seq.Insert(0, tran.DOLocalMove(new Vector3(1.2f, -2f, 0), 1f).SetEase(Ease.OutExpo));

		//按鍵消失淡出
		CanvasGroup cg = btnMain.transform.parent.gameObject.AddComponent<CanvasGroup>();
		seq.Insert(0, cg.DOFade(0, 0.3f).SetEase(Ease.OutSine));
		
		//布幕淡出
		fullPanel.color = new Color();
		fullPanel.gameObject.SetActive(true);
		seq.Insert(0, fullPanel.DOFade(1, 0.3f).SetEase(Ease.Linear));
		seq.OnComplete(() => 
		{
			DOTween.KillAll();
			SceneSystem.SwitchScene("Donate");
		});

		seq.Play();
	}

	void ShowComingSoon()
	{
		// A new item is unlocked only while collection 5 is active and the page is ComingSoon, and
		// the page's own ShowPage1 then runs.
		if (Item_StoryMode.OnCollection(5) && 
			pageID == 2)
		{
			Item_StoryMode.UnlockNewItem();
		}

		ScreenComingSoon script = currentScreen.GetComponent<ScreenComingSoon>();
		script.ShowPage1();
	}
}
