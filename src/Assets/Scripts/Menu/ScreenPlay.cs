/*
 * Animates the menu screen: the sickgod animator gets a random idle pose every 20–35 s, bg[2]
 * spins without end, and one of two entry routines brings in the tutuLoop and catLoop objects.
 * PlayEnterAnimations slides the backgrounds in and then plays two enter prefabs one after the
 * other. PlayLoopAnimations instead zooms both loop objects straight in. ReadyForNextScene ends
 * the idle loop, stops the cat-ear coroutine and the loop sequence, and adds exit tweens to a
 * caller-owned sequence. The state shared between these is getReady, catEarsLoop (nulling it also
 * ends CatEarsFX) and seqLoop.
 */
using UnityEngine;
using System.Collections;
using System;

using DG.Tweening;
using UnityEngine.UI;

public class ScreenPlay : MonoBehaviour {
	[Header("病病神")]
	public Animator sickgod;
	public Transform cam;

	[Header("兔兔循環物件")]
	public GameObject tutuLoop;

	[Header("貓貓循環物件")]
	public GameObject catLoop;
	public Animator[] catEars;

	[Header("背景")]
	public Image[] bg;

	private Sequence seqLoop;
	private IEnumerator catEarsLoop;
	private bool getReady;

	// Use this for initialization
	void Start () {
		StartCoroutine(SickGodIdleLoop());
		// Rotating -359° with FastBeyond360, linear easing and infinite Restart loops gives one
		// steady full turn every 5 s.
		bg[2].rectTransform.DORotate(new Vector3(0f, 0f, -359f), 5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart).Play();
	}

	IEnumerator SickGodIdleLoop() {
		yield return new WaitForSeconds(2f);
		while (true) {
			// Set by ReadyForNextScene, so no later Idle trigger can override the Ready pose.
			if (getReady) {
				yield break;
			}
			// play idle clip
			int poseID = UnityEngine.Random.Range(0, 10) % 2;
			sickgod.SetInteger("PoseID", poseID);
			sickgod.SetTrigger("Idle");

			float delay = UnityEngine.Random.Range(20f, 35f);

			yield return new WaitForSeconds(delay);
		}
	}


	/// <summary>
	/// Calls ev(delaySec) only after both enter clips have finished, not when the tween sequence
	/// ends.
	/// </summary>
	public void PlayEnterAnimations(Action<float> ev, float delaySec) {
		Sequence seq = DOTween.Sequence().SetAutoKill(true);

		sickgod.transform.localPosition = sickgod.transform.localPosition + Vector3.down;
		// The tween targets an absolute Y of -0.25, so the one-unit drop above only sets where the
		// rise starts.
		seq.Insert(0f, sickgod.transform.DOLocalMoveY(-0.25f, 2.9f).SetEase(Ease.OutBack));

		RectTransform rt = bg[0].rectTransform;
		Vector2 v = rt.anchoredPosition;
		// The resting position is saved first; bg[0] starts 166 units higher and eases back over 2
		// s, and bg[1] does the same from 25 units lower.
		rt.anchoredPosition = rt.anchoredPosition + Vector2.up * 166;
		seq.Insert(0f, rt.DOAnchorPos(v, 2f).SetEase(Ease.OutSine));

		rt = bg[1].rectTransform;
		v = rt.anchoredPosition;
		rt.anchoredPosition = rt.anchoredPosition + Vector2.down * 25;
		seq.Insert(0f, rt.DOAnchorPos(v, 2f).SetEase(Ease.OutSine));

		rt = bg[2].rectTransform;
		Vector3 scale = rt.localScale;
		// Assigning a Vector2 leaves z at 0 until the DOScale at 2.5 s sets all axes to scale.x;
		// with scale.x = 1 it goes from 0.3 back to 1 between 2.5 s and 3.5 s.
		rt.localScale = Vector2.one * scale.x * 0.3f;
		seq.Insert(2.5f, rt.DOScale(scale.x, 1f).SetEase(Ease.OutBack));
		// Alpha 0.5 is the same value PlayLoopAnimations sets directly.
		seq.Insert(2.5f, bg[2].DOFade(0.5f, 0.5f).SetEase(Ease.OutSine));

		seq.Play();

		// This runs alongside the tween sequence and starts the first prefab 0.3 s in.
		StartCoroutine(PlayEnterAnim(ev, delaySec));
	}

	IEnumerator PlayEnterAnim(Action<float> ev, float delaySec) {
		yield return new WaitForSeconds(0.3f);
		GameObject go = Instantiate(Resources.Load<GameObject>(GameConst.resoEnterAnim + "TuTu_Enter"));
		Animator a = go.GetComponent<Animator>();
		go.SetActive(true);
		
		// Waits the length of layer 0's current state, read right after the clone is activated.
		float clipLength = a.GetCurrentAnimatorStateInfo(0).length;
		yield return new WaitForSeconds(clipLength);

		go.SetActive(false);
		tutuLoop.SetActive(true);
		DestroyImmediate(go);

		go = Instantiate(Resources.Load<GameObject>(GameConst.resoEnterAnim + "Cat_Enter"));
		a = go.GetComponent<Animator>();
		go.SetActive(true);

		clipLength = a.GetCurrentAnimatorStateInfo(0).length;
		yield return new WaitForSeconds(clipLength);

		go.SetActive(false);
		catLoop.SetActive(true);
		DestroyImmediate(go);

		// Stored so that ReadyForNextScene and OnDestroy can stop it.
		catEarsLoop = CatEarsFX();
		StartCoroutine(catEarsLoop);

		ev(delaySec);
	}


