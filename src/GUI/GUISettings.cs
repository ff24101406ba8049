/*
 * Mirrors the sound, music and no-ads flags of GameResourcesManager in the settings screen. The
 * icons and the no-ads button are set from the current flags on enable, then kept in step through
 * change events that are removed again on disable.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace net.priririx.chumpyjump.GUI
{
    public class GUISettings : MonoBehaviour
    {
        [SerializeField]
        private Image soundButtonImage;
        [SerializeField]
        private Sprite soundOnSprite;
        [SerializeField]
        private Sprite soundOffSprite;

        [SerializeField]
        private Image musicButtonImage;
        [SerializeField]
        private Sprite musicOnSprite;
        [SerializeField]
        private Sprite musicOffSprite;

        [SerializeField]
        private Button noAdsButton;

        private void OnEnable()
        {
            // The no-ads button can be pressed only while ads are still on. Once the flag is set,
            // it stays non-interactable.
            noAdsButton.interactable = !GameResourcesManager.Instance.IsNoAds;

            soundButtonImage.sprite = GameResourcesManager.Instance.IsSoundEnable ? soundOnSprite : soundOffSprite;
            musicButtonImage.sprite = GameResourcesManager.Instance.IsMusicEnable ? musicOnSprite : musicOffSprite;

            // Each handler takes its new state from the event argument instead of reading the
            // manager again.
            GameResourcesManager.Instance.OnChangeSoundState += GameResourcesManager_OnChangeSoundState;
            GameResourcesManager.Instance.OnChangeMusicState += GameResourcesManager_OnChangeMusicState;
            GameResourcesManager.Instance.OnNoAdsChangeState += GameResourcesManager_OnNoAdsChangeState;
        }

        private void OnDisable()
        {
            // Unsubscribing is skipped when IsNull reports no manager, so Instance is not accessed
            // then.
            if (!GameResourcesManager.IsNull)
            {
                GameResourcesManager.Instance.OnChangeSoundState -= GameResourcesManager_OnChangeSoundState;
                GameResourcesManager.Instance.OnChangeMusicState -= GameResourcesManager_OnChangeMusicState;
                GameResourcesManager.Instance.OnNoAdsChangeState -= GameResourcesManager_OnNoAdsChangeState;
            }
        }

        private void GameResourcesManager_OnChangeSoundState(bool value)
        {
            // True selects the on sprite and false the off sprite. The music handler follows the
            // same rule with its own pair.
            soundButtonImage.sprite = value ? soundOnSprite : soundOffSprite;
        }

        private void GameResourcesManager_OnChangeMusicState(bool value)
        {
            musicButtonImage.sprite = value ? musicOnSprite : musicOffSprite;
        }

        private void GameResourcesManager_OnNoAdsChangeState(bool value)
        {
            noAdsButton.interactable = !value;
        }
    }
}
