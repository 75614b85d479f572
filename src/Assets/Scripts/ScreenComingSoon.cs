/*
 * Drives a coming-soon screen with DOTween sequences. Start slides the curtain away, swings the
 * spotlight in, and then leaves the spotlight drifting on an endless loop. ButtonClickEvent routes
 * clicks by object name to the transitions and is gated by lockUI: a handled click locks the UI,
 * and the transition's completion unlocks it again, except ClosePage, which hands control back to
 * MenuManager. ShowPage1 and ShowPage2 record the visible CanvasGroup in currentPage so that
 * ClosePage knows what to shrink. The nested Page1 and Page2 classes hold each page's images and
 * build its staged reveal.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GAF.Core;
using GAF.Assets;
using System;

public class ScreenComingSoon : MonoBehaviour {
	public Canvas canvas;
    [Header("布幕")]
	public RectTransform	plane;
    [Header("聚光燈")]
	public RectTransform	spotlight;
    [Header("分頁1")]
	public Page1	page1;
    [Header("分頁2")]
	public Page2	page2;
    [Header("返回按鈕")]
	public Image	btnBack;
    [Header("背景")]
	public Image	bg;
    [Header("UI鎖定")]
	public bool		lockUI		= true;

	Sequence	seqLight;
	/// <summary>
	/// Null until ShowPage1 or ShowPage2 runs, and ClosePage reads it.
	/// </summary>
	CanvasGroup	currentPage;

	#region Flow
    void Start() {
		canvas.worldCamera	= Camera.main;

		btnBack.gameObject.SetActive(false);
		Sequence	seq	= DOTween.Sequence().SetAutoKill(true);
		float	seqTime	= 0;
		{
			// Both curtain targets are measured from the starting x. The curtain overshoots to
			// x-1050 over 1s, then settles back to x-1000 in 0.3s.
			seq.Insert(seqTime, plane.DOAnchorPosX(plane.anchoredPosition.x	- 1050, 1).SetEase(Ease.OutSine));
			seq.Insert(seqTime+1, plane.DOAnchorPosX(plane.anchoredPosition.x - 1000, 0.3f).SetEase(Ease.InSine));
			seq.Insert(seqTime, spotlight.DOAnchorPosX(300, 0.8f).SetEase(Ease.OutSine));
			seqTime += 0.8f;
			// The spotlight reaches x=300 at 0.8s and swings back to x=-15 by 1.3s, which ends the
			// sequence and starts the idle loop from that spot.
			seq.Insert(seqTime, spotlight.DOAnchorPosX(-15, 0.5f).SetEase(Ease.InSine));
			seq.OnComplete(()=>{
				SetLightFX();
			});
		}
		seq.Play();

        page2.Init();

		// The enter and shop listeners sit on the mask images' parents, and the switch below
		// matches against those parents' names.
		UGUIClickListener.Init(btnBack.gameObject, ButtonClickEvent);
		GameObject	enterObj = page1.btnEnterMask.transform.parent.gameObject;
		UGUIClickListener.Init(enterObj, ButtonClickEvent);
		GameObject	shopObj	= page2.btnShopstoreMask.transform.parent.gameObject;
		UGUIClickListener.Init(shopObj, ButtonClickEvent);
	}
    void ButtonClickEvent(UGUIClickListener ev) {
        if(lockUI) {
            return;
        }
		// Locks before dispatching so that repeated taps during a transition are dropped.
		lockUI = true;

		AudioPlayer.PlaySE(0);
		switch(ev.name) {
			case "btnEnter": ShowPage2(); break;
			case "btnShopStore": ShowShopStore(); break;
			case "btnBack":	ClosePage(); break;
			// Unknown names release the lock at once; otherwise the UI would stay frozen.
			default: lockUI = false; break;
		}
    }

	void UnlockUI() {
		lockUI = false;
	}

	#endregion
	private void SetLightFX() {
		// Each loop runs 1.2 + 1.6 + 1 = 3.8s and ends back at pos, so the infinite repeat has no
		// jump.
		seqLight = DOTween.Sequence().SetLoops(-1);
		Vector2	pos		= spotlight.anchoredPosition;
		Vector2	target	= pos + new Vector2(-80, 70);
		Vector2	target2 = pos + new Vector2(100, 120);
		seqLight.Append(spotlight.DOAnchorPos(target, 1.2f).SetEase(Ease.Linear));
		seqLight.Append(spotlight.DOAnchorPos(target2, 1.6f).SetEase(Ease.Linear));
		seqLight.Append(spotlight.DOAnchorPos(pos, 1f).SetEase(Ease.Linear));
		seqLight.Play();
	}
	#region TransitionIn
    public void ShowPage1() {
		currentPage	= page1.cg;

		btnBack.color	= new Color(1,1,1,0);
		btnBack.gameObject.SetActive(true);
		Sequence	seq	= DOTween.Sequence().SetAutoKill(true);
		{
			// The backdrop darkens to 85% over 0.3s, and the back button then fades in from 0.3s
			// to 0.8s before Page1's reveal starts with no extra delay.
			seq.Insert(0, bg.DOFade(0.85f, 0.3f).SetEase(Ease.Linear));
			seq.Insert(0.3f, btnBack.DOFade(1, 0.5f).SetEase(Ease.OutSine));
			seq.OnComplete(()=>{
				page1.ShowPage(UnlockUI, 0);
			});
		}
		seq.Play();
	}

    public void ShowPage2() {
		currentPage	= page2.cg;

		Sequence	seq	= DOTween.Sequence().SetAutoKill(true);
		// Press feedback: the parent image is tinted to 35% grey. Tweening it to that same colour
		// holds the tint for 0.1s, its completion restores white, and the second 0.1s step then
		// swaps pages.
		Image	img	= page1.btnEnterMask.transform.parent.GetComponent<Image>();
		Color	c	= new Color(0.35f, 0.35f, 0.35f, 1);
		img.color	= c;
		{
			seq.Insert(0, img.DOColor(c, 0.1f).SetEase(Ease.OutExpo).OnComplete(()=>{
				img.color = Color.white;
			}));
			seq.Insert(0.1f, img.DOFade(1, 0.1f).OnComplete(()=>{
				page1.cg.gameObject.SetActive(false);
				page2.ShowPage(UnlockUI);
			}));
		}
		seq.Play();
    }

    public void ShowShopStore() {
		Sequence	seq	= DOTween.Sequence().SetAutoKill(true);
		Image		img	= page2.btnShopstoreMask.transform.parent.GetComponent<Image>();
		Color		c	= new Color(0.35f, 0.35f, 0.35f, 1);
		img.color		= c;
		{
			seq.Insert(0, img.DOColor(c, 0.1f).SetEase(Ease.OutExpo).OnComplete(()=>{
				img.color = Color.white;
			}));
			// The press effect ends after 0.3s. The lock is released before analytics are sent and
			// the external store page opens.
			seq.Insert(0.1f, img.DOFade(1, 0.2f).OnComplete(()=>{
				UnlockUI();
				AnalyticsSender.ShopStoreLinkEvent("Coming Soon");
				Application.OpenURL("http://www.shop.example/store.html");
			}));
		}
		seq.Play();
    }
	#endregion

	#region TransitionOut
	/// <summary>
	/// Timeline: the back button fades from 0 to 0.3s, the page pops to 1.3x from 0.2 to 0.3s, then
	/// shrinks to 0.85x while fading from 0.3 to 0.5s, and the backdrop clears from 0.5 to 0.8s.
	/// </summary>
	void ClosePage(){
		Sequence	seq	= DOTween.Sequence().SetAutoKill(true);
		{
			float	seqTime	= 0;
			seq.Insert(seqTime, btnBack.DOFade(0, 0.3f).SetEase(Ease.OutSine));
			seqTime += 0.2f;
			seq.Insert(seqTime, currentPage.transform.DOScale(1.3f, 0.1f).SetEase(Ease.OutSine));
			seqTime += 0.1f;
			seq.Insert(seqTime, currentPage.transform.DOScale(0.85f, 0.2f).SetEase(Ease.InSine));
			seq.Insert(seqTime, currentPage.DOFade(0, 0.2f).SetEase(Ease.Linear));
			seqTime += 0.2f;
			seq.Insert(seqTime, bg.DOFade(0, 0.3f).SetEase(Ease.OutSine));
			seq.OnComplete(()=>{
				// This screen's own lockUI stays set, and the menu behind it is unlocked instead.
				MenuManager	m	= (MenuManager)FindObjectOfType(typeof(MenuManager));
				m.UnlockUI();
			});
		}
		seq.Play();
	}
	#endregion

    void OnDestroy() {
		// seqLight is assigned only once the intro sequence finishes.
		seqLight.Kill();
		page2.tweenNewText.Kill();
	}

	[System.Serializable]
	public class Page1 {
		public CanvasGroup	cg;

		[Header("文字1的遮罩")]
		public Image	text1Mask;
		[Header("文字2")]
		public Image	text2;
		[Header("弧線")]
		public Image	arc;
		[Header("兔兔圖像")]
		public Image	tutu1;
		[Header("按鈕")]
		public Image	btnEnterMask;

		/// <summary>
		/// Resets the CanvasGroup left shrunk and faded by ClosePage. It then reveals items at
		/// delaySec + 0, 0.1, 0.3, 0.5 and 0.85, and calls ev at delaySec + 1.35.
		/// </summary>
		public void ShowPage(TweenCallback ev, float delaySec) {
			cg.transform.localScale	= Vector3.one;
			cg.alpha		= 1;
			cg.gameObject.SetActive(true);
			// These parents are hidden here and re-enabled by their tweens' OnPlay, so they first
			// appear when their step begins.
			text1Mask.transform.parent.gameObject.SetActive(false);
			btnEnterMask.transform.parent.gameObject.SetActive(false);

			Sequence	seq		= DOTween.Sequence().SetAutoKill(true);
			float		seqTime = delaySec;
			{
				tutu1.rectTransform.localScale	= new Vector2(1, 0.4f);
				seq.Insert(seqTime, tutu1.rectTransform.DOScaleY(1, 0.3f).SetEase(Ease.OutBack).OnPlay(()=>{
					AudioPlayer.PlaySE(2);
				}));
				seqTime += 0.1f;
				arc.color	= new Color(1,1,1,0);
				// A zero-length fade makes the arc pop in at delaySec + 0.1.
				seq.Insert(seqTime, arc.DOFade(1, 0));
				seqTime += 0.2f;
				Transform	rect1	= text1Mask.transform.parent;
				rect1.localScale	= new Vector2(1, 2);
				text1Mask.color		= Color.white;
				seq.Insert(seqTime, rect1.DOScaleY(1, 0.2f).SetEase(Ease.OutCirc).OnPlay(()=>{
					AudioPlayer.PlaySE(2);
				}));
				// The white mask fades out over the text while its parent squashes from 2x height
				// to 1x, which uncovers the first text.
				seq.Insert(seqTime, text1Mask.DOFade(0, 0.2f).SetEase(Ease.Linear).OnPlay(()=>{
					rect1.gameObject.SetActive(true);
				}));

				seqTime += 0.2f;
				text2.color		= new Color(1,1,1,0);
				seq.Insert(seqTime, text2.DOFade(1, 0.35f).SetEase(Ease.OutSine).OnPlay(()=>{
					AudioPlayer.PlaySE(2);
				}));
				seqTime += 0.35f;
				RectTransform	rect2		= btnEnterMask.transform.parent.GetComponent<RectTransform>();
				// The original y is captured before the 5-unit lift, so the tween returns the
				// button to its laid-out spot.
				float			tmpPosY		= rect2.anchoredPosition.y;
				rect2.anchoredPosition		+= Vector2.up*5;
				btnEnterMask.color			= Color.white;
				seq.Insert(seqTime, rect2.DOAnchorPosY(tmpPosY, 0.5f).SetEase(Ease.OutSine).OnPlay(()=>{
					rect2.gameObject.SetActive(true);
				}));
				seq.Insert(seqTime, btnEnterMask.DOFade(0, 0.35f).SetEase(Ease.OutSine).OnPlay(()=>{
					AudioPlayer.PlaySE(3);
				}));
			}
			seq.OnComplete(ev).Play();
		}
	}

	[System.Serializable]
	public class Page2 {
		public CanvasGroup	cg;

		[Header("上方群組")]
		public RectTransform	group;

		[Header("New字樣")]
		public Image newtext;
		[Header("商城按鈕")]
		public Image	btnShopstoreMask;
		[Header("文字4")]
		public Image	text4;
		[Header("文字5")]
		public Image	text5;
		
		public Tween tweenNewText;
		/// <summary>
		/// The rotation yoyos between the start angle and -10° every 0.35s forever. It is stored so
		/// that OnDestroy can kill it.
		/// </summary>
		public void Init() {
			tweenNewText = newtext.rectTransform.DORotate(Vector3.forward*-10, 0.35f).SetLoops(-1, LoopType.Yoyo).Play();
		}

		public void ShowPage(TweenCallback ev) {
			cg.transform.localScale	= Vector3.one;
			cg.alpha		= 1;
			cg.gameObject.SetActive(true);
			btnShopstoreMask.transform.parent.gameObject.SetActive(false);

			Sequence	seq		= DOTween.Sequence().SetAutoKill(true);
			float		seqTime = 0;
			{
				// Timeline: group from 0 to 0.35s, text4 at 0.5s, text5 at 0.7s, shop button at
				// 0.9s, "New" scale at 1.1s. The sequence ends at 1.45s and then calls ev.
				group.localScale	= Vector2.zero;
				seq.Insert(seqTime, group.DOScale(1, 0.35f).SetEase(Ease.OutBack).OnPlay(()=>{
					AudioPlayer.PlaySE(2);
				}));

				seqTime += 0.5f;
				RectTransform	rect4		= text4.rectTransform;
				float			tmpPosY		= rect4.anchoredPosition.y;
				// Each text starts 65 units above its stored y and transparent, then drops and
				// fades in together over 0.2s.
				rect4.anchoredPosition		+= Vector2.up*65;
				text4.color					= new Color(1,1,1,0);
				seq.Insert(seqTime, rect4.DOAnchorPosY(tmpPosY, 0.2f).SetEase(Ease.OutSine).OnPlay(()=>{
					AudioPlayer.PlaySE(2);
				}));
				seq.Insert(seqTime, text4.DOFade(1, 0.2f).SetEase(Ease.Linear));

				seqTime += 0.2f;
				RectTransform	rect5		= text5.rectTransform;
				tmpPosY						= rect5.anchoredPosition.y;
				rect5.anchoredPosition		+= Vector2.up*65;
				text5.color					= new Color(1,1,1,0);
				seq.Insert(seqTime, rect5.DOAnchorPosY(tmpPosY, 0.2f).SetEase(Ease.OutSine).OnPlay(()=>{
					AudioPlayer.PlaySE(2);
				}));
				seq.Insert(seqTime, text5.DOFade(1, 0.2f).SetEase(Ease.Linear));

				seqTime += 0.2f;
				RectTransform	rect3 = btnShopstoreMask.transform.parent.GetComponent<RectTransform>();
				tmpPosY					= rect3.anchoredPosition.y;
				rect3.anchoredPosition	+= Vector2.up*30;
				btnShopstoreMask.color	= Color.white;
				seq.Insert(seqTime, rect3.DOAnchorPosY(tmpPosY, 0.5f).SetEase(Ease.OutSine).OnPlay(()=>{
					rect3.gameObject.SetActive(true);
				}));
				seq.Insert(seqTime, btnShopstoreMask.DOFade(0, 0.35f).SetEase(Ease.OutSine).OnPlay(()=>{
					AudioPlayer.PlaySE(3);
				}).OnComplete(()=>{
					// The shop mask finishes fading at 1.25s, partway through the "New" scale-up
					// (1.1 to 1.45s).
					newtext.gameObject.SetActive(true);
				}));

				// New字樣
				seqTime += 0.2f;
				RectTransform	rectN = newtext.rectTransform;
				rectN.localScale	= Vector2.zero;
				seq.Insert(seqTime, rectN.DOScale(1, 0.35f).SetEase(Ease.OutBack));
			}
			seq.OnComplete(ev).Play();
		}
	}
}
