/*
 * Shows a short banner for a newly unlocked item. Launch instantiates the "[NewItemMsg]" prefab
 * from Resources, and Play loads the sprite at filePath into it. Play then runs one DOTween
 * sequence that slides and fades the background, title and item in, holds them, snaps them into
 * their final places and destroys the whole object when it completes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class NewItemMsg : MonoBehaviour
{
	public Canvas canvas;
	[Header("背景")] public Image[] bg = new Image[2];
	[Header("標題")] public Image[] title = new Image[2];
	[Header("道具")] public Image[] item = new Image[2];

	public static void Launch(string filePath)
	{
		GameObject go = Instantiate(Resources.Load<GameObject>("[NewItemMsg]"));
		NewItemMsg msg = go.GetComponent<NewItemMsg>();
		msg.Play(filePath);
	}

	public void Play(string filePath)
	{
		canvas.worldCamera = Camera.main;
		item[0].sprite = Resources.Load<Sprite>(filePath);
		item[0].SetNativeSize();

		Sequence seq = DOTween.Sequence();
		// SetUpdate(true) runs the sequence on unscaled time, so it still plays while
		// Time.timeScale is zero.
		seq.SetAutoKill().SetUpdate(true);

		float delay = 0f;
		RectTransform bgRect = bg[0].rectTransform;
		// From() makes a tween start at the given value and end at the value set in the scene. The
		// OnPlay callbacks activate each object only when its tween begins.
		seq.Insert(delay, bgRect.DOAnchorPosX(330, 0.2f).From().SetEase(Ease.OutSine).OnPlay(() => { bg[0].gameObject.SetActive(true); }));
		seq.Insert(delay, bg[0].DOFade(0f, 0.2f).From());

		delay += 0.2f;
		seq.Insert(delay, bgRect.DOScaleX(1.1f, 1f));
		
		RectTransform titleRect = title[0].rectTransform;
		seq.Insert(delay, titleRect.DOAnchorPosX(-230, 1f).From().SetEase(Ease.OutSine).OnPlay(() => { title[0].gameObject.SetActive(true); }));
		seq.Insert(delay, title[1].DOFade(0f, 0.3f).SetEase(Ease.InSine));
		RectTransform itemRect = item[0].rectTransform;
		seq.Insert(delay, itemRect.DOAnchorPosX(-110, 1f).From().SetEase(Ease.OutSine).OnPlay(() => { item[0].gameObject.SetActive(true); }));
		seq.Insert(delay, item[1].DOFade(0f, 0.3f).SetEase(Ease.InSine));

		// Timeline: entry at 0, slide-in from 0.2 to 1.2, growth at 1.2 and the 0.1-second settle
		// at 1.4, so the object is destroyed at about 1.5 seconds.
		delay++;
		seq.Insert(delay, bgRect.DOScaleX(1.2f, 0.2f));

		delay += 0.2f;
		seq.Insert(delay, bgRect.DOScaleX(1.0f, 0.1f));
		seq.Insert(delay, bgRect.DOAnchorPosX(330, 0.1f).SetEase(Ease.OutSine));

		bg[1].color = new Color(1f, 1f, 1f, 0f);
		seq.Insert(delay, bg[1].DOFade(1f, 0.1f));
		seq.Insert(delay, titleRect.DOAnchorPosX(-110, 0.1f).SetEase(Ease.OutSine));
		seq.Insert(delay, title[1].DOFade(1f, 0.1f));
		seq.Insert(delay, itemRect.DOAnchorPosX(-50, 0.1f).SetEase(Ease.OutSine));
		seq.Insert(delay, item[1].DOFade(1f, 0.1f));

		seq.OnComplete(() => { DestroyImmediate(gameObject); });

		seq.Play();
	}
}
