/*
 * Plays an explosion cutscene as a chain of DOTween sequences over shared UI images. Start sets
 * the background and the first believer sprite, then ReadyStep1 runs the curtain flashes and hands
 * the believer to ExplosionPart1. Each later public step takes the finished sub-scene object,
 * destroys it, unloads assets and instantiates the next prefab from Resources under the curtain's
 * parent. ShowLightningFX passes BelieverTransformation to LightningFX as a callback, and that
 * path ends in PreachCompleted, which saves data and opens StageClear. PreachFailed is the other
 * ending and runs in two calls.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class ExplosionManager : MonoBehaviour
{
	[Header("轉場布幕")]
	public Image fullPanel;

	[Header("背景圖與遮罩")]
	public Image[] bg;

	[Header("信徒")]
	public Image believer;
	public Image believerMask;
	/// <summary>
	/// Start overwrites this array. Index 0 is the opening pose, 1 is used from Part3 and the
	/// lightning, 2 on success and 3 on failure, so it needs at least four sprites.
	/// </summary>
	public Sprite[] sprBeliever;

	[Header("地板")]
	public GameObject floor;

	void Start()
	{
		// 播BGM
        AudioPlayer.PlayBGM();

		// bg[0] is the base background; bg[1] is reused as a black or flashing cover above it.
		bg[0].sprite = SickGod.GetGameBG();

		// 初始化信徒
		sprBeliever = SickGod.GetExplosionBelieverSprites();
		believer.sprite = sprBeliever[0];
		believer.SetNativeSize();

		ReadyStep1();
	}

	/// <summary>
	/// 設定SubScene的RectTransform狀態
	/// </summary>
	/// <param name="go">需處理的物件</param>
	private void SetRectTransformState(GameObject go)
	{
		// Anchors stretch to the parent and offsets are zeroed, so the prefab fills the same area
		// as the curtain.
		RectTransform rect = go.GetComponent<RectTransform>();
		rect.SetParent(fullPanel.transform.parent);
		rect.anchorMin = Vector2.zero;
		rect.anchorMax = Vector2.one;
		rect.offsetMin = Vector2.zero;
		rect.offsetMax = Vector2.zero;
		rect.localScale = Vector3.one;
		rect.anchoredPosition3D = Vector3.zero;
		// The instantiated prefab becomes the last child, so without this it would draw over the
		// curtain.
		fullPanel.transform.SetAsLastSibling();
	}

	/// <summary>
	/// 開場Step1
	/// </summary>
	private void ReadyStep1()
	{
		// Timeline: three 0.3 s fades from black end at 0.9. A flash and seven 0.08 s fades
		// follow, and the curtain snaps opaque at 1.5. The final fade and Part1 launch start at
		// 2.0, and the believer squash at 2.2.
		Sequence seq = DOTween.Sequence().SetAutoKill(true);
		float timer;

		// 淡出
		timer = 0;
		// Each Restart loop jumps back to opaque black, so the player sees three flashes. SE 0
		// plays after each loop.
		fullPanel.color = Color.black;
		seq.Insert(timer, fullPanel.DOFade(0.0f, 0.3f)
                                .SetEase(Ease.OutSine)
                                .SetLoops(3, LoopType.Restart)
                                .OnPlay(()=>
        {
			fullPanel.gameObject.SetActive(true);
        })
                                .OnStepComplete(()=>
        {
            AudioPlayer.PlaySE(0);
        }));
		// Three loops × 0.3 s.
		timer += 0.9f;

		// 按下布幕的特效
		seq.Insert(timer, fullPanel.DOFade(1.0f, 0.05f));
		seq.Insert(timer + 0.05f, fullPanel.DOFade(0.0f, 0.08f)
                                          .SetEase(Ease.Linear)
                                          .SetLoops(7, LoopType.Restart)
                                          .OnStepComplete(()=>
		{
            AudioPlayer.PlaySE(0);
		}));
		// The flicker lasts 0.05 + 7 × 0.08 = 0.61 s. The zero-length fade at 1.5 then forces full
		// opacity.
		timer += 0.6f;
		seq.Insert(timer, fullPanel.DOFade(1.0f, 0.0f));
		timer += 0.5f;
		seq.Insert(timer, fullPanel.DOFade(0.0f, 0.3f)
                                .SetEase(Ease.OutSine)
                                .OnPlay(()=>
        {
			floor.SetActive(false);
			bg[1].color = Color.black;
			bg[1].gameObject.SetActive(true);
			// FindObjectOfType finds the Part1 component already in the scene. Part1 is then given
			// the believer image to animate.
			var p1 = FindObjectOfType(typeof(ExplosionPart1)) as ExplosionPart1;
			p1.Launch(believer);
        }));

		// 信徒動畫
		timer += 0.2f;
		seq.Insert(timer, believer.rectTransform.DOScale(0.95f, 0.5f)
                                   .SetEase(Ease.OutSine)
                                   .OnPlay(()=>
        {
            AudioPlayer.PlaySE(1);
        }));

		// 信徒mask特效
		seq.Insert(timer, believerMask.DOFade(0f, 0.1f)
                                      .OnPlay(()=>
        {
            believerMask.gameObject.SetActive(true);
        })
                                      .OnComplete(()=>
        {
            believerMask.gameObject.SetActive(false);
            // The mask ends hidden and white, so BelieverTransformation can tint it again from
            // white.
            believerMask.color = Color.white;
        }));


		// 動畫設定
		seq.Play();
	}

	/// <summary>
	/// 動畫Step2
	/// </summary>
	/// <param name="sender">發送者</param>
	public void ReadyStep2(GameObject sender)
	{
		// The previous sub-scene is destroyed at once rather than at frame end, so
		// UnloadUnusedAssets can release what it used.
		GameObject.DestroyImmediate(sender);
		Resources.UnloadUnusedAssets();

		// 創造動畫
		string scene = "Explosion_Part2";
		GameObject prefab = Instantiate(Resources.Load<GameObject>(GameConst.resoExplosion + scene));
		SetRectTransformState(prefab);

		// 設定
		prefab.SetActive(true);
		fullPanel.gameObject.SetActive(false);
		// Undoes the 0.95 scale applied in ReadyStep1.
		believer.rectTransform.localScale = Vector3.one;

		// 初始化動畫
		ExplosionPart2 p2 = prefab.GetComponent<ExplosionPart2>();
		p2.Launch();
	}

	/// <summary>
	/// A null sender fades the curtain in to white over 0.5 s. A real sender is replaced by Part3,
	/// which receives sprite 1.
	/// </summary>
	public void ReadyStep3(GameObject sender)
	{
		// 此為初始化設定判定
		if(sender == null)
		{
			// Transparent white, so the fade ends at opaque white and not black.
			fullPanel.color = new Color(1, 1, 1, 0);
			fullPanel.gameObject.SetActive(true);
			fullPanel.DOFade(1.0f, 0.5f).SetEase(Ease.OutSine).SetAutoKill(true).Play();
			return;
		}

		GameObject.DestroyImmediate(sender);
		Resources.UnloadUnusedAssets();

		// 創造動畫
		string scene = "Explosion_Part3";
		GameObject prefab = Instantiate(Resources.Load<GameObject>(GameConst.resoExplosion + scene));
		SetRectTransformState(prefab);
		prefab.SetActive(true);

		// 初始化動畫
		ExplosionPart3 p3 = prefab.GetComponent<ExplosionPart3>();
		p3.Launch(sprBeliever[1]);
	}

	public void ShowLightningFX(GameObject sender)
	{
		GameObject.DestroyImmediate(sender);
		Resources.UnloadUnusedAssets();

		// 替換信徒圖片
		believer.sprite = sprBeliever[1];
		believer.SetNativeSize();
		believer.color = Color.white;
		floor.SetActive(true);
		bg[1].gameObject.SetActive(false);

		// 創造動畫
		string scene = "Lightning";
		GameObject prefab = Instantiate(Resources.Load<GameObject>(GameConst.resoExplosion + scene));
		SetRectTransformState(prefab);
		LightningFX fx = prefab.GetComponent<LightningFX>();
		fx.Init(BelieverTransformation);

		// 動畫設定
		Sequence seq = DOTween.Sequence().SetAutoKill(true);
		// Inserts at 0.0 (curtain fade), 0.5 (three 0.2 s flashes), 0.9, 0.95 (five 0.08 s
		// flickers) and 1.35. At 1.35 the cover turns opaque while the believer rises and fades
		// out.
		float timer = 0f;

		// 淡出
		seq.Insert(timer, fullPanel.DOFade(0.0f, 0.5f)
								   .SetEase(Ease.OutSine));

		// 閃光淡入淡出
		timer += 0.5f;
		seq.Insert(timer, bg[1].DOFade(0, 0.2f)
							   .SetEase(Ease.OutSine)
							   .SetLoops(3, LoopType.Restart)
							   .OnPlay(()=>
								{
									AudioPlayer.PlaySE(0);
									bg[1].gameObject.SetActive(true);
								})
							   .OnStepComplete(()=>
								{
									AudioPlayer.PlaySE(0);
								}));
		timer += 0.4f;
		seq.Insert(timer, bg[1].DOFade(1, 0.05f));
		timer += 0.05f;
		seq.Insert(timer, bg[1].DOFade(0, 0.08f)
							   .SetEase(Ease.Linear)
							   .SetLoops(5, LoopType.Restart)
							   .OnStepComplete(()=>
								{ 
									AudioPlayer.PlaySE(0); 
								}));
		timer += 0.4f;
		seq.Insert(timer, bg[1].DOFade(1, 0.35f)
							   .SetEase(Ease.OutSine));
		
		// 障礙動畫
		RectTransform believerRect = believer.rectTransform;
		// The rise is relative to the current Y, for example 0 → 50. BelieverTransformation later
		// returns it to Y 0.
		float posY = believerRect.anchoredPosition.y;
		float time = 1.5f;
		seq.Insert(timer, believerRect.DOAnchorPosY(posY + 50f, time)
									   .OnPlay(()=>
										{ 
											// The lightning prefab stays inactive until the rise
											// begins.
											prefab.SetActive(true); 
										}));
		seq.Insert(timer, believer.DOFade(0f, time)
								  .SetEase(Ease.InSine));

		// 動畫設定
		seq.Play();
	}

	/// <summary>
	/// 信徒傳教成功變身動畫
	/// </summary>
	private void BelieverTransformation()
	{
		believer.sprite = sprBeliever[2];
		believer.SetNativeSize();
		// Alpha is restored because ShowLightningFX faded the believer to 0.
		believer.color = Color.white;
		believerMask.color = Color.white;
		believerMask.gameObject.SetActive(true);

		Sequence seq = DOTween.Sequence().SetAutoKill(true);

		// At 0.4 s the believer drops to Y 0, the mask turns yellow and the cover fades out. At
		// 0.5 s it squashes to 0.9 in Y, and at 0.6 s it scales back to 1 while the mask fades.
		float timer = 0.4f;
		RectTransform believerRect = believer.rectTransform;
		seq.Insert(timer, believerRect.DOAnchorPosY(0, 0.1f).SetEase(Ease.InCirc));

		// mask
		seq.Insert(timer, believerMask.DOColor(new Color(1,1,0), 0.1f));

		// cover
		seq.Insert(timer, bg[1].DOFade(0.0f, 0.5f).SetEase(Ease.OutSine));

		// 信徒
		timer += 0.1f;
		seq.Insert(timer, believerRect.DOScaleY(0.9f, 0.1f));

		// 信徒
		timer += 0.1f;
		seq.Insert(timer, believerRect.DOScale(1f, 0.4f).SetEase(Ease.OutCirc));

		// mask
		seq.Insert(timer, believerMask.DOFade(0, 0.4f));

		timer += 0.4f;
		// Scale is already 1, so this changes nothing visible and only holds the sequence until
		// 2.0 s before OnComplete.
		seq.Insert(timer, believerRect.DOScale(1f, 1));

		// 結束
		seq.OnComplete(()=>
        {
            believerMask.gameObject.SetActive(false);
			bg[1].gameObject.SetActive(false);
			// A coroutine is needed so the unload operation can be awaited with yield.
			StartCoroutine(PreachCompleted());
        });

		// 動畫設定
		seq.Play();
	}

	/// <summary>
	/// 開啟傳教成功畫面
	/// </summary>
	private IEnumerator PreachCompleted()
	{
		// 清除Memory
		yield return Resources.UnloadUnusedAssets();
		
		StageParameters param                        = SickGod.GetStageParam();
		string[] feedback                            = param.successedFeedback;
		string stageName                             = param.stageName;
		int score                                    = SickGod.GetScore();

		// Other Data
		string itemDescription = string.Empty;
		Sprite itemSprite      = null;
		string unlockWorld     = string.Empty;

		// These start empty or null and are passed by ref so SaveGameData can fill them.
		SickGod.SaveGameData(ref itemDescription, ref itemSprite, ref unlockWorld);
		
		// 啟動StageClear
		GameObject go = SickGod.GetSWF("StageClear");
        go.SetActive(true);
		StageClear clear = go.GetComponent<StageClear>();
		clear.Launch(sprBeliever[2], 
                     feedback, 
					 stageName, 
					 score, 
					 itemSprite, 
					 itemDescription, 
					 unlockWorld);

		// 清除背景信徒
		Destroy(believer.gameObject, 0.6f);

		// BGM
        AudioPlayer.PlayBGM(1);

        // 打點
        AnalyticsSender.StageClearEvent(param.stageCode);
    }

	/// <summary>
	/// 開啟傳教失敗
	/// </summary>
	/// <param name="step">下一個Step</param>
	public void PreachFailed(int step)
	{
		// Step 0 stops the music, shows failure sprite 3 and squashes it to 0.9 and back (two yoyo
		// loops, 0.2 s). Step 1 opens StageFailed. Any other value does nothing.
		if(step == 0)
		{
			AudioPlayer.Stop();
			AudioPlayer.PlaySE(9);
			believer.sprite = sprBeliever[3];
			believer.SetNativeSize();
			believer.DOColor(Color.white, 1f).SetAutoKill(true).Play();

			RectTransform believerRect = believer.rectTransform;
			believerRect.DOScaleY(0.9f, 0.1f)
						.SetEase(Ease.OutSine)
						.SetLoops(2, LoopType.Yoyo)
						.SetAutoKill(true)
						.Play();
		}
		else if(step == 1)
		{
            AudioPlayer.PlaySE(11);

			// Prepare Data
			StageParameters param          = SickGod.GetStageParam();
			string feedback                = param.failedFeedback;
            
			// 啟動StageFailed
			GameObject go = SickGod.GetSWF("StageFailed");
			StageFailed fail = go.GetComponent<StageFailed>();
			fail.Launch(sprBeliever[3],
						1,
						feedback);
		}
	}
}
