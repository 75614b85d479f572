/*
 * Shows a short character comment banner. ShowComment splits a "[name]text" command and looks up
 * or loads the named sprite for both the character and its shadow. It then sets the text and
 * restarts a single DOTween sequence, which InitCommentFX builds on first use. The sequence shows
 * root when it plays, slides and fades the blocks, character and text in and then out, and hides
 * root when it completes, so OnComment is true only while a banner runs.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CommentSystem : MonoBehaviour
{
    public RectTransform root;

    [Header("角色")]
    public Image character;
    public Image shadow;
    public List<Sprite> charSprites;

    [Header("吐槽文本")]
    public Text text;

    [Header("色塊")]
    public Image[] blocks;

    /// <summary>
    /// Built once and reused; null means InitCommentFX has not run yet.
    /// </summary>
    Sequence seqAnim = null;

    #region Comment FX
    public void InitCommentFX()
    {
        seqAnim = DOTween.Sequence();
        // Resets the parts that appear mid-animation: blocks[1] turns transparent, and the
        // character and shadow stay hidden until the first block tween finishes.
        seqAnim.OnPlay(() => {
            Color c = blocks[1].color;
            blocks[1].color = new Color(c.r, c.g, c.b, 0f);
            character.gameObject.SetActive(false);
            shadow.gameObject.SetActive(false);
            root.gameObject.SetActive(true);
        });

        // Values assigned before each Insert are the starting points the tweens animate from;
        // Restart rewinds to them, so every replay begins from the same layout.
        root.anchoredPosition = new Vector2(500f, -230f);
        seqAnim.Insert(0f, root.DOAnchorPosX(100f, 0.2f).SetEase(Ease.OutSine));

        blocks[0].rectTransform.localScale = new Vector3(0.1f, 0.5f, 1f);
        seqAnim.Insert(0f, blocks[0].rectTransform.DOScale(new Vector3(0.05f, 1f, 1f), 0.2f).SetEase(Ease.Linear).OnComplete(() => {
            blocks[0].rectTransform.localScale = Vector3.one;
            character.gameObject.SetActive(true);
            shadow.gameObject.SetActive(true);
        }));

        // Running insert time: the intro ends at 0.2 s, the text slows from 0.6 s, the fade-out
        // starts at 1.4 s, and the longest fade-out tweens end at 1.7 s.
        float timer = 0;

        timer += 0.2f;
        seqAnim.Insert(timer, blocks[0].rectTransform.DOAnchorPosX(-160f, 1.2f).SetEase(Ease.Linear));
        seqAnim.Insert(timer, blocks[1].rectTransform.DOAnchorPosX(0f, 1.2f).SetEase(Ease.Linear));
        seqAnim.Insert(timer, blocks[1].DOFade(1f, 0f));

        var rectTrans = character.rectTransform;
        // Captured once when the sequence is built, so both character drifts stay relative to
        // where the character stood at that moment.
        var charX = rectTrans.anchoredPosition.x;
        seqAnim.Insert(timer, rectTrans.DOAnchorPosX(charX - 15f, 1.2f).SetEase(Ease.Linear));
        seqAnim.Insert(timer, character.DOColor(Color.white, 0.3f).SetEase(Ease.Linear));

        blocks[2].color = new Color();
        blocks[2].rectTransform.anchoredPosition = new Vector2(-180f, -60f);
        seqAnim.Insert(timer, blocks[2].DOFade(1f, 0.4f).SetEase(Ease.Linear));
        seqAnim.Insert(timer, blocks[2].rectTransform.DOAnchorPosX(-207f, 0.4f).SetEase(Ease.OutSine));

        text.color = new Color(1f, 1f, 1f, 0f);
        text.rectTransform.anchoredPosition = new Vector2(-250f, -62f);
        seqAnim.Insert(timer, text.DOFade(1f, 0.4f).SetEase(Ease.Linear));
        seqAnim.Insert(timer, text.rectTransform.DOAnchorPosX(-220f, 0.4f).SetEase(Ease.Linear));

        timer += 0.4f;
        seqAnim.Insert(timer, text.rectTransform.DOAnchorPosX(-213f, 0.8f).SetEase(Ease.Linear));

        timer += 0.8f;
        seqAnim.Insert(timer, blocks[0].DOFade(0f, 0.15f).SetEase(Ease.OutSine));
        seqAnim.Insert(timer, blocks[0].rectTransform.DOAnchorPosX(200f, 0.2f).SetEase(Ease.OutSine));
        seqAnim.Insert(timer, blocks[1].DOFade(0f, 0f));
        seqAnim.Insert(timer, shadow.DOFade(0f, 0.15f).SetEase(Ease.OutSine));
        seqAnim.Insert(timer, character.DOFade(0f, 0.3f).SetEase(Ease.Linear));
        seqAnim.Insert(timer, character.rectTransform.DOAnchorPosX(charX - 50f, 0.3f).SetEase(Ease.OutCirc));
        seqAnim.Insert(timer, text.DOFade(0f, 0.3f).SetEase(Ease.Linear));
        seqAnim.Insert(timer, text.rectTransform.DOAnchorPosX(-183f, 0.3f).SetEase(Ease.OutCirc));
        seqAnim.Insert(timer, blocks[2].DOFade(0f, 0.3f).SetEase(Ease.Linear));
        seqAnim.Insert(timer, blocks[2].rectTransform.DOAnchorPosX(-187f, 0.3f).SetEase(Ease.OutCirc));

        seqAnim.OnComplete(() => root.gameObject.SetActive(false));
    }
    #endregion

    public void ShowComment(string cmd)
    {
        AudioPlayer.PlaySE(5);

        if (seqAnim == null)
            InitCommentFX();

        // Example: "[X]Hi" splits into "[X" and "Hi", giving charName "X"; content then strips
        // every "[X]" from the whole command, leaving "Hi".
        string[] cmdData = cmd.Split(']');
        string charName = cmdData[0].Replace("[", string.Empty);
        string content = cmd.Replace(string.Format("[{0}]", charName), string.Empty);

        var sprCharacter = GetCharacterSprite(charName);
        shadow.sprite = sprCharacter;
        character.sprite = sprCharacter;
        // Resizes both images to the new sprite, since character sprites can differ in size.
        character.SetNativeSize();
        shadow.SetNativeSize();
        SickGod.SetImagePivotOffset(character);
        SickGod.SetImagePivotOffset(shadow);

        text.text = content;
        seqAnim.Restart(true);
    }

    /// <summary>
    /// Linear search by sprite name; on a miss the sprite is fetched through SickGod and appended,
    /// so later requests for the same name are found in the list.
    /// </summary>
    public Sprite GetCharacterSprite(string sprName)
    {
        foreach (Sprite spr in charSprites)
        {
            if (spr.name == sprName)
            {
                return spr;
            }
        }

        var newSprite = SickGod.GetStoryCharacter(sprName);
        charSprites.Add(newSprite);
        return newSprite;
    }

    /// <summary>
    /// GameManager polls this before showing a question, since the sequence deactivates root when
    /// it completes.
    /// </summary>
    public bool OnComment()
    {
        return root.gameObject.activeSelf;
    }
}
