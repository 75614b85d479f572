/*
 * Runs one question round: ShowQuestion takes the sick option at the front of data.sickOptions,
 * draws amount−1 normal texts, inserts the sick text at a random index and launches one pooled
 * OptionBalloon per text at distinct random anchors. Init must run first, since it wires each
 * suspended balloon's click to GameManager.OptionClicked and fills the text lists. After a click,
 * ClickResult drops or requeues that sick option, HideAllOptions returns the balloons to the
 * suspend pool, and Switch reshuffles OptionData among the visible balloons. Normal texts rotate
 * through a cache, so a shown text returns only once the main list runs low.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class QuestionSystem : MonoBehaviour {

	[System.Serializable]
	public class QuestionSystemData
	{
		[Header("有病選項")]
		public List<SickOptionText> sickOptions = new List<SickOptionText>();
		
		[Header("無病選項")]
		public List<string> normalOptions = new List<string>();
		
		[Header("無病選項暫存")]
		public List<string> optionsCache = new List<string>();

		[Header("有病吐槽")]
		public List<string> sickSpeaking = new List<string>();

        [Header("有病吐槽")]
        public List<string> normalSpeaking = new List<string>();

        /// <summary>
        /// Draws amount distinct strings at random, moving each one from normalOptions into
        /// optionsCache; the cache is poured back only when normalOptions holds fewer than amount.
        /// Example: with 2 left, 5 cached and amount 3, there are 7 to draw from, leaving 4 and 3
        /// cached. The two lists together must hold at least amount strings.
        /// </summary>
        public List<string> GetNormalText(int amount)
		{
			if (normalOptions.Count < amount)
			{
				normalOptions.AddRange(optionsCache);
				optionsCache.Clear();
			}

			List<string> temp = new List<string>();
			for (int i = 0; i < amount; i++)
			{
				int index = UnityEngine.Random.Range(0, normalOptions.Count);
				temp.Add(normalOptions[index]);
				optionsCache.Add(normalOptions[index]);
				normalOptions.RemoveAt(index);
			}
			return temp;
		}

		/// <summary>
		/// Consumes the front sick option, which is the one ShowQuestion just used: if the click
		/// was on it, it is dropped for good; otherwise it moves to the back of the queue and is
		/// asked again later.
		/// </summary>
		public void SickOptionCheck(bool sickOption)
		{
			SickOptionText article = sickOptions[0];
			sickOptions.RemoveAt(0);

			if (sickOption) 
				return;

			sickOptions.Add(article);
		}
	}
	[Header("資料")]
	public QuestionSystemData data;

	/// <summary>
	/// Balloon pool: suspendPool holds hidden balloons ready to launch, activePool holds those on
	/// screen, and samplePos holds the anchor slots that balloons are parented to.
	/// </summary>
	[System.Serializable]
	public class OptionBallonController
    {
		public List<OptionBalloon> activePool = new List<OptionBalloon>();
		public List<OptionBalloon> suspendPool = new List<OptionBalloon>();
		public List<RectTransform> samplePos = new List<RectTransform>();
        
		/// <summary>
		/// Only balloons in suspendPool at this call get the click callback and their tweens, so
		/// every balloon must start there.
		/// </summary>
		public void Init(Action<OptionBalloon> action) {
			int count = suspendPool.Count;
			for (int i = 0; i < count; i++)
			{
				suspendPool[i].SetClickCallback(action);
				suspendPool[i].Init();
			}
		}

		/// <summary>
		/// Moves the first suspended balloon to activePool; with none left it throws, so a question
		/// can use at most suspendPool.Count options.
		/// </summary>
		public OptionBalloon GetSuspendBalloon()
        {
			OptionBalloon temp = suspendPool[0];
			suspendPool.Remove(temp);
			activePool.Add(temp);
			return temp;
        }

		/// <summary>
		/// Picks count distinct anchors from a copy of samplePos in random order, so count may not
		/// exceed samplePos.Count; reseeding from a fresh Guid hash varies the order between runs.
		/// </summary>
		public RectTransform[] GetBalloonPos(int count)
        {
			RectTransform[] rect = new RectTransform[count];
			List<RectTransform> tempsample = new List<RectTransform>();
			tempsample.AddRange(samplePos);
			UnityEngine.Random.InitState(Guid.NewGuid().GetHashCode());
			for (int i = 0; i < count; i++)
            {
				int rand = UnityEngine.Random.Range(0, tempsample.Count);
				rect[i] = tempsample[rand];
				tempsample.RemoveAt(rand);
            }
			return rect;
        }

		/// <summary>
		/// Deals the active balloons' OptionData out again as a random permutation: each pass pairs
		/// a random remaining balloon with a random remaining entry and removes both, so each
		/// balloon receives exactly one entry, possibly its own.
		/// </summary>
		public void Switch()
        {
			try
			{
                if (activePool.Count < 1) {
					return;
				}

				List<OptionBalloon> thisPool = new List<OptionBalloon>();
				List<OptionData> dataPool = new List<OptionData>();
				for (int i = 0; i < activePool.Count; i++)
				{
					thisPool.Add(activePool[i]);
					dataPool.Add(activePool[i].data);
				}

				while (thisPool.Count > 0)
				{
					UnityEngine.Random.InitState(Guid.NewGuid().GetHashCode());

					int rand1 = UnityEngine.Random.Range(0, thisPool.Count);
					int rand2 = UnityEngine.Random.Range(0, thisPool.Count);

					thisPool[rand2].SwitchContent(dataPool[rand1]);

					thisPool.RemoveAt(rand2);
					dataPool.RemoveAt(rand1);
				}
			}
			catch (Exception e)
			{
				throw new Exception(e.Message);
			}
        }

		public void ShakeFX()
        {
			for (int i = 0; i < activePool.Count; i++)
				activePool[i].ShakeFX();
        }
	}
	[Header("氣泡框選項")]
	public OptionBallonController balloon;

	IEnumerator showQues;
	GameManager manager;

	/// <summary>
	/// Must run before NextQuestion: the ref call fills the four text lists that GetNormalText and
	/// ShowQuestion read.
	/// </summary>
	public void Init(GameManager m)
    {
		manager = m;

		balloon.Init(manager.OptionClicked);

		GamePlayTextData textData = SickGod.GetGameTextData();
		textData.GetTextData(ref data.sickOptions, ref data.normalOptions, ref data.sickSpeaking, ref data.normalSpeaking);
	}

	public void NextQuestion()
    {
		showQues = ShowQuestion();
		StartCoroutine(showQues);
	}

	/// <summary>
	/// Index 0 is taken each pass because the pass removes it. Hide runs as a coroutine on this
	/// MonoBehaviour because OptionBalloon is a plain class, so a balloon is back in suspendPool
	/// before its fade ends.
	/// </summary>
	public void HideAllOptions(bool fadeFX)
    {
		while (balloon.activePool.Count > 0)
        {
            StartCoroutine(balloon.activePool[0].Hide(fadeFX));
			balloon.suspendPool.Add(balloon.activePool[0]);
			balloon.activePool.RemoveAt(0);
        }
    }

	IEnumerator ShowQuestion()
	{
		AudioPlayer.PlaySE(7);
		yield return new WaitForSeconds(0.26f);

		UnityEngine.Random.InitState(Guid.NewGuid().GetHashCode());

		SickOptionText sicktext = data.sickOptions[0];

		RectTransform[] rect = balloon.GetBalloonPos(sicktext.amount);
		// With amount 4, three normal texts are drawn and the sick text is inserted at index 0, 1
		// or 2, giving four entries that line up with the four anchors.
		List<string> listOptions = data.GetNormalText(sicktext.amount - 1);
		int sickOptionID = UnityEngine.Random.Range(0, listOptions.Count);
		listOptions.Insert(sickOptionID, sicktext.sickText);

        int len = listOptions.Count;
		for (int i = 0; i < len; i++)
		{
			OptionBalloon option = balloon.GetSuspendBalloon();
			int fakeThinking = manager.stageData.fakeThinkingAmount;
			// When fakeThinkingAmount is above zero, each balloon gets its own draw of fake texts,
			// which show before the real text until RemoveFakeThinking pops them.
			if (fakeThinking > 0)
			{
				option.data.fakeText = data.GetNormalText(fakeThinking);
			}

			bool isSickOption = i == sickOptionID;
			option.Launch(rect[i], listOptions[i], isSickOption, manager.stageData.multiClick);
			yield return new WaitForSeconds(0.05f);
		}

		// Timers start only after the last balloon is launched. The evaluation timer starts only
		// when balloons need no extra clicks, and clicks are enabled last.
		if (manager.balloonResetTime > 0f)
			manager.LaunchBalloonTimer();

		if (manager.stageData.balloonSwitchTime > 0f)
			manager.LaunchSwitchTimer();

		if (manager.stageData.multiClick == 0)
			manager.LaunchEvaluationTimer();

		manager.AllowOptionClick(true);
	}

	public void ClickResult(bool isSickOption)
	{
		data.SickOptionCheck(isSickOption);
	}
}

/// <summary>
/// Plain serializable wrapper around one balloon's UI objects; its coroutines are started by
/// QuestionSystem and its clicks are forwarded to the callback set there.
/// </summary>
[Serializable]
public class OptionBalloon
{
	public OptionData data;
	public RectTransform balloon;
	public Image image;
	public Text text;
	public int multiClick;

	Tween tweenBalloonAlpha;
    Tween tweenTextFade;
    Tween tweenTextScale;
    DOTweenAnimation tweenShakeFX;

    public OptionBalloon(RectTransform rect, Image img, Text t)
    {
        balloon = rect;
        image = img;
        text = t;
    }

    static Color multiClickColor = new Color(0.5f, 0.5f, 0.5f);
	static Color fakeColor = new Color(0.3f, 0.3f, 0.3f);

	public void Init()
    {
		UGUIClickListener.Init(balloon.gameObject, BalloonClicked);
		InitBalloonAnim();
    }

	Action<OptionBalloon> clickEvent;

	public void SetClickCallback (Action<OptionBalloon> action) {
		clickEvent = action;
	}

    /// <summary>
    /// Builds the reusable tweens once; Launch, Hide, SwitchContent and RemoveFakeThinking replay
    /// them with Complete, Restart and Rewind instead of creating new ones.
    /// </summary>
    void InitBalloonAnim()
    {
        tweenBalloonAlpha = balloon.GetComponent<CanvasGroup>().DOFade(0, 0.3f).SetEase(Ease.OutSine);
        tweenTextFade = text.DOFade(1, 0.2f).SetEase(Ease.Linear);
        tweenTextScale = text.transform.DOScale(0.5f, 0.2f).SetEase(Ease.OutCubic);
        tweenShakeFX = image.GetComponent<DOTweenAnimation>();
    }

	void BalloonClicked(UGUIClickListener ev)
	{
		clickEvent.Invoke(this);
	}

	/// <summary>
	/// With clickTimes 0 the text shows at once and the image tweens from grey to white; otherwise
	/// the text stays hidden and the image stays grey until MultiClick counts down. Completing the
	/// text tweens snaps the text to its end state.
	/// </summary>
	public void Launch(RectTransform rect, string optionText, bool isSickOption, int clickTimes)
    {
        data.SetData(optionText, isSickOption);
		multiClick = clickTimes;

		balloon.SetParent(rect);
		balloon.anchoredPosition3D = Vector3.zero;
		FakeThinkingCheck();
		balloon.gameObject.SetActive(true);
		if (clickTimes == 0) {
			text.gameObject.SetActive(true);
			image.color = Color.white;
			image.DOColor(multiClickColor, 0.2f).From().SetEase(Ease.OutSine).SetAutoKill(true).Play();
		}
		else {
			text.gameObject.SetActive(false);
			image.color = multiClickColor;
		}

		tweenTextFade.Complete();
		tweenTextScale.Complete();
    }

	public IEnumerator Hide(bool fadeFX)
    {
		if (fadeFX)
        {
			tweenBalloonAlpha.Restart();
			yield return tweenBalloonAlpha.WaitForCompletion();
		}

		balloon.gameObject.SetActive(false);
		// Rewinding returns the CanvasGroup to its starting alpha so the next Launch is visible.
		tweenBalloonAlpha.Rewind();
	}

	public void SwitchContent(OptionData newData)
    {
		data = newData;

		FakeThinkingCheck();
		tweenTextFade.Restart();
    }

	public void ShakeFX()
    {
        tweenShakeFX.DORestart();
	}

	public bool OnMultiClick()
	{
		return multiClick > 0;
	}

	/// <summary>
	/// Each click lightens the grey toward white. With clickMax 4, the first click leaves 3, giving
	/// progress 0.25 and grey 0.625; at 0 the text appears and the image tweens to white.
	/// </summary>
	public void MultiClick(int clickMax)
    {
		multiClick--;
		if (multiClick <= 0)
		{
			image.DOKill();
			text.gameObject.SetActive(true);
			image.DOColor(Color.white, 0.2f).SetAutoKill(true).Play();
		}
		else
		{
			float progress = 1 - ((float)multiClick / clickMax);
			float C = 0.5f + 0.5f * progress;
			image.color = new Color(C, C, C);
		}
	}

	public void SetFakeText (List<string> faketext) {
		data.fakeText = faketext;
	}

	/// <summary>
	/// A pending fake text takes priority and is drawn dark grey; the real text shows in black only
	/// once fakeText is empty.
	/// </summary>
	void FakeThinkingCheck()
	{
		if (data.fakeText.Count > 0)
        {
			text.text = data.fakeText[0];
			text.color = fakeColor;
		}
		else {
			text.text = data.text;
			text.color = Color.black;
		}
	}

	public bool OnFakeThinking()
    {
		return data.fakeText.Count > 0;
	}

	public void RemoveFakeThinking()
    {
		if (data.fakeText.Count > 0)
			data.fakeText.RemoveAt(0);

		FakeThinkingCheck();
		tweenTextFade.Restart();
		tweenTextScale.Restart();
	}
}

[Serializable]
public class OptionData
{
	public string text;
	public bool sickOption;
	public List<string> fakeText = new List<string>();

	public void SetData(string optionText, bool isSickOption)
	{
		text = optionText;
		sickOption = isSickOption;
	}
}
