/*
 * Runs the game-over screen. Each time it is enabled it fills in the score, points word, best
 * score and coins, records a new best score, subscribes to best-score and money changes, and shows
 * either the continue button or the reward button when a rewarded video is loaded. GUIController
 * calls AnimActiveGameOver and AnimDeactiveGameOver to slide the score panel in from the left and
 * the buttons from the right, or back out. Both share one DOTween sequence, and each kills one
 * that is still playing. Watching the reward video adds 25 coins.
 */
using DG.Tweening;
using net.priririx.ads;
using UnityEngine;
using UnityEngine.UI;
using net.priririx.iap;
using net.priririx;
using net.priririx.Lang;

namespace net.priririx.chumpyjump.GUI
{
    public class GUIGameOverManager : MonoBehaviour
    {
        [SerializeField]
        private RectTransform scorePanel;
        [SerializeField]
        private Text scoreText;
        [SerializeField]
        private Text bestScoreText;
        [SerializeField]
        private Text totalMoneyText;
        [SerializeField]
        private Image bestScoreImage;
        [SerializeField]
        private RectTransform continueButton;
        [SerializeField]
        private RectTransform rewardedButton;
        [SerializeField]
        private RectTransform restartButton;
        [SerializeField]
        private Text pointsText;

        /// <summary>
        /// Current slide sequence. It is kept so that a new slide can kill one still playing;
        /// otherwise both would tween the same anchored positions.
        /// </summary>
        private Sequence mSeq;

        void Start()
        {
            
        }

        private void OnEnable()
        {
            scoreText.text = GameResourcesManager.Instance.Score.ToString();
            pointsText.text = Helpers.PluralForm(GameResourcesManager.Instance.Score, LanguageManager.Instance.GetText("GameOverScreen", "OnePoint"), LanguageManager.Instance.GetText("GameOverScreen", "TwoPoint"), LanguageManager.Instance.GetText("GameOverScreen", "MorePoint")).ToUpperInvariant();

            // Strictly greater, so equalling the best shows no badge. Example: with best 40, a
            // score of 41 shows the badge and stores 41, while a score of 40 doesn't.
            if (GameResourcesManager.Instance.Score > GameResourcesManager.Instance.BestScore)
            {
                bestScoreImage.gameObject.SetActive(true);
                GameResourcesManager.Instance.BestScore = GameResourcesManager.Instance.Score;
            }
            else
            {
                bestScoreImage.gameObject.SetActive(false);
            }

            // The handler is subscribed only below, so a change event from storing the new best
            // can't reach it. Calling it directly fills the label in every case.
            GameResourcesManager_OnChangeBestScore(GameResourcesManager.Instance.BestScore);
            totalMoneyText.text = GameResourcesManager.Instance.TotalMoney.ToString();

            GameResourcesManager.Instance.OnChangeBestScore += GameResourcesManager_OnChangeBestScore;
            GameResourcesManager.Instance.OnChangeTotalMoney += GameResourcesManager_OnChangeTotalMoney;

            // Continue needs a loaded video and a checkpoint score above 0; a loaded video with no
            // checkpoint offers the coin reward instead. Without a loaded video, neither button is
            // changed here and a load is requested.
            if (FyberIntegration.Instance != null && FyberIntegration.Instance.IsLoadedRewardedVideoAd)
            {
                if (GameResourcesManager.Instance.CheckpointScore > 0)
                {
                    continueButton.gameObject.SetActive(true);
                    rewardedButton.gameObject.SetActive(false);
                }
                else
                {
                    continueButton.gameObject.SetActive(false);
                    rewardedButton.gameObject.SetActive(true);
                }
            }
            else if (FyberIntegration.Instance != null)
            {
                FyberIntegration.Instance.RequestRewardedVideo();
            }
        }

        private void OnDisable()
        {
            if (!GameResourcesManager.IsNull)
            {
                GameResourcesManager.Instance.OnChangeBestScore -= GameResourcesManager_OnChangeBestScore;
                GameResourcesManager.Instance.OnChangeTotalMoney -= GameResourcesManager_OnChangeTotalMoney;
            }
        }

