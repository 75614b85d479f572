/*
 * Runs the startup splash. A DOTween sequence fades in the logo and version text, then swaps to a
 * warning screen, and then GAF sponsor clips play one at a time before the scene switches. Tapping
 * the panel skips ahead only when Story1 is unlocked and allowSkip is set. After the last clip, an
 * unlocked Story1 plays the fullscreen movie and goes to Menu; otherwise the game goes to
 * CatStage.
 */
using System.Collections.Generic;
using DG.Tweening;
using GAF.Core;
using GAFInternal.Core;
using UnityEngine;
using UnityEngine.UI;

public class LogoManager : MonoBehaviour
{
	[Header("轉場黑幕")]
	public Image fullPanel;

	[Header("有病Logo")]
	public Image logo;

	[Header("版本號")]
	public Text version;

	[Header("警語")]
	public Image warning;

	[Header("贊助者Logo")]
	public List<GAFMovieClip> clips;

	[Header("Skip鎖定")]
	public bool allowSkip;

	private Sequence seq;

	private void Start()
	{
		seq = DOTween.Sequence().SetAutoKill(true);
		warning.gameObject.SetActive(false);
		allowSkip = false;
		if (SickGod.IsWorldUnlocked(StageWorld.Story1))
		{
			UGUIClickListener.Init(fullPanel.gameObject, ButtonClickEvent);
		}
		// time is the running start offset for each Insert. For example, the logo starts at 1.2s,
		// the text scramble at 1.3s, the fade to black at 4.3s and the warning fade-out at 9.5s.
		float time = 1f;
		Color transparent = new Color(1f, 1f, 1f, 0f);
		seq.Insert(time, fullPanel.DOFade(0f, 0.2f).SetEase(Ease.Linear));
		time += 0.2f;
		logo.color = transparent;
		seq.Insert(time, logo.DOFade(1f, 0.15f).SetEase(Ease.Linear));
		RectTransform rect = logo.rectTransform;
		rect.localScale = Vector3.one * 2f;
		seq.Insert(time, rect.DOScale(1f, 0.1f).SetEase(Ease.Linear));
		version.color = transparent;
		seq.Insert(time, version.DOFade(1f, 0.5f).SetEase(Ease.OutSine));
		time += 0.1f;
		seq.Insert(time, version.DOText($"v{Application.version}", 2f, false, ScrambleMode.Numerals).SetEase(Ease.OutCubic));
		seq.Insert(time, rect.DOShakeAnchorPos(1f, 10f, 15, 90f, true));
		time += 3f;
		// Skipping becomes possible from this fade onward. When the fade completes, the logo's
		// parent is destroyed and the warning is shown.
		seq.Insert(time, fullPanel.DOFade(1f, 0.2f).SetEase(Ease.Linear).OnPlay(delegate
		{
			allowSkip = true;
		})
			.OnComplete(delegate
			{
				Object.DestroyImmediate(rect.parent.gameObject);
				Resources.UnloadUnusedAssets();
				warning.gameObject.SetActive(true);
			}));
		time += 0.2f;
		seq.Insert(time, fullPanel.DOFade(0f, 0.2f).SetEase(Ease.Linear));
		time += 5f;
		seq.Insert(time, warning.DOFade(0f, 0.2f).SetEase(Ease.Linear));
		seq.OnComplete(delegate
		{
			seq = null;
			Object.DestroyImmediate(warning.gameObject);
			Resources.UnloadUnusedAssets();
			ShowSuperDonateLogo();
		});
		seq.Play();
	}

	private void ButtonClickEvent(UGUIClickListener ev)
	{
		if (allowSkip)
		{
			allowSkip = false;
			// While the intro sequence still exists, a skip completes it. After that, a skip
			// advances to the next sponsor clip.
			if (seq != null)
			{
				seq.Complete();
			}
			else
			{
				CheckNextLogo();
			}
		}
	}

	private void ShowSuperDonateLogo()
	{
		allowSkip = true;
		// The trigger on the last frame advances to the next clip once this clip has played
		// through.
		clips[0].addTrigger(CheckNextLogo, clips[0].getFramesCount());
		clips[0].setAnimationWrapMode(GAFWrapMode.Once);
		clips[0].gameObject.SetActive(true);
	}

	private void CheckNextLogo(GAFBaseClip obj)
	{
		// Defers the advance through Invoke instead of destroying the clip inside its own trigger
		// callback.
		Invoke("CheckNextLogo", 0f);
	}

	private void CheckNextLogo()
	{
		// Clips are consumed from the front of the list, so the list must not be empty here.
		Object.DestroyImmediate(clips[0].gameObject);
		clips.RemoveAt(0);
		Resources.UnloadUnusedAssets();
		if (clips.Count == 0)
		{
			allowSkip = false;
			fullPanel.gameObject.SetActive(false);
			SwitchScene();
		}
		else
		{
			ShowSuperDonateLogo();
		}
	}

	private void SwitchScene()
	{
		// Stops any remaining tweens before the scene changes.
		DOTween.KillAll();
		if (SickGod.IsWorldUnlocked(StageWorld.Story1))
		{
			PlayPV();
		}
		else
		{
			SceneSystem.SwitchScene("CatStage");
		}
	}

	private void PlayPV()
	{
		Handheld.PlayFullScreenMovie("PV.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
		fullPanel.color = Color.white;
		SceneSystem.SwitchScene("Menu");
	}
}
