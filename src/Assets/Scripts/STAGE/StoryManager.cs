/*
 * Plays a story script one unit at a time. data holds queues of dialogue units, fork choices and
 * aside blocks, and StoryProcessCheck dispatches on the tag of the first unit. Background and
 * music units are consumed and chained straight to the next unit. Dialogue, fork and aside units
 * go to StoryManagerUI and resume through the public callbacks and click handlers, with the lock
 * flags deciding which input is accepted. An empty queue runs GameReady and then SwitchScene to
 * GamePlay; Skip jumps directly to the scene switch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StoryManager : MonoBehaviour
{
    [Header("劇情文本")]
    public StoryManagerData data;

    [Header("UI物件")]
    StoryManagerUI ui;

    [Header("暫存資料")]
    StoryManagerCache cache;

    [Header("點擊判定")]
    public bool lockUI = true;
    public bool lockFork = true;
    public bool lockAside = true;
    public bool lockSkip = true;

    /// <summary>
    /// Static, so its value outlives the scene; it holds the longest time spent on any line that
    /// waited for a click.
    /// </summary>
    public static float maxReadTime = 0.0f;
    public float readtimer;
    public bool onReadTimeDetect;

    void Start()
    {
        // Reset here because the static value survives scene loads; tweens left from earlier
        // scenes are killed too.
        maxReadTime = 0.0f;
        DOTween.KillAll(false);

        data.Init(SickGod.GetStoryTextData());
        ui = GetComponent<StoryManagerUI>();
        cache = GetComponent<StoryManagerCache>();

        // The first unit's text is the opening, and it is taken off the queue before the UI
        // starts.
        string opening = data.listUnit[0].text;
        data.listUnit.RemoveAt(0);
        StartCoroutine(ui.Init(this, opening));
    }

    public void ClickBoardEvent(UGUIClickListener ev)
    {
        if (lockUI)
        { return; }

        // Locked at once so repeated clicks cannot advance more than once before the UI unlocks
        // again.
        lockUI = true;

        StoryProcessCheck();
    }

    public void StoryProcessCheck()
    {
        // Must run before the next unit starts, so that the wait on the line just finished is
        // recorded.
        RecordReadTimer();

        if (data.listUnit.Count == 0)
        {
            lockSkip = true;
            AudioPlayer.Stop();
            AudioPlayer.PlaySE(3);
            StartCoroutine(GameReady());
        }
        else
        {
            switch (data.GetFirstUnit().tag)
            {
                case "對話背景":
                    NewStoryBG();
                    break;
                case "旁白背景":
                    NewAside();
                    break;
                case "分歧選項":
                    NewFork();
                    break;
                case "信徒":
                    NewBeliever();
                    break;
                case "背景音樂":
                    SwitchBGM();
                    break;
                // Any other tag is read as a character sprite name for an ordinary dialogue line.
                default:
                    float delay = 0.0f;
                    PlayCharDialogueFX(ref delay);
                    NewDialogue(delay);
                    break;
            }
        }
    }

    void SwitchBGM()
    {
        string index = data.listUnit[0].text;
        data.listUnit.RemoveAt(0);

        int bgmIndex = 0;
        // Non-numeric text is ignored and a negative number stops the music; for example "-1"
        // stops playback. Processing then moves on without waiting for input.
        if (int.TryParse(index, out bgmIndex))
        {
            if (bgmIndex >= 0)
            {
                AudioPlayer.PlayBGM(bgmIndex);
            }
            else
            {
                AudioPlayer.Stop();
            }
        }

        StoryProcessCheck();
    }

    void NewBeliever()
    {
        data.listUnit.RemoveAt(0);

        Sprite believer = SickGod.GetBeliever();

        //讓UI切換人物
        ui.NewBeliever(believer);
    }

    /// <summary>
    /// Sets delaySec to the lead time the dialogue needs after the character animation. The same
    /// character with a different sprite swaps in place after 0.08 s. A new character moves out and
    /// in after 0.25 s when no balloons are active yet, otherwise after 0.4 s.
    /// </summary>
    public void PlayCharDialogueFX(ref float delaySec)
    {
        //獲取當前對白內容
        string sprName = data.GetFirstUnit().tag;

        //判斷角色是否相同
        if (cache.SameCharacterCheck(sprName))
        {
            if (sprName != ui.dialo.imgChar.sprite.name)
            {
                Sprite sprTarget = cache.GetCharacterSprite(sprName);
                if( sprTarget == null )
                { Debug.Log("檔案不存在: " + sprName);  }

                delaySec = 0.08f;

                //讓UI切換人物
                ui.CharMoveIn(sprTarget, false);
            }
        }
        else
        {
            Sprite sprTarget = cache.GetCharacterSprite(sprName);

            bool firstSwitch = ui.dialo.balloonActive.Count == 0;
            if (firstSwitch)
            {
                ui.InitYellowBlocks();
            }
            delaySec = firstSwitch ? 0.25f : 0.4f;

            //讓UI切換人物
            ui.CharMoveOut(sprTarget, firstSwitch);
        }
    }

    public void NewDialogue( float delaySec )
    {
        ui.NewDialogueEvent(cache.GetBalloonSprite(), data.GetFirstUnit().text, data.GetFirstUnit().fx, Color.white, delaySec, false);
    }

    /// <summary>
    /// Removes the finished unit. With autoNext the next unit starts at once; otherwise the read
    /// timer restarts and clicks are accepted again.
    /// </summary>
    public void NewDialogueCompleted(bool autoNext)
    {
        data.listUnit.RemoveAt(0);

        if (autoNext)
        {
            ui.dialo.imgChar.color = Color.white;
            StoryProcessCheck();
        }
        else
        {
            RelaunchReadTimer();
            lockUI = false;
        }
    }

    public void ClickForkEvent( UGUIClickListener ev )
    {
        if (lockFork)
        { return; }

        AudioPlayer.PlaySE(0);

        lockFork = true;
        // Only a match with the first balloon's name selects option 0; any other sender counts as
        // option 1.
        int forkIndex = ev.name == ui.fork.forkBalloons[0].name ? 0 : 1;

        List<StoryTextDataUnit> forkDialogue = forkIndex == 0 ? data.listFork[0].fork1 : data.listFork[0].fork2;
        // Inserting at index 1 keeps the fork unit at the head, so the next removal of index 0
        // drops it and the chosen branch plays next.
        data.listUnit.InsertRange(1, forkDialogue);

        ui.EndForkEvent(forkIndex);
        // The chosen option is shown as a dark-text dialogue after 0.5 s, with autoNext true.
        ui.NewDialogueEvent(ui.fork.forkSprites[forkIndex], data.listFork[0].options[forkIndex], DialogueFX.None, new Color32(50, 50, 50, 255), 0.5f, true);

        data.listFork.RemoveAt(0);
    }

    /// <summary>
    /// Leaves the fork unit on the queue; ClickForkEvent consumes it along with the first fork
    /// entry.
    /// </summary>
    void NewFork()
    {
        ui.NewForkEvent(data.listFork[0].options);
    }

    public void ClickAsideEvent(UGUIClickListener ev)
    {
        if (lockAside)
        { return; }

        lockAside = true;

        NextAsideCheck();
    }

    void NewAside()
    {
        string sprName = data.listAside[0].imagePath;
        Sprite aside = SickGod.GetGameBG(sprName);

        ui.NewAside( aside );
    }

    /// <summary>
    /// Pops the next aside line. A line containing the background tag swaps the background to the
    /// file named by the rest of the line. An exhausted block drops both the aside unit and its
    /// block.
    /// </summary>
    public void NextAsideCheck()
    {
        if ( data.listAside[0].text.Count > 0)
        {
            string content = data.GetAsideContent();
            if( content.Contains("[背景切換]") )
            {
                string fileName = content.Replace("[背景切換]", string.Empty);
                Sprite aside = SickGod.GetGameBG(fileName);
                ui.SwitchAsideBG(aside);
            }
            else
            {
                ui.NextAside(content);
            }
        }
        else
        {
            data.listUnit.RemoveAt(0);
            data.listAside.RemoveAt(0);

            ui.EndAside();
        }
    }

    void NewStoryBG()
    {
        string sprName = data.listUnit[0].text;
        data.listUnit.RemoveAt(0);

        ui.SwitchBackground(sprName);
    }

    public void ClickSkipEvent(UGUIClickListener ev)
    {
        if (lockSkip)
        { return; }

        lockSkip = true;

        // Stops timing without recording the current wait and clears maxReadTime.
        onReadTimeDetect = false;
        maxReadTime = 0.0f;

        AudioPlayer.Stop();
        AudioPlayer.PlaySE(4);

        DOTween.KillAll(false);
        // Stops coroutines such as GameReady so they cannot race the scene switch started just
        // below.
        StopAllCoroutines();

        lockUI = true;
        lockFork = true;
        lockAside = true;

        Resources.UnloadUnusedAssets();
        StartCoroutine(SwitchScene(1.0f));
    }

    IEnumerator GameReady()
    {
        ui.Clear();
        cache.Clear();

        yield return StartCoroutine(ui.GameReady());

        // The story UI is destroyed before the GameReady object is created and placed under the
        // canvas.
        DestroyImmediate(ui.main.uiRoot.gameObject);
        DOTween.KillAll(false);
        Resources.UnloadUnusedAssets();

        GameObject go = SickGod.GetSWF("GameReady");

        RectTransform rect = go.GetComponent<RectTransform>();

        rect.SetParent(ui.main.canvasRoot);
        rect.anchoredPosition3D = Vector3.back * 20.0f;
        rect.localScale = Vector3.one;

        // Makes the believer image draw with its own sorting so it can appear in front of the new
        // GameReady object.
        ui.main.believer.GetComponent<Canvas>().overrideSorting = true;
        ui.BelieverAnim();

        yield return new WaitForSeconds(1.2f);

        go.SetActive(true);

        float delay = 0.5f;
        Sprite world = SickGod.GetWorldTitleSprite();
        int stageID = SickGod.GetStageID();
        ui.tip.ShowStageTip( delay, world, stageID );

        yield return new WaitForSeconds(2.4f);

        // Flashes the believer black and white three times each, one change every 0.1 s.
        for (int i = 0; i < 6; i++)
        {
            yield return new WaitForSeconds(0.1f);

            ui.main.believer.color = i % 2 == 0 ? Color.black : Color.white;
        }

        StartCoroutine( SwitchScene(0.3f) );
    }

    IEnumerator SwitchScene( float delay = 0.0f)
    {
        // Fades a white panel from transparent to opaque over 0.3 s on top of everything, then
        // loads the scene after delay seconds.
        ui.main.fullPanel.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        ui.main.fullPanel.gameObject.SetActive(true);
        ui.main.fullPanel.rectTransform.SetAsLastSibling();

        ui.main.fullPanel.DOFade(1.0f, 0.3f).SetEase(Ease.Linear).SetAutoKill(true).Play();

        if (delay > 0.0f)
        {
            yield return new WaitForSeconds(delay);
        }

        SceneSystem.SwitchScene("GamePlay");
    }

    void Update()
    {
        if( onReadTimeDetect )
        {
            readtimer += Time.deltaTime;
        }
    }

    void RelaunchReadTimer()
    {
        readtimer = 0.0f;
        onReadTimeDetect = true;
    }

    /// <summary>
    /// Called before each unit. If a wait was being timed, it stops and keeps the maximum; for
    /// waits of 3.2 s then 1.5 s, maxReadTime ends at 3.2.
    /// </summary>
    void RecordReadTimer()
    {
        if( onReadTimeDetect )
        {
            onReadTimeDetect = false;
            maxReadTime = Mathf.Max(readtimer, maxReadTime);
        }
        else
        {
            readtimer = 0.0f;
        }
    }
}

[System.Serializable]
public class StoryManagerData
{
    [Header("對話事件")]
    public List<StoryTextDataUnit> listUnit = new List<StoryTextDataUnit>();

    [Header("分歧事件")]
    public List<StoryForkText> listFork = new List<StoryForkText>();

    [Header("旁白事件")]
    public List<StoryAsideText> listAside = new List<StoryAsideText>();

    /// <summary>
    /// Call once on empty lists, because each new aside is addressed as listAside[i]. Each aside
    /// gets its own text list, so popping lines never changes the source data.
    /// </summary>
    public void Init( StoryTextData data )
    {
        listUnit.AddRange( data.listUnit );
        listFork.AddRange(data.listFork);
        for ( int t = data.listAside.Count, i = 0 ; i < t; i++)
        {
            listAside.Add(new StoryAsideText(data.listAside[i].imagePath));
            listAside[i].text.AddRange(data.listAside[i].text);
        }
    }

    public StoryTextDataUnit GetFirstUnit()
    {
        return listUnit[0];
    }

    /// <summary>
    /// Consumes the first line of the current aside; the caller checks that lines remain.
    /// </summary>
    public string GetAsideContent()
    {
        string output = listAside[0].text[0];
        listAside[0].text.RemoveAt(0);

        return output;
    }
}
