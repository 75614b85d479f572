/*
 * Adds a rift animation to a DOTween sequence owned by the caller, starting at the caller's delay.
 * Over 0.2 seconds root fades in and shape slides in; then three rift pieces drift 5 units apart
 * for one second, after which root is hidden. Init advances delay by 1.2 so the caller can queue
 * later steps after it, and tutuFX picks which profile sprite rift[1] shows.
 */
#define RELEASE

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StageClearRift : MonoBehaviour
{
	public Image root;
	public RectTransform shape;
	public Image[] rift = new Image[4];
	public Sprite[] profile = new Sprite[2];

	public void Init(Sequence seq, ref float delay, bool tutuFX)
	{
		rift[1].sprite = tutuFX ? profile[0] : profile[1];

		seq.Insert(delay, root.DOFade(0f, 0.2f).From().OnPlay(() => { root.gameObject.SetActive(true); }));
		seq.Insert(delay, shape.DOAnchorPos(new Vector2(140f, 700f), 0.2f).From().SetEase(Ease.OutSine));
		seq.Insert(delay + 0.1f, rift[0].rectTransform.DOScaleX(0f, 0.1f).From().SetEase(Ease.OutSine));
		delay += 0.2f;

		RectTransform rt = rift[1].rectTransform;
		float x = rt.anchoredPosition.x;
		seq.Insert(delay, rt.DOAnchorPosX(x + 5, 1f));

		rt = rift[2].rectTransform;
		x = rt.anchoredPosition.x;
		seq.Insert(delay, rt.DOAnchorPosX(x - 5, 1f));

		rt = rift[3].rectTransform;
		x = rt.anchoredPosition.x;
		seq.Insert(delay, rt.DOAnchorPosX(x + 5, 1f).OnComplete(() => { root.gameObject.SetActive(false); }));
		delay += 1f;
	}
}
