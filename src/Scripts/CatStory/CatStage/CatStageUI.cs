/*
 * Drives the cat stage's screen transitions with DOTween sequences: background swaps behind a
 * black panel or a colour fade, narration fades, the switch between the story and preach objects,
 * and the closing fade into a movie and the menu scene. Several sequences report back to CatStage
 * only when they finish: GameProcessCheck after a background switch and lockAside after narration.
 * This way the stage advances in step with the visuals. Init must be called first so manager is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class CatStageUI : MonoBehaviour
{
    [Header("轉場黑幕")]
    public Image fullPanel;

    [Header("背景")]
    public Image background;

    [Header("旁白文字")]
    public Text asideText;

    [Header("劇情物件")]
    public GameObject story;

    [Header("傳教物件")]
    public GameObject preach;

    [Header("霧氣")]
    public GameObject fogFX;

    private CatStage manager;

    public void Init(CatStage catStage)
    {
        manager = catStage;
    }

    public void SwitchBG(string fileName)
    {
        Sequence block = DOTween.Sequence().SetAutoKill(true);
        // When the black panel is showing, the new background loads beneath it and the panel fades
        // out over 1 s after a 1 s wait. Otherwise the text fades, the background dims to black,
        // the sprite is swapped while dark, and the background returns to white.
        if (fullPanel.isActiveAndEnabled)
        {
            background.sprite = SickGod.GetGameBG(fileName);

            block.Insert(1, fullPanel.DOFade(0, 1)
                .SetEase(Ease.Linear)
            ).Play().OnComplete(delegate
            {
                fullPanel.gameObject.SetActive(false);
                manager.GameProcessCheck();
            });
        }
        else
        {
            TweenParams param = new TweenParams().SetEase(Ease.OutCubic);

            block.Insert(0, asideText.DOFade(0, 0.3f)
                .SetAs(param)
                .OnComplete(delegate
                {
                    asideText.text = string.Empty;
                })
            );

            block.Insert(0.3f, background.DOColor(Color.black, 0.3f)
                .SetAs(param)
                .OnComplete(delegate
                {
                    // Clearing the sprite before UnloadUnusedAssets lets the old background be
                    // freed before the new one loads.
                    background.sprite = null;
                    Resources.UnloadUnusedAssets();
                    background.sprite = SickGod.GetGameBG(fileName);
                })
            );

            block.Insert(0.6f, background.DOColor(Color.white, 0.5f)
                .SetEase(Ease.Linear)
                .OnComplete(delegate
                {
                    manager.GameProcessCheck();
                })
            );

            block.Play();
        }
    }

    public void NextAside(string content)
    {
        Sequence block = DOTween.Sequence().SetAutoKill(true);

        block.Insert(0, asideText.DOFade(0, 0.3f)
            .SetEase(Ease.Linear)
        );
        // The text is replaced only when the fade-in starts at 0.3 s, while it is invisible.
        block.Insert(0.3f, asideText.DOFade(1, 0.5f)
            .SetEase(Ease.Linear)
            .OnPlay(delegate
            {
                asideText.text = content;
            })
        );
        block.Play().OnComplete(delegate
        {
            manager.lockAside = false;
        });
    }

    public void ReadyPreach(string fileName)
    {
        Sequence block = DOTween.Sequence().SetAutoKill(true);

        block.Insert(0, asideText.DOFade(0, 1)
            .SetEase(Ease.Linear)
            .OnComplete(delegate
            {
                asideText.text = string.Empty;
            })
        );

        // The panel goes black over 2 s. While it is black, the background is swapped and the
        // story object gives way to preach, and the panel then clears in 0.3 s before the prologue
        // launches.
        fullPanel.gameObject.SetActive(true);

        block.Insert(0, fullPanel.DOFade(1, 2)
            .SetEase(Ease.OutSine)
            .OnComplete(delegate
            {
                background.sprite = null;
                Resources.UnloadUnusedAssets();

                background.sprite = SickGod.GetGameBG(fileName);
                story.SetActive(false);
                preach.SetActive(true);
            })
        );
        block.Insert(2, fullPanel.DOFade(0, 0.3f)
            .SetEase(Ease.OutSine)
        );

        block.Play().OnComplete(delegate
        {
            fullPanel.gameObject.SetActive(false);

            GetComponent<CatStagePrologue>().Launch();
        });
    }

    public void PreachCompleted(string fileName)
    {
        Sequence block = DOTween.Sequence().SetAutoKill(true);

        // The panel stays clear for 1.4 s, then turns black in 0.3 s. Because it is left active,
        // the SwitchBG call takes its panel-fade branch.
        float delay = 1.4f;
        fullPanel.gameObject.SetActive(true);
        block.Insert(delay, fullPanel.DOFade(1, 0.3f).SetEase(Ease.Linear)
        );

        block.Play().OnComplete(delegate
        {
            AudioPlayer.PlayBGM(1);
            preach.SetActive(false);
            story.SetActive(true);
            background.sprite = SickGod.GetGameBG(fileName);
            SwitchBG(fileName);
        });
    }

    public void ReadySwitchScene()
    {
        Sequence block = DOTween.Sequence().SetAutoKill(true);

        block.Insert(0, background.DOColor(Color.black, 2)
            .SetEase(Ease.Linear)
        );

        block.Insert(1, asideText.DOFade(0, 3)
            .SetEase(Ease.Linear)
        );

        block.Play().OnComplete(delegate
        {
            // Stops every running tween before the movie plays and the scene changes.
            DOTween.KillAll();
            PlayPV();

            // 切至PV並且戛然而止PV跳至主選單
        });
    }

    private void PlayPV()
    {
        AudioPlayer.Stop();
        fullPanel.color = Color.white;
        // The movie plays full screen with hidden controls, and the menu scene loads afterward.
        Handheld.PlayFullScreenMovie("PV.mp4", Color.black, FullScreenMovieControlMode.Hidden,
            FullScreenMovieScalingMode.AspectFill);
        SceneSystem.SwitchScene("Menu");
    }
}
