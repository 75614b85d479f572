/*
 * Runs a timed click minigame on a UI canvas: Launch plays an opening tween chain that ends in
 * GameStart, which starts the countdown and routes clicks on clickBoard to GlassWallClickEvent.
 * Each accepted click counts in the nested data object, which says when the glass sprite should
 * advance and when the glass is fully broken. Breaking it first leads through Clear and
 * GlassBrokenFX to ExplosionManager.ReadyStep3, while an expired timer leads through TimeUp to
 * PreachFailed. The data.lockUI flag and the clickTimer debounce gate input, and idle and active
 * orbs move between two lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ExplosionPart2:MonoBehaviour {
	[System.Serializable]
	public class ExplosionPart2_Data
	{
		// 計時器
		[Header("計時器")]
		public float timer = 60;
		// 總點擊數
		[Header("總點擊數")]
		public int clickMax = 100;
		// 尚需點擊數
		[Header("尚需點擊數")]
		public int clickRemaining;
		// UI鎖定
		[Header("UI鎖定")]
		public bool lockUI = true;
		// 玻璃狀態
		[Header("玻璃狀態")]
		public int glassState = 0;
		// 切換點
		[Header("切換點")]
		public int[] switchPoints;

		/// <summary>
		/// Splits clickMax into five equal thresholds, so the default 100 gives 20, 40, 60, 80,
		/// 100. Despite its name, clickRemaining counts clicks made upward from zero.
		/// </summary>
		public void Init(){
			switchPoints = new int[5];
			float slice = clickMax / 5f;
			for(int i = 0;i < 5;i++){
				switchPoints[i] = Mathf.FloorToInt(slice * (i+1));
			}
			clickRemaining = 0;
			glassState = 0;
		}

		///<summary>
		/// 點擊檢查，玻璃是否已全破
		/// </summary>
		public bool ClearCheck(){
			// Counts the click before comparing, so the click that brings the count to clickMax
			// returns true.
			return ++clickRemaining == clickMax;
		}

		///<summary>
		/// 切換玻璃狀態
		/// </summary>
		public bool SwitchGlassState(){
			// Advances one state per matching threshold. With 100 clicks, click 20 moves 0 to 1
			// and click 80 moves 3 to 4. Click 100 goes to Clear first, so this path only ever
			// shows sprites 0 to 3.
			if(clickRemaining == switchPoints[glassState]){
				glassState = Mathf.Clamp(++glassState,0,4);
				return true;
			}else return false;
		}
	}

	[Header("數據")]
	public ExplosionPart2_Data data;

	[Header("背景")]
	public RectTransform[] bg;
	public RectTransform clickBoard;
	public Image[] bigTexts;

	[Header("玻璃牆")]
	public Image glass;
	public Sprite[] sprGlass;

	[Header("特效")]
	public Image circle;
	public Image shards;
	public RectTransform focusLine;
	public List<CircleEvent> circleList1;
	List<CircleEvent> circleList2 = new List<CircleEvent>();

	[Header("UI")]
	public Image[] imgTimer;
	public RectTransform finger;
	public float clickTimer;

	[Header("音效")]
	public AudioClip[] auClips;

	Sequence seqTimer;
	Sequence seqFocus;
	Sequence seqBigtext;

	public void Launch(){
		imgTimer[0].transform.parent.gameObject.SetActive(false);
		// 讓背景動
		bg[0].DOAnchorPosY(960,0.1f).SetEase(Ease.Linear).SetLoops(-1).Play();
		// 初始化獨立光球
		foreach(CircleEvent ev in circleList1){
			// Each orb gets RecycleFlash as its callback, which moves it from the active list back
			// to the idle pool.
			ev.Init(RecycleFlash);
		}
		// 開啟氣門
		OpenAtrial();
	}

	void Update(){
		if(clickTimer > 0){
			// Counts the click debounce down to zero. GlassWallClickEvent ignores input while this
			// value is above zero.
			clickTimer = Mathf.MoveTowards(clickTimer,0,Time.deltaTime);
		}
	}

	/// <summary>
	/// 開啟氣門
	/// </summary>
	void OpenAtrial(){
		// Pulses both background frames twice, at 0s and 0.4s. At 1.3s it fades in the timer,
		// shrinks the frames to 200 wide, starts the text shake and flashes the focus line. The
		// game begins only when the whole sequence completes.
		Sequence seq = DOTween.Sequence().SetAutoKill(true);
		float t = 0f;
		seq.Insert(t,
		   bg[1].DOSizeDelta(new Vector2(360,960),0.15f)
		   .SetEase(Ease.OutCirc).SetLoops(2,LoopType.Yoyo)
		   .OnPlay(()=>{ AudioPlayer.PlaySE(auClips[0]); })
		);
		seq.Insert(t,bg[2].DOSizeDelta(new Vector2(360,960),0.15f).SetEase(Ease.OutCirc).SetLoops(2,LoopType.Yoyo));

		t += 0.4f;
		seq.Insert(t,
		   bg[1].DOSizeDelta(new Vector2(300,960),0.15f)
		   .SetEase(Ease.OutCirc).SetLoops(2,LoopType.Yoyo)
		   .OnPlay(()=>{ AudioPlayer.PlaySE(auClips[0]); })
		);
		seq.Insert(t,bg[2].DOSizeDelta(new Vector2(300,960),0.15f).SetEase(Ease.OutCirc).SetLoops(2,LoopType.Yoyo));

		t += 0.9f;
		var color = new Color(1,1,1,0);
		// The timer parts start fully transparent so the fade-ins at 1.3s are visible. Their
		// parent is activated in the first fade's OnPlay.
		imgTimer[0].color = color;
		seq.Insert(t,imgTimer[0].DOFade(1,0.2f).SetEase(Ease.OutSine).OnPlay(()=>{
			AudioPlayer.PlaySE(1);	// SE1：65%加成
			var size = new Vector2(200,960);
			bg[2].sizeDelta = size;
			bg[1].sizeDelta = size;
			SetBigTextsFX();
			imgTimer[0].transform.parent.gameObject.SetActive(true);
		}));
		imgTimer[1].color = color;
		seq.Insert(t,imgTimer[1].DOFade(1,0.2f).SetEase(Ease.OutSine));
		imgTimer[2].color = color;
		seq.Insert(t+0.1f,imgTimer[2].DOFade(1,0.1f).SetEase(Ease.OutSine));

		var cg = focusLine.GetComponent<CanvasGroup>();
		cg.alpha = 1;
		seq.Insert(t,
		  focusLine.DOScale(1.5f,0.4f).SetEase(Ease.OutSine)
		  .OnPlay(()=>{ cg.gameObject.SetActive(true);})
		);
		seq.Insert(t,cg.DOFade(0,0.4f).SetEase(Ease.OutSine));

		seq.Play().OnComplete(()=>{ GameStart(); });
	}

	/// <summary>
	/// 開啟氣門結束後，文字變小，提字與UI出現
	/// </summary>
	void SetBigTextsFX(){
		foreach(var item in bigTexts){
			item.gameObject.SetActive(true);
		}
		// Shakes texts 1, 2, 4 and 5 by 20 units in opposite diagonals, in an endless 0.05s yoyo.
		// Texts 0 and 3 stay still.
		seqBigtext = DOTween.Sequence()
		  .SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);
		// 5%真相
		// 5真相右邊線
		var t1 = bigTexts[1].rectTransform;
		var goTo = t1.anchoredPosition + new Vector2(-20,-20);
		seqBigtext.Insert(0,t1.DOAnchorPos(goTo,0.05f));
		// 65%加成
		var t2 = bigTexts[2].rectTransform;
		goTo = t2.anchoredPosition + new Vector2(20,20);
		seqBigtext.Insert(0,t2.DOAnchorPos(goTo,0.05f));
		// 35你愛的人
		// 35 你愛的左邊線
		var t3 = bigTexts[4].rectTransform;
		goTo = t3.anchoredPosition + new Vector2(-20,-20);
		seqBigtext.Insert(0,t3.DOAnchorPos(goTo,0.05f));
		// 30的人影響
		var t4 = bigTexts[5].rectTransform;
		goTo = t4.anchoredPosition + new Vector2(20,20);
		seqBigtext.Insert(0,t4.DOAnchorPos(goTo,0.05f));
		// 這緩慢震動效果
		seqBigtext.Play();
	}

	/// <summary>
	/// 開始遊戲
	/// </summary>
	void GameStart(){
		// 準心動畫
		var cg = focusLine.GetComponent<CanvasGroup>();
		cg.gameObject.SetActive(false);
		cg.alpha = 1;
		focusLine.localScale = Vector3.one;
		// Built once and replayed by every click through Restart. It snaps the line visible, fades
		// it out over 0.2s, then deactivates it.
		seqFocus = DOTween.Sequence().Insert(0,cg.DOFade(0,0.2f).SetEase(Ease.OutSine));
		seqFocus.OnPlay(()=>{
			// 跳到隨機角度
			float rndAngle = focusLine.localEulerAngles.z;
			// Jumps roughly to the opposite side with up to 90 degrees of integer jitter. From 30
			// degrees the result is between 120 and 299.
			rndAngle += 180 + UnityEngine.Random.Range(-90,90);
			rndAngle %= 360;
			focusLine.localEulerAngles = Vector3.forward * rndAngle;

			focusLine.gameObject.SetActive(true);
			cg.alpha = 1;
		});
		seqFocus.OnComplete(()=>{
			focusLine.gameObject.SetActive(false);
		});
		// 顯示手指
		finger.gameObject.SetActive(true);
		// 計時器
		var timerHead = imgTimer[2].rectTransform;
		// Over data.timer seconds, the head slides 209 units left while the fill drains, so both
		// reach the end together and then TimeUp runs.
		var posRemain = timerHead.anchoredPosition.x - 209;

		seqTimer = DOTween.Sequence().SetAutoKill(true)
		  .Insert(0,imgTimer[1].DOFillAmount(0,data.timer).SetEase(Ease.Linear))
		  .Insert(0,timerHead.DOAnchorPosX(posRemain,data.timer).SetEase(Ease.Linear));

		seqTimer.Play().OnComplete(()=>{
			TimeUp();
		});
		// 數據初始化
		data.Init();
		data.lockUI = false;
		clickBoard.gameObject.SetActive(true);
		UGUIClickListener_Pos.Init(
			clickBoard.gameObject,
			GlassWallClickEvent
			);
	}

	/// <summary>
	/// 玻璃牆點擊判斷
	/// </summary>
	void GlassWallClickEvent(Vector2 pos){
		// Checked first so that locked or debounced clicks spawn no effects and are not counted.
		if(data.lockUI || clickTimer > 0){ return; }
		// 點擊設時
		clickTimer = 0.05f;
		// 產生閃電
		ShowFlash(pos);
		// 加入點擊就會位移、變色、大小改變閃電光球
		focusLine.anchoredPosition = pos;
		seqFocus.Restart();	// 放開就會隱藏
		// 點擊數量增加
		if(data.ClearCheck()){
			// 玻璃全碎
			Clear();
		}else{
			GlassStateCheck();
		}
	}

	/// <summary>
	/// 檢查是否達到切換玻璃狀態的條件，玻璃狀態變化
	/// </summary>
	void GlassStateCheck(){
		if(data.SwitchGlassState()){
			// 玻璃狀態變換
			int state = data.glassState - 1;
			// 換圖
			glass.sprite = sprGlass[state];
			glass.SetNativeSize();
			// 是第0張圖就顯示玻璃牆
			if(state == 0){
				glass.gameObject.SetActive(true);
			}
			// 卸載刪除掉的圖
			sprGlass[state] = null;
			Resources.UnloadUnusedAssets();
			// 音效
			AudioPlayer.PlaySE(auClips[state+2]);
			// 玻璃動畫
			glass.DOKill();
			glass.color = Color.white;
			glass.DOFade(0.5f,0.5f).SetEase(Ease.Linear).SetAutoKill(true).Play();
			var rt = glass.rectTransform;
			rt.DOKill();
			rt.localScale = Vector3.one;
			rt.DOScale(1.05f,0.05f).SetEase(Ease.OutCirc)
			  .SetLoops(2,LoopType.Yoyo).SetAutoKill(true).Play();
		}else{
			// 開始-100聲音
			AudioPlayer.PlaySE(auClips[1]);
		}
	}

	/// <summary>
	/// 讓劍氣影像，根據位置顯示
	/// </summary>
	void ShowFlash(Vector2 pos){
		// 取出光球
		CircleEvent ev = null;
		// Idle orbs are used first. When none are idle, the oldest active orb is deactivated and
		// reactivated so its effect restarts at the new position.
		if(circleList1.Count > 0){
			// 取出未動的
			ev = circleList1[0];
			circleList1.RemoveAt(0);
		}
		else
		{
			// 取出再度擊打的
			ev = circleList2[0];
			circleList2.RemoveAt(0);
			ev.gameObject.SetActive(false);
		}
		// 加入半透空閒中
		circleList2.Add(ev);
		// 定位
		ev.SetPos(pos);
		// 開啟物件進入常態
		ev.gameObject.SetActive(true);
	}

	/// <summary>
	/// 光球回收表
	/// </summary>
	void RecycleFlash(CircleEvent ev){
		// Remove has no effect if the orb is not in the active list.
		ev.gameObject.SetActive(false);
		circleList2.Remove(ev);
		circleList1.Add(ev);
	}

	/// <summary>
	/// 玻璃全破
	/// </summary>
	void Clear(){
		// Locks input and kills seqTimer so that TimeUp can no longer fire after the glass is
		// broken.
		data.lockUI = true;
		clickBoard.gameObject.SetActive(false);
		// 計時器關閉
		imgTimer[0].transform.parent.gameObject.SetActive(false);
		seqTimer.Kill();
		// 玻璃全碎動畫
		Sequence seq = DOTween.Sequence().SetAutoKill(true);
		var rt = circle.rectTransform;
		rt.localScale = Vector3.one * 5;
		float t = 0;
		seq.Insert(t,rt.DOScale(0.2f,0.3f).SetEase(Ease.OutSine)
		    .OnPlay(()=>{ circle.gameObject.SetActive(true); }));	// 張開
		// The circle shrinks from scale 5 and is cut off at 0.2s. It then blinks between 0 and 1
		// every 0.035s until 0.41s and ends hidden.
		t += 0.2f;
		seq.Insert(t,rt.DOScale(0,0f));
		t += 0.035f;
		seq.Insert(t,rt.DOScale(1,0f));
		t += 0.035f;
		seq.Insert(t,rt.DOScale(0,0f));
		t += 0.035f;
		seq.Insert(t,rt.DOScale(1,0f));
		t += 0.035f;
		seq.Insert(t,rt.DOScale(0,0f));
		t += 0.035f;
		seq.Insert(t,rt.DOScale(1,0f));
		t += 0.035f;
		seq.Insert(t,rt.DOScale(0,0f));

		seq.Play().OnComplete(()=>{
			GlassBrokenFX();
		});
	}

	/// <summary>
	/// 玻璃破碎影業
	/// </summary>
	void GlassBrokenFX(){
		AudioPlayer.Stop();
		AudioPlayer.PlaySE(auClips[6]);
		var manager = FindObjectOfType(typeof(ExplosionManager)) as ExplosionManager;
		var rt = glass.rectTransform;
		glass.sprite = sprGlass[4];
		glass.SetNativeSize();
		rt.DOKill();
		glass.DOKill();
		rt.localScale = Vector3.one;
		glass.color = Color.white;
		// Sorting order 90 draws the broken glass above the other layers for the final frame.
		glass.GetComponent<Canvas>().sortingOrder = 90;
		// 背景斷線光停止
		// 準星、聚光放大停止
		bg[0].DOKill();
		seqFocus.Kill();
		seqBigtext.Kill();
		// 破碎圖產生
		shards.gameObject.SetActive(true);
		Sequence seq = DOTween.Sequence().SetAutoKill(true);
		seq.Append(shards.rectTransform.DOScale(1.5f,1.5f).SetEase(Ease.OutSine));
		seq.Append(shards.DOFade(0,0.5f).SetEase(Ease.Linear));
		// A zero-to-zero fade that only holds the shards hidden for another 0.1s before the
		// manager is notified.
		seq.Append(shards.DOFade(0,0.1f));
		seq.Play().OnComplete(()=>{
			manager.ReadyStep3(gameObject);
		});
		// 碎劍出現
		manager.ReadyStep3(null);
	}

	/// <summary>
	/// 時間到
	/// </summary>
	void TimeUp(){
		data.lockUI = true;
		// 文字動畫關閉
		seqBigtext.Kill();
		imgTimer[0].transform.parent.gameObject.SetActive(false);
		// glass關閉
		glass.gameObject.SetActive(false);

		var manager = FindObjectOfType(typeof(ExplosionManager)) as ExplosionManager;
		// Stage 0 is reported immediately, and stage 1 is reported when the drop-and-widen
		// sequence ends at 2.0s.
		manager.PreachFailed(0); // 失敗系統包

		// 文字DOWN
		Tween[] textDrops = new Tween[6];
		for(int i = 0;i < 6;i++){
			var rt = bigTexts[i].rectTransform;
			var posdown = rt.anchoredPosition.y - 1500;
			textDrops[i] = rt.DOAnchorPosY(posdown,1f).SetEase(Ease.InCubic);
		}
		var seq = DOTween.Sequence().SetAutoKill(true);
		// Texts 3 to 5 fall first, at 0.5s, with a sound. Texts 0 to 2 follow at 0.8s, each moving
		// 1500 units down over 1s.
		seq.Insert(0.5f,textDrops[3].OnPlay(()=>{
			AudioPlayer.PlaySE(10);
		}));
		seq.Insert(0.5f,textDrops[4]);
		seq.Insert(0.5f,textDrops[5]);
		seq.Insert(0.8f,textDrops[0]);
		seq.Insert(0.8f,textDrops[1]);
		seq.Insert(0.8f,textDrops[2]);

		// 背景框加寬
		var c1 = bg[1].GetComponent<Canvas>();
		// The frames override sorting at order 20 so they are drawn above the falling texts while
		// they widen to 420 from 1.5s to 2.0s.
		c1.overrideSorting = true;
		c1.sortingOrder = 20;
		var c2 = bg[2].GetComponent<Canvas>();
		c2.overrideSorting = true;
		c2.sortingOrder = 20;
		var goSize = new Vector2(420,960);
		seq.Insert(1.5f,bg[1].DOSizeDelta(goSize,0.5f).SetEase(Ease.InCirc));
		seq.Insert(1.5f,bg[2].DOSizeDelta(goSize,0.5f).SetEase(Ease.InCirc));
		// 拉閃光帶，文字位置下降
		seq.OnComplete(()=>{
			bg[0].DOKill();
			seqFocus.Kill();
			manager.PreachFailed(1);
		});
		seq.Play();
	}
}
