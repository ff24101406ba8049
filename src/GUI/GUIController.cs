/*
 * Drives the menu-scene UI from game-process changes. While enabled it subscribes to
 * GameResourcesManager's change event, and the handler switches panels on and off for each
 * process, so most buttons only request a new process and leave the layout to the handler. A
 * full-screen fade image with its CanvasGroup covers scene reloads: Start fades it out when
 * returning from game over or the shop, and some buttons raise it before reloading the "Game"
 * scene. The remaining buttons forward to purchase, ad, login, rating and sound services, and
 * sharing captures the screen and hands it to Android's share sheet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using net.priririx;
using net.priririx.GameServices;
using net.priririx.iap;
using net.priririx.Lang;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using net.priririx.ads;

using Analytics = UnityEngine.Analytics.Analytics;

namespace net.priririx.chumpyjump.GUI
{
    public class GUIController : MonoBehaviour
    {
        [Header("UI Panels")]
        [SerializeField]
        private GUILoginController guiLogin;
        [SerializeField]
        private GUIMainMenu guiMenu;
        [SerializeField]
        private GUISettings guiSettings;
        [SerializeField]
        private GUIGameOverManager guiGameOver;
        [SerializeField]
        private GUIVkPanel guiVkPanel;
        [SerializeField]
        private GUIShop guiShop;
        [SerializeField]
        private GUIPopupWindow guiPopupWindow;
        [SerializeField]
        private GUIFriends guiFriends;
        [SerializeField]
        private GameObject guiLoadingPanel;
        [SerializeField]
        private GameObject guiActiveGame;
        [SerializeField]
        private GUIInviteFriendsForRewarded guiInviteFriendsForRewarded;

        /// <summary>
        /// Full-screen cover. Its tint is set through SetColorFade, and how visible it is comes
        /// from fadedCanvasGroup.alpha, where 0 is hidden and 1 is opaque.
        /// </summary>
        [SerializeField]
        private Image faded;
        [SerializeField]
        private CanvasGroup fadedCanvasGroup;
        /// <summary>
        /// Cover tint used for transitions to and from the shop; defaultFadeColorBG is used for
        /// game-over and restart transitions.
        /// </summary>
        [SerializeField]
        private Color32 shopFadeColorBG;
        [SerializeField]
        private Color32 defaultFadeColorBG;

        private Tweener fadedTween;

        public GUIPopupWindow PopupWindow
        {
            get
            {
                return guiPopupWindow;
            }
        }

        private void Awake()
        {
        }

        void Start()
        {
            // After a reload from game over or the shop, the scene starts fully covered in the
            // matching tint and fades out over 0.6 s. The two checks are exclusive because the
            // previous process can equal only one of them.
            if (GameResourcesManager.Instance.GetPrevGameProcess() == GameProcess.GameOver)
            {
                SetColorFade(defaultFadeColorBG);
                MaxFade();
                fadedCanvasGroup.DOFade(0f, 0.6f);
            }
            if (GameResourcesManager.Instance.GetPrevGameProcess() == GameProcess.Shop)
            {
                SetColorFade(shopFadeColorBG);
                MaxFade();
                fadedCanvasGroup.DOFade(0f, 0.6f);
            }
            // Feeds the current process back into ChangeGameProcess. Unity runs OnEnable before
            // Start, so the handler is already subscribed and can lay out the panels for this
            // process in the fresh scene.
            GameResourcesManager.Instance.ChangeGameProcess(GameResourcesManager.Instance.Process);
        }

        private void OnEnable()
        {
            GameResourcesManager.Instance.OnChangeGameProcess += GameResourcesManager_OnChangeGameProcess;
        }

        private void OnDisable()
        {
            // The manager may already be gone when this object is torn down, so unsubscribing is
            // skipped in that case.
            if (!GameResourcesManager.IsNull)
            {
                GameResourcesManager.Instance.OnChangeGameProcess -= GameResourcesManager_OnChangeGameProcess;
            }
        }

        /// <summary>
        /// Each case turns on the panels for the new process and turns off the ones it can follow.
        /// Panels a case doesn't name keep their state, so for example Settings opens on top of
        /// whatever is already visible.
        /// </summary>
        private void GameResourcesManager_OnChangeGameProcess(GameProcess process)
        {
            switch (process)
            {
                case GameProcess.Active:
                    guiMenu.gameObject.SetActive(false);
                    // The game-over panel is deactivated only in the slide-out callback, so it
                    // stays visible while it animates away.
                    if (guiGameOver.gameObject.activeSelf)
                    {
                        guiGameOver.AnimDeactiveGameOver(() =>
                        {
                            guiGameOver.gameObject.SetActive(false);
                        });
                    }

                    guiLoadingPanel.SetActive(false);
                    guiActiveGame.gameObject.SetActive(true);

                    break;
                case GameProcess.Settings:
                    guiSettings.gameObject.SetActive(true);
                    break;
                case GameProcess.VkLoginScreen:
                    guiMenu.gameObject.SetActive(false);
                    guiLogin.gameObject.SetActive(true);
                    break;

                case GameProcess.GameOver:
                    guiMenu.gameObject.SetActive(false);
                    guiActiveGame.gameObject.SetActive(false);
                    guiLoadingPanel.SetActive(false);
                    guiVkPanel.gameObject.SetActive(false);
                    guiInviteFriendsForRewarded.gameObject.SetActive(false);
                    guiGameOver.gameObject.SetActive(true);

                    guiGameOver.AnimActiveGameOver();

                    break;

                case GameProcess.Menu:
                    // If the game-over panel is showing, this case only slides it out and doesn't
                    // activate the menu panel; otherwise the menu is shown at once.
                    if (guiGameOver.gameObject.activeSelf)
                    {
                        guiGameOver.AnimDeactiveGameOver(() =>
                        {
                            guiGameOver.gameObject.SetActive(false);
                        });
                    }
                    else
                    {
                        guiMenu.gameObject.SetActive(true);
                    }

                    // Every other overlay is closed, so Menu clears any combination of open
                    // panels.
                    guiLogin.gameObject.SetActive(false);
                    guiSettings.gameObject.SetActive(false);
                    guiActiveGame.gameObject.SetActive(false);
                    guiLoadingPanel.SetActive(false);
                    guiVkPanel.gameObject.SetActive(false);
                    guiInviteFriendsForRewarded.gameObject.SetActive(false);
                    guiShop.gameObject.SetActive(false);

                    break;

                case GameProcess.Loading:
                    guiLoadingPanel.SetActive(true);
                    break;

                case GameProcess.VkPanel:
                    guiGameOver.gameObject.SetActive(false);
                    guiLoadingPanel.SetActive(false);
                    guiMenu.gameObject.SetActive(false);
                    guiFriends.gameObject.SetActive(false);

                    guiVkPanel.gameObject.SetActive(true);
                    break;

                case GameProcess.VkFriends:
                    guiLoadingPanel.SetActive(false);
                    guiMenu.gameObject.SetActive(false);
                    guiVkPanel.gameObject.SetActive(false);

                    guiFriends.gameObject.SetActive(true);
                    break;

                // Opens no panel of its own; it only clears the loading, menu and game-over
                // panels.
                case GameProcess.VkRateTable:
                    guiLoadingPanel.SetActive(false);
                    guiMenu.gameObject.SetActive(false);
                    guiGameOver.gameObject.SetActive(false);
                    break;
                case GameProcess.Shop:
                    guiMenu.gameObject.SetActive(false);
                    guiShop.gameObject.SetActive(true);
                    break;
                case GameProcess.VkInviteFriendsForRewarded:
                    guiGameOver.gameObject.SetActive(false);
                    guiInviteFriendsForRewarded.gameObject.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Changes only the tint. Visibility comes from MinFade, MaxFade or a tween on the canvas
        /// group alpha.
        /// </summary>
        public void SetColorFade(Color32 color)
        {
            faded.color = color;
        }

        public void MinFade()
        {
            fadedCanvasGroup.alpha = 0f;
        }

        public void MaxFade()
        {
            fadedCanvasGroup.alpha = 1f;
        }

        /// <summary>
        /// The process is changed before the reload, so the reloaded scene's Start re-announces
        /// Active.
        /// </summary>
        public void ClickStartGame()
        {
            GameResourcesManager.Instance.ChangeGameProcess(GameProcess.Active);
            SceneManager.LoadScene("Game");
        }

        /// <summary>
        /// Covers the screen at once in the shop tint before reloading. The new scene's Start fades
        /// the cover out when the previous process is Shop.
        /// </summary>
        public void ClickToMainMenuFromShop()
        {
            SetColorFade(shopFadeColorBG);
            MaxFade();
            GameResourcesManager.Instance.ChangeGameProcess(GameProcess.Menu);
            SceneManager.LoadScene("Game");
        }

        /// <summary>
        /// Fades the cover in from 0 to 1 over 0.6 s and reloads after the same 0.6 s delay, so the
        /// switch happens behind an opaque screen. The new scene then fades it out when the
        /// previous process was GameOver.
        /// </summary>
        public void ClickRestart()
        {
            GameResourcesManager.Instance.ChangeGameProcess(GameProcess.Menu);
            ++GameResourcesManager.Instance.CountRestartGame;
            SetColorFade(defaultFadeColorBG);
            MinFade();
            fadedCanvasGroup.DOFade(1f, 0.6f);
            StartCoroutine(Helpers.CallAfterDelay(0.6f, () =>
            {
                SceneManager.LoadScene("Game");
            }));
        }

        public void ClickMainMenu()
        {
            GameResourcesManager.Instance.ChangeGameProcess(GameProcess.Menu);
        }

        public void ClickToShop()
        {
            GameResourcesManager.Instance.ChangeGameProcess(GameProcess.Shop);
        }

        /// <summary>
        /// Loads a separate scene directly and doesn't change the game process.
        /// </summary>
        public void ClickToGameShop()
        {
            SceneManager.LoadScene("Shop_GameTemplates");
        }

        public void ClickBuyNoAds()
        {
            Analytics.CustomEvent("clickNoAds", new Dictionary<string, object>());
            InAppManager.Instance.BuyProductID(InAppManager.pNoAds);
        }

        public void ClickToVkFriends()
        {
            GameResourcesManager.Instance.ChangeGameProcess(GameProcess.VkFriends);
        }

        public void ClickToVkPanel()
        {
            GameResourcesManager.Instance.ChangeGameProcess(GameProcess.VkPanel);
        }

        public void ClickToRateTable()
        {
            GameServicesIntegration.Instance.ShowRating();
        }

        public void ClickToGameOver()
        {
            GameResourcesManager.Instance.ChangeGameProcess(GameProcess.GameOver);
        }

        public void ClickToLoginVk()
        {
            VkController.Instance.Login();
        }

        public void ClickToLogoutVk()
        {
            VkController.Instance.LogOut();
        }

        /// <summary>
        /// Nothing happens when the scene has no GameManager. The game continues only if the ad
        /// reports completion. A new rewarded video is requested after every show, completed or
        /// not, so one can be ready next time.
        /// </summary>
        public void ClickContinueGame()
        {
            GameManager gm = FindObjectOfType<GameManager>();

            if (gm != null)
            {
                FyberIntegration.Instance.ShowRewardedVideoAd((bool isCompleted) =>
                {
                    if (isCompleted)
                    {
                        gm.ContinueGame();
                    }

                    FyberIntegration.Instance.RequestRewardedVideo();
                });
            }
        }

        public void ClickToSettings()
        {
            GameResourcesManager.Instance.ChangeGameProcess(GameProcess.Settings);
        }

        public void ClickRestorePurchases()
        {
            InAppManager.Instance.RestorePurchases();
        }

        public void ClickShareButton()
        {
            StartCoroutine(ShareScreenshot());
        }

        public void ClickChangeSound()
        {
            GameResourcesManager.Instance.IsSoundEnable = !GameResourcesManager.Instance.IsSoundEnable;
        }

        public void ClickChangeMusic()
        {
            GameResourcesManager.Instance.IsMusicEnable = !GameResourcesManager.Instance.IsMusicEnable;
        }

        /// <summary>
        /// Waiting for the end of the frame lets ReadPixels capture the fully rendered frame, UI
        /// included.
        /// </summary>
        public IEnumerator ShareScreenshot()
        {
            yield return new WaitForEndOfFrame();

            // The texture matches the screen size in RGB24, so it holds no alpha. A new texture is
            // created on every share and destroyed once encoded.
            Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
            screenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            screenTexture.Apply();

            // The PNG is named with a timestamp down to the second, so two shares within the same
            // second write to the same file.
            byte[] dataToSave = screenTexture.EncodeToPNG();
            Destroy(screenTexture);
            string destination = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
            System.IO.File.WriteAllBytes(destination, dataToSave);

            string shareText = string.Empty;

            // Russian text adds the points word in the plural form that fits the score as an extra
            // format argument; other languages get only the score.
            if (LanguageManager.Instance.currentLang == LanguageCode.ru)
            {
                shareText = LanguageManager.Instance.Format("GameOverScreen", "ShareMessage", GameResourcesManager.Instance.Score.ToString(), Helpers.PluralForm(GameResourcesManager.Instance.Score, LanguageManager.Instance.GetText("GameOverScreen", "OnePoint"), LanguageManager.Instance.GetText("GameOverScreen", "TwoPoint"), LanguageManager.Instance.GetText("GameOverScreen", "MorePoint")));
            }
            else
            {
                shareText = LanguageManager.Instance.Format("GameOverScreen", "ShareMessage", GameResourcesManager.Instance.Score.ToString());
            }

            // The game's store page for its package name is appended to the message.
            shareText = $"{shareText} https://play.google.com/store/apps/details?id={GameServiceIds.GooglePackageName}";

            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);
            intentObject.Call<AndroidJavaObject>("setType", "image/png");
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
        }

        private void ScreenshotSaved()
        {

        }
    }
}