        /// <summary>
        /// Snaps the score panel to x = -660 and the three buttons to x = 660, then tweens all four
        /// to x = 0 together over 0.6 s with InOutCubic. The callback runs on completion. A
        /// sequence killed by a later call doesn't complete, so its callback never runs.
        /// </summary>
        public void AnimActiveGameOver(System.Action callback = null)
        {
            if (mSeq != null)
            {
                if (mSeq.IsPlaying())
                {
                    mSeq.Kill();
                }
            }

            scorePanel.anchoredPosition = new Vector2(-660f, scorePanel.anchoredPosition.y);
            restartButton.anchoredPosition = new Vector2(660f, restartButton.anchoredPosition.y);
            continueButton.anchoredPosition = new Vector2(660f, continueButton.anchoredPosition.y);
            rewardedButton.anchoredPosition = new Vector2(660f, rewardedButton.anchoredPosition.y);

            mSeq = DOTween.Sequence();
            mSeq.Insert(0f, scorePanel.DOAnchorPosX(0f, 0.6f));
            mSeq.Insert(0f, restartButton.DOAnchorPosX(0f, 0.6f));
            mSeq.Insert(0f, continueButton.DOAnchorPosX(0f, 0.6f));
            mSeq.Insert(0f, rewardedButton.DOAnchorPosX(0f, 0.6f));

            mSeq.SetEase(Ease.InOutCubic);
            if (callback != null)
            {
                mSeq.OnComplete(() =>
                {
                    callback();
                });
            }
        }

        /// <summary>
        /// Mirror of AnimActiveGameOver: snaps to x = 0, then slides out to -660 and 660. The panel
        /// stays active, so callers deactivate it in the callback.
        /// </summary>
        public void AnimDeactiveGameOver(System.Action callback = null)
        {
            if (mSeq != null)
            {
                if (mSeq.IsPlaying())
                {
                    mSeq.Kill();
                }
            }

            scorePanel.anchoredPosition = new Vector2(0f, scorePanel.anchoredPosition.y);
            restartButton.anchoredPosition = new Vector2(0f, restartButton.anchoredPosition.y);
            continueButton.anchoredPosition = new Vector2(0f, continueButton.anchoredPosition.y);
            rewardedButton.anchoredPosition = new Vector2(0f, rewardedButton.anchoredPosition.y);

            mSeq = DOTween.Sequence();
            mSeq.Insert(0f, scorePanel.DOAnchorPosX(-660f, 0.6f));
            mSeq.Insert(0f, restartButton.DOAnchorPosX(660f, 0.6f));
            mSeq.Insert(0f, continueButton.DOAnchorPosX(660f, 0.6f));
            mSeq.Insert(0f, rewardedButton.DOAnchorPosX(660f, 0.6f));

            mSeq.SetEase(Ease.InOutCubic);
            if (callback != null)
            {
                mSeq.OnComplete(() =>
                {
                    callback();
                });
            }
        }

        /// <summary>
        /// Both buttons are hidden as soon as the ad is shown, whether or not it completes. The
        /// count-up starts before TotalMoney is raised, so its arguments read the old total.
        /// Example: 100 coins makes the label roll from 100 to 125 over 1 s.
        /// </summary>
        public void ClickShowRewardedVideo()
        {
            if (FyberIntegration.Instance.IsLoadedRewardedVideoAd)
            {
                FyberIntegration.Instance.ShowRewardedVideoAd((bool isCompleted) =>
                {
                    if (isCompleted)
                    {
                        StartCoroutine(Helpers.AnimRouletteNumberText(totalMoneyText, GameResourcesManager.Instance.TotalMoney, GameResourcesManager.Instance.TotalMoney + 25, 1f, 0f));
                        GameResourcesManager.Instance.TotalMoney += 25;
                    }

                    FyberIntegration.Instance.RequestRewardedVideo();
                });

                continueButton.gameObject.SetActive(false);
                rewardedButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Ignores the passed value and reads BestScore from the manager.
        /// </summary>
        private void GameResourcesManager_OnChangeBestScore(int value)
        {
            bestScoreText.text = GameResourcesManager.Instance.BestScore.ToString();
        }

        private void GameResourcesManager_OnChangeTotalMoney(int value)
        {
        }
    }
}
