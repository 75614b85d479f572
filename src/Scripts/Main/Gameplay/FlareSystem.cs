/*
 * Plays click feedback at a world position. ShowResultFX picks a click sound by combo and flashes
 * black or white depending on whether the combo is positive. On a positive combo it also shows the
 * evaluation image and a circle, burst and focus-line effect. Both tween sequences are built on
 * first use and restarted on each call, and each one deactivates its objects when it finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FlareSystem : MonoBehaviour
{
    [Header("[閃光特效]")]
    public SpriteRenderer flash;

    [Header("[評價]")]
    public Image uiEvaluation;
    Sequence seqEvaluation;

    [Header("集中線")]
    public Image circle;
    public Image boom;
    public CanvasGroup focusLine;
    Sequence seqFocusLine;

    [Header("[音效]")]
    public AudioClip[] auClick;

    public Color[] colFlare = new Color[] {Color.black, Color.white};
    public Sprite[] sprEvaluation = new Sprite[3];
    public Color[] colEvaluation = new Color[] { Color.white, new Color32(125, 255, 000, 255), new Color32(255, 225, 000, 255)};

    //產生閃光
    public void ShowResultFX(int combo, Vector3 pos, int evaluation)
    {
        // Combo indexes the sound list and is capped at the last entry: with three clips, combo 5
        // plays auClick[2] and combo 0 plays auClick[0].
        int id = Mathf.Clamp(combo, 0, auClick.Length - 1);
        AudioPlayer.PlaySE(auClick[id]);

        bool sickAnswer = combo > 0 ? true : false;
        ShowFlareFX(sickAnswer, pos);
        if (sickAnswer)
        {
            ShowEvaluation(evaluation, pos);
            ShowSickFX(pos);
        }
    }

    public void ShowFlareFX(bool sickAnswer, Vector3 pos)
    {
        flash.color = sickAnswer ? colFlare[1] : colFlare[0];

        flash.transform.position = pos;
        // Deactivating first makes the flash object re-enable on every call, even while the
        // previous flash is still active.
        flash.gameObject.SetActive(false);
        flash.gameObject.SetActive(true);
    }

    public void ShowEvaluation(int id, Vector3 pos)
    {
        uiEvaluation.transform.position = pos;
        // id is the evaluation value, which GameManager keeps between 0 and 2, matching the three
        // default slots.
        uiEvaluation.sprite = sprEvaluation[id];
        uiEvaluation.SetNativeSize();

        if (seqEvaluation == null)
        {
            seqEvaluation = DOTween.Sequence();
            // Keeps the image fully visible for 0.3 s and then fades it over 0.5 s, so the
            // sequence lasts 0.8 s before hiding the image.
            seqEvaluation.Insert(0.3f, uiEvaluation.DOFade(0f, 0.5f).SetEase(Ease.OutSine));
            seqEvaluation.OnComplete(() => uiEvaluation.gameObject.SetActive(false));
        }

        uiEvaluation.gameObject.SetActive(true);
        seqEvaluation.Restart(true);
    }
    
    public void ShowSickFX(Vector3 pos)
    {
        if (seqFocusLine == null)
        {
            seqFocusLine = DOTween.Sequence();

            // The circle grows from zero over 0.15 s and then turns transparent red over the next
            // 0.15 s. The burst doubles in size and fades over the whole 0.7 s. The focus lines
            // fade and grow to 1.5 between 0.15 s and 0.65 s.
            circle.color = Color.white;
            circle.rectTransform.localScale = Vector3.zero;
            Color c = new Color(1f, 0f, 0f, 0f);
            seqFocusLine.Insert(0, circle.rectTransform.DOScale(1f, 0.15f).SetEase(Ease.OutSine));
            seqFocusLine.Insert(0.15f, circle.DOColor(c, 0.15f).SetEase(Ease.Linear));

            boom.color = Color.white;
            boom.rectTransform.localScale = Vector3.one;

            seqFocusLine.Insert(0, boom.rectTransform.DOScale(2f, 0.7f).SetEase(Ease.OutCirc));
            seqFocusLine.Insert(0, boom.DOFade(0f, 0.7f).SetEase(Ease.InCirc));

            //爆衝點線條
            focusLine.alpha = 1f;
            focusLine.transform.localScale = Vector3.one;
            seqFocusLine.Insert(0.15f, focusLine.DOFade(0f, 0.5f).SetEase(Ease.Linear));
            seqFocusLine.Insert(0.15f, focusLine.transform.DOScale(1.5f, 0.5f).SetEase(Ease.OutSine));

            seqFocusLine.OnComplete(() => {
                circle.gameObject.SetActive(false);
                boom.gameObject.SetActive(false);
                focusLine.gameObject.SetActive(false);
            });
        }

        // Only the positions change per call; the sequence and its tweens are reused.
        circle.transform.position = focusLine.transform.position = boom.transform.position = pos;
        
        circle.gameObject.SetActive(true);
        boom.gameObject.SetActive(true);
        focusLine.gameObject.SetActive(true);

        seqFocusLine.Restart(true);
    }
}
