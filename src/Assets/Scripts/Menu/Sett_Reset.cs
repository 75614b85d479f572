/*
 * Shows a reset-confirmation panel. Start hides and offsets the title, balloon, rabbit and two
 * buttons, then staggers their slide-and-fade entries, each with a popup sound. Click handlers are
 * registered, and lockUI cleared, only when the whole sequence completes. Button 0 resets the game
 * through Settings. Any other click plays the cancel sound and fades the panel out, after which
 * Back unlocks the Settings screen and destroys the panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Sett_Reset : MonoBehaviour {
	public Image title;
	public Image balloon;
	public Image tutu;
	public Image[] button;

	private Settings sett;
	public bool lockUI = true;
	
	// Use this for initialization
	void Start () {
		// The Settings instance found here is used by the sound callbacks and by both button
		// paths.
		sett = FindObjectOfType(typeof(Settings)) as Settings;
		Sequence seq = DOTween.Sequence().SetAutoKill(true);

		// Each element starts white and fully transparent, then fades to alpha 1 while it slides
		// back into its saved position.
		Color c = new Color(1f, 1f, 1f, 0f);
		RectTransform rt = title.rectTransform;
		Vector2 v = rt.anchoredPosition;
		rt.anchoredPosition = rt.anchoredPosition + Vector2.left * 100;
		title.color = c;
		title.gameObject.SetActive(true);

		// OnPlay fires each sound as that slide begins; starts are at 0, 0.2, 0.3, 0.4 and 0.5 s,
		// so the last ends at 0.7 s.
		seq.Insert(0f, rt.DOAnchorPos(v, 0.2f).OnPlay(() => {
			sett.PlayPopupSE();
		}).SetEase(Ease.OutSine));
		seq.Insert(0f, title.DOFade(1f, 0.2f).SetEase(Ease.OutSine));

		rt = balloon.rectTransform;
		v = rt.anchoredPosition;
		rt.anchoredPosition = rt.anchoredPosition + Vector2.down * 100;
		balloon.color = c;
		balloon.gameObject.SetActive(true);

		seq.Insert(0.2f, rt.DOAnchorPos(v, 0.2f).OnPlay(() => {
			sett.PlayPopupSE();
		}).SetEase(Ease.OutSine));
		seq.Insert(0.2f, balloon.DOFade(1f, 0.2f).SetEase(Ease.OutSine));

		rt = tutu.rectTransform;
		v = rt.anchoredPosition;
		rt.anchoredPosition = rt.anchoredPosition + Vector2.down * 100;
		tutu.color = c;
		tutu.gameObject.SetActive(true);
		seq.Insert(0.3f, rt.DOAnchorPos(v, 0.2f).OnPlay(() => {
			sett.PlayPopupSE();
		}).SetEase(Ease.OutSine));
		seq.Insert(0.3f, tutu.DOFade(1f, 0.2f).SetEase(Ease.OutSine));

		rt = button[0].rectTransform;
		v = rt.anchoredPosition;
		rt.anchoredPosition = rt.anchoredPosition + Vector2.down * 50;
		button[0].color = c;
		button[0].gameObject.SetActive(true);
		seq.Insert(0.4f, rt.DOAnchorPos(v, 0.2f).OnPlay(() => {
			sett.PlayPopupSE();
		}).SetEase(Ease.OutSine));
		seq.Insert(0.4f, button[0].DOFade(1f, 0.2f).SetEase(Ease.OutSine));

		rt = button[1].rectTransform;
		v = rt.anchoredPosition;
		rt.anchoredPosition = rt.anchoredPosition + Vector2.down * 50;
		button[1].color = c;
		button[1].gameObject.SetActive(true);
		seq.Insert(0.5f, rt.DOAnchorPos(v, 0.2f).OnPlay(() => {
			sett.PlayPopupSE();
		}).SetEase(Ease.OutSine));
		seq.Insert(0.5f, button[1].DOFade(1f, 0.2f).SetEase(Ease.OutSine));

		// Handlers are registered only here, so no click can act before the entry animation
		// finishes.
		seq.OnComplete(() => {
			UGUIClickListener.Init(button[0].gameObject, ButtonClickEvent);
			UGUIClickListener.Init(button[1].gameObject, ButtonClickEvent);
			lockUI = false;
		});
		seq.Play();
	}

	/// <summary>
	/// The first accepted click sets lockUI and nothing here clears it, so later clicks are
	/// ignored.
	/// </summary>
	void ButtonClickEvent(UGUIClickListener ev) {
		if (lockUI) {
			return;
		}
		lockUI = true;

		Color mask = new Color(0.35f,0.35f,0.35f,1f);

		// Buttons are matched by name; any name other than button[0]'s is treated as cancel.
		if (ev.name == button[0].name) {
			sett.ResetGame();
			button[0].color = mask;
			// The tween runs toward the color already set, so it acts as a 0.1 s hold before white
			// is restored.
			button[0].DOColor(mask, 0.1f).SetEase(Ease.OutExpo).SetAutoKill(true).OnComplete(() => {
				button[0].color = Color.white;
			}).Play();
		} else {
			sett.PlayCancelSE();
			button[1].color = mask;
			button[1].DOColor(mask, 0.1f).SetEase(Ease.OutExpo).SetAutoKill(true).OnComplete(() => {
				button[1].color = Color.white;
				Back();
			}).Play();
		}
	}


	/// <summary>
	/// The CanvasGroup fades the whole panel and its children together; after 0.2 s the screen is
	/// unlocked and the panel destroyed.
	/// </summary>
	void Back() {
		CanvasGroup cg = gameObject.AddComponent<CanvasGroup>();
		Tween t = cg.DOFade(0f, 0.2f).SetEase(Ease.OutSine).SetAutoKill(true);
		t.OnComplete(() => {
			sett.UnlockScreen();
			DestroyImmediate(gameObject);
		});
		t.Play();
	}
}
