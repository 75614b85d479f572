/*
 * Plays a staggered entrance for a settings sub-panel and closes it on a button press. Each image
 * starts offset and transparent, then slides back to its editor position while fading in. The
 * title starts at 0s, the balloon at 0.2s, the tutu at 0.3s and the button at 0.4s. The click
 * listener is attached and lockUI cleared only when the whole sequence completes. A press flashes
 * the button gray, fades the panel out, hands control back to Settings.UnlockScreen and destroys
 * the panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Sett_Sound : MonoBehaviour
{
	public Image title;
	public Image balloon;
	public Image tutu;
	public Image button;
	Settings sett;

    [Header("操作鎖定")]
    public bool lockUI = true;

    void Start()
    {
        sett = FindObjectOfType(typeof(Settings)) as Settings;
        Sequence seq = DOTween.Sequence().SetAutoKill(true);

        //Title
        Color col = new Color(1, 1, 1, 0);
        RectTransform ra = title.rectTransform;
        // The editor position is saved as the tween target before the image is shifted 100 units
        // left, so the tween slides it back to where it was placed.
        Vector2 aa = ra.anchoredPosition;
        ra.anchoredPosition += Vector2.left * 100;
        title.color = col;
        title.gameObject.SetActive(true);
        // OnPlay fires when this tween starts, so each element plays its popup sound at its own
        // offset rather than all at once.
        seq.Insert(0, ra.DOAnchorPos(aa, 0.2f).SetEase(Ease.OutSine).OnPlay(()=> { sett.PlayPopupSE(); }));
        seq.Insert(0, title.DOFade(1, 0.2f).SetEase(Ease.OutSine));

        //Balloon
        RectTransform rb = balloon.rectTransform;
        Vector2 ab = rb.anchoredPosition;
        rb.anchoredPosition += Vector2.down * 100;
        balloon.color = col;
        balloon.gameObject.SetActive(true);
        seq.Insert(0.2f, rb.DOAnchorPos(ab, 0.2f).SetEase(Ease.OutSine).OnPlay(() => { sett.PlayPopupSE(); }));
        seq.Insert(0.2f, balloon.DOFade(1, 0.2f).SetEase(Ease.OutSine));

        //Tutu
        RectTransform rc = tutu.rectTransform;
        Vector2 ac = rc.anchoredPosition;
        rc.anchoredPosition += Vector2.down * 100;
        tutu.color = col;
        tutu.gameObject.SetActive(true);
        seq.Insert(0.3f, rc.DOAnchorPos(ac, 0.2f).SetEase(Ease.OutSine).OnPlay(() => { sett.PlayPopupSE(); }));
        seq.Insert(0.3f, tutu.DOFade(1, 0.2f).SetEase(Ease.OutSine));

        //Button
        RectTransform rd = button.rectTransform;
        Vector2 ad = rd.anchoredPosition;
        rd.anchoredPosition += Vector2.down * 50;
        button.color = col;
        button.gameObject.SetActive(true);
        seq.Insert(0.4f, rd.DOAnchorPos(ad, 0.2f).SetEase(Ease.OutSine).OnPlay(() => { sett.PlayPopupSE(); }));
        seq.Insert(0.4f, button.DOFade(1, 0.2f).SetEase(Ease.OutSine));

        seq.OnComplete(() => {
            // The listener is registered only after the entrance finishes, so the button cannot be
            // pressed while elements are still moving.
            UGUIClickListener.Init(button.gameObject, ButtonClickEvent);
            lockUI = false;
        });
        seq.Play();
    }

    void ButtonClickEvent(UGUIClickListener ev)
    {
        // Setting the lock before any tween starts makes repeated clicks during the exit do
        // nothing.
        if (lockUI) return;
        lockUI = true;
        sett.PlayCancelSE();
        button.color = Color.gray;
        // Tweening from gray to gray holds the dimmed color for 0.1s as a press flash; white is
        // restored before leaving.
        button.DOColor(Color.gray, 0.1f).SetEase(Ease.OutExpo).SetAutoKill(true).OnComplete(() => {
            button.color = Color.white;

            Back();
        }).Play();
    }
    void Back()
    {
        // A CanvasGroup added at runtime lets one alpha tween fade every child image together.
        CanvasGroup cg = gameObject.AddComponent<CanvasGroup>();
        var tw = cg.DOFade(0, 0.2f).SetEase(Ease.OutSine).SetAutoKill(true).OnComplete(() => {
            // UnlockScreen runs its own fade on the Settings overlay, so destroying this object
            // right after does not cut it short.
            sett.UnlockScreen();
            DestroyImmediate(gameObject);
        });
        tw.Play();
    }
}
