/*
 * Keeps the main menu's best score and money labels current and handles interstitial ads. Labels
 * are filled once on enable and then updated through the manager's events. Ads are requested or
 * shown depending on the no-ads flag and a restart counter.
 */
using System.Collections;
using System.Collections.Generic;
using net.priririx.ads;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace net.priririx.chumpyjump.GUI
{
    public class GUIMainMenu : MonoBehaviour
    {
        [SerializeField]
        private Text bestScoreText;

        [SerializeField]
        private Text totalMoneyText;

        private void OnEnable()
        {
            // The handlers are called directly first so the labels are correct before any change
            // event arrives.
            GameResourcesManager_OnChangeBestScore(GameResourcesManager.Instance.BestScore);
            GameResourcesManager_OnChangeTotalMoney(GameResourcesManager.Instance.TotalMoney);

            GameResourcesManager.Instance.OnChangeBestScore += GameResourcesManager_OnChangeBestScore;
            GameResourcesManager.Instance.OnChangeTotalMoney += GameResourcesManager_OnChangeTotalMoney;

            // Preloads an interstitial when ads are allowed and none is loaded yet.
            if (!GameResourcesManager.Instance.IsNoAds && !FyberIntegration.Instance.IsLoadedInterstitial)
            {
                FyberIntegration.Instance.RequestInterstitial();
            }

            // Once CountRestartGame reaches 5 or more it is reset to 0, even when ads are off.
            // Only when ads are on is an interstitial then shown, after 0.2 seconds.
            if(GameResourcesManager.Instance.CountRestartGame >= 5)
            {
                GameResourcesManager.Instance.CountRestartGame = 0;
                if(!GameResourcesManager.Instance.IsNoAds)
                {
                    StartCoroutine(ShowInterstitialWithDelay(0.2f));
                }
            }
        }

        private void OnDisable()
        {
            if(!GameResourcesManager.IsNull)
            {
                GameResourcesManager.Instance.OnChangeBestScore -= GameResourcesManager_OnChangeBestScore;
                GameResourcesManager.Instance.OnChangeTotalMoney -= GameResourcesManager_OnChangeTotalMoney;
            }
        }

        private IEnumerator ShowInterstitialWithDelay(float delay)
        {
            yield return new WaitForSeconds(delay);

            FyberIntegration.Instance.ShowInterstitial();
        }

        private void GameResourcesManager_OnChangeBestScore(int value)
        {
            // Reads the score from the manager rather than from the event value, unlike the money
            // handler, which uses its argument.
            bestScoreText.text = GameResourcesManager.Instance.BestScore.ToString();
        }

        private void GameResourcesManager_OnChangeTotalMoney(int value)
        {
            totalMoneyText.text = value.ToString();
        }
    }
}
