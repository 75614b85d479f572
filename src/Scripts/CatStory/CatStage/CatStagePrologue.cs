/*
 * Shows the preaching lines one after another in one DOTween sequence, then hands control to the
 * CatStageQuestion on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CatStagePrologue : MonoBehaviour
{
    [Header("傳教台詞")]
    public Text prologueText;
    public string[] lines;

    // 逐句顯示傳教台詞，結束後開始貓咪的問題
    public void Launch()
    {
        Sequence block = DOTween.Sequence().SetAutoKill(true);
        float delay = 0;

        prologueText.color = new Color(1, 1, 1, 0);
        prologueText.gameObject.SetActive(true);

        foreach (string line in lines)
        {
            // Each line fades in over 0.3 s and fades out at +1.5 s, and the next line starts at
            // +1.8 s, so two lines end at 3.6 s. OnPlay swaps the text as its fade-in begins.
            block.Insert(delay, prologueText.DOFade(1, 0.3f)
                .SetEase(Ease.Linear)
                .OnPlay(delegate
                {
                    prologueText.text = line;
                })
            );
            delay += 1.5f;
            block.Insert(delay, prologueText.DOFade(0, 0.3f)
                .SetEase(Ease.Linear)
            );
            delay += 0.3f;
        }

        block.Play().OnComplete(delegate
        {
            prologueText.gameObject.SetActive(false);
            GetComponent<CatStageQuestion>().GameStart(this);
        });
    }
}
