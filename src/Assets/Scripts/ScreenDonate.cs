/*
 * Plays a donation screen's entrance: it slides the foreground, background and first cloud into
 * place, and it loops the stele animation from frame 77 once the clip reaches its last frame. When
 * collection 7 is held, it also attaches a story click board.
 */
using UnityEngine;
using UnityEngine.UI;
using GAF.Core;
using GAF.Assets;
using DG.Tweening;


public class ScreenDonate : MonoBehaviour {
	public Canvas canvas;

	[Header("石碑")]
	public GAFMovieClip stele;
	[Header("前景")]
	public RectTransform frontground;
	[Header("背景")]
	public RectTransform background;
	[Header("雲")]
	public RectTransform[] cloudsEnter;

	Sequence	seqEnter;
	
    void Start () {
		canvas.worldCamera	= Camera.main;

		// A trigger on the final frame restarts the clip partway, so the opening frames before 77
		// play only once.
		stele.addTrigger(SteleLoop, stele.getFramesCount());
		stele.gameObject.SetActive(true);

		seqEnter = DOTween.Sequence().SetAutoKill(true);
		{
			seqEnter.Insert(0, frontground.DOAnchorPosX(-80, 1).SetEase(Ease.OutSine));
			seqEnter.Insert(0, background.DOAnchorPosX(-28, 1.5f).SetEase(Ease.OutSine));
			// Only the first cloud moves, so cloudsEnter must hold at least one element.
			seqEnter.Insert(0, cloudsEnter[0].DOAnchorPosX(35, 1.2f).SetEase(Ease.OutSine));
		}
		seqEnter.OnComplete(()=>{
			// Cleared on completion so that OnDestroy kills only a sequence that is still running.
			seqEnter = null;
		}).Play();

		if(Item_StoryMode.OnCollection(7)) {
			var board	= gameObject.AddComponent<Item_StoryClickBoard>();
			board.Init(1, canvas.transform, 0, new Vector2(-72, 150), new Vector2(150, 150));
		}
	}
	private void SteleLoop(GAFInternal.Core.GAFBaseClip obj)
	{
		// The name-based Invoke with zero delay runs the parameterless overload later, outside the
		// clip's trigger callback.
		Invoke("SteleLoop", 0);
	}
	private void SteleLoop()
	{
		stele.gotoAndPlay(77);
	}
	void OnDestroy()
	{
		if(seqEnter != null) {
			seqEnter.Kill();
		}
	}
}