	/// <summary>
	/// Shows the loop objects without the enter clips. The cat zooms from scale 10 at delaySec and
	/// the rabbit 0.25 s later; for example, with delaySec = 1 the cat runs 1.0–2.35 s and the
	/// rabbit 1.25–2.6 s.
	/// </summary>
	public void PlayLoopAnimations(float delaySec) {
		Color c = bg[2].color;
		bg[2].color = new Color(c.r, c.g, c.b, 0.5f);

		float timer = delaySec;

		catEarsLoop = CatEarsFX();
		StartCoroutine(catEarsLoop);

		seqLoop = DOTween.Sequence()
					.SetAutoKill(true)
					.OnComplete(() => { 
						// Nulling the field on completion keeps ReadyForNextScene and OnDestroy
						// from killing a finished sequence.
						seqLoop = null;
					});

		Transform t = catLoop.transform;
		t.localPosition = new Vector3(15f, -15f, 0f);
		t.localScale = Vector3.one * 10f;

		seqLoop.Insert(timer, 
			t.DOScale(1.05f, 0.35f).OnPlay(() => {
				// The object is activated only when its zoom starts, not when the sequence is
				// built.
				catLoop.SetActive(true);
			}).SetEase(Ease.OutCirc)
		);
		seqLoop.Insert(timer, t.DOLocalMove(Vector3.down * 0.05f, 0.35f).SetEase(Ease.OutCirc));
		seqLoop.Insert(timer+0.35f, t.DOScale(1f, 1f).SetEase(Ease.Linear));

		timer += 0.25f;
		t = tutuLoop.transform;
		t.localPosition = new Vector3(-15f, -15f, 0f);
		t.localScale = Vector3.one * 10f;

		seqLoop.Insert(timer, 
			t.DOScale(1.05f, 0.35f).OnPlay(() => {
				tutuLoop.SetActive(true);
			}).SetEase(Ease.OutCirc)
		);
		seqLoop.Insert(timer, t.DOLocalMove(Vector3.zero, 0.35f).SetEase(Ease.OutCirc));
		seqLoop.Insert(timer+0.35f, t.DOScale(1f, 1f).SetEase(Ease.Linear));

		seqLoop.Play();
	}

	IEnumerator CatEarsFX() {
		while (true) {
			yield return new WaitForSeconds(UnityEngine.Random.Range(1.5f,3f));
			// Checked after every wait, so clearing catEarsLoop ends the loop at its next wake.
			if (catEarsLoop == null) {
				yield break;
			}

			catEars[0].SetTrigger("Replay");
			catEars[1].SetTrigger("Replay");
		}
	}

	/// <summary>
	/// Only inserts tweens into seq; playing it is left to the caller.
	/// </summary>
	public void ReadyForNextScene(Sequence seq) {
		getReady = true;

		// sick god
		int poseID = UnityEngine.Random.Range(1, 5);
		sickgod.SetInteger("PoseID", poseID);
		sickgod.SetTrigger("Ready");
		if (Item_StoryMode.OnCollection(14)) {
			if (poseID == 4) {
				Item_StoryMode.UnlockNewItem();
			}
		}

		// stop loop anims
		if (catEarsLoop != null) {
			StopCoroutine(catEarsLoop);
			catEarsLoop = null;
		}

		if (seqLoop != null) {
			seqLoop.Kill();
			seqLoop = null;
		}

		bg[3].color = new Color(1f, 0f, 0f, 0.85f);


		seq.Insert(0f, bg[3].DOFade(0f, 0.5f).SetEase(Ease.OutSine));
		seq.Insert(0f, bg[3].rectTransform.DOScale(3f, 0.5f).SetEase(Ease.OutSine));

		seq.Insert(0f, tutuLoop.transform.DOScale(5f, 0.2f).SetEase(Ease.Linear).OnComplete(() => { 
			// Each loop object is destroyed when its 0.2 s scale-up ends.
			DestroyImmediate(tutuLoop);
		}));
		seq.Insert(0f, catLoop.transform.DOScale(5f, 0.2f).SetEase(Ease.Linear).OnComplete(() => { 
			DestroyImmediate(catLoop);
		}));

		Transform t = bg[0].transform;
		// t.localScale.x is read when both tweens are built; from 1 the scale reaches 1.5 at 0.65
		// s and 2 at 3.65 s.
		seq.Insert(0f, t.DOScale(t.localScale.x * 1.5f, 0.65f).SetEase(Ease.OutCirc));
		seq.Insert(0.65f, t.DOScale(t.localScale.x * 2f, 3f).SetEase(Ease.Linear));

		Color c = new Color32(230, 230, 205, 255);
		seq.Insert(0f, bg[0].DOColor(c, 0.3f).SetEase(Ease.Linear));


		seq.Insert(0f, cam.DOLocalMove(new Vector3(0f, 0.65f, 1.6f), 0.65f).SetEase(Ease.OutCirc));
		// The camera first eases to its framing position, then pushes forward along Z over 3 s.
		seq.Insert(0.65f, cam.DOLocalMoveZ(2.5f, 3f).SetEase(Ease.Linear));
	}

	/// <summary>
	/// Stops the ear coroutine and kills any running loop sequence when this object is destroyed.
	/// </summary>
	void OnDestroy() {
		if (catEarsLoop != null) {
			StopCoroutine(catEarsLoop);
			catEarsLoop = null;
		}

		if (seqLoop != null) {
			seqLoop.Kill();
		}
	}
}
