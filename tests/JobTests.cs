using System.Collections.Generic;
using System.IO;
using System.Linq;
using net.priririx.chumpyjump;
using net.priririx.chumpyjump.GUI;
using net.priririx.Lang;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each job of the game, started the way a player starts it.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void EachProcessShowsAndHidesItsPanels()
    {
        // The fresh game opens on the login panel; each later step checks that the new process
        // shows its own panel and, where asserted, that the previous one has left Screen.
        Assert.Contains("Canvas/guiLogin/", Screen);
        Tap("ChangeGameProcess Settings");
        Assert.Contains("Canvas/guiSettings/", Screen);
        Tap("ChangeGameProcess Loading");
        Assert.Contains("Canvas/guiLoadingPanel/", Screen);
        Tap("ChangeGameProcess VkPanel");
        Assert.Contains("Canvas/guiVkPanel/", Screen);
        Assert.DoesNotContain("guiLoadingPanel", Screen);
        Tap("ChangeGameProcess VkFriends");
        Assert.Contains("Canvas/guiFriends/", Screen);
        Assert.DoesNotContain("guiVkPanel", Screen);
        Tap("ChangeGameProcess VkInviteFriendsForRewarded");
        Assert.Contains("Canvas/guiInviteFriendsForRewarded/", Screen);
        Tap("ChangeGameProcess Menu");
        Assert.Contains("Canvas/guiMenu/", Screen);
        Assert.DoesNotContain("guiLogin", Screen);
        Assert.DoesNotContain("guiSettings", Screen);
        Assert.DoesNotContain("guiInviteFriendsForRewarded", Screen);
        Tap("ChangeGameProcess Shop");
        Assert.Contains("Canvas/guiShop/", Screen);
        Assert.DoesNotContain("guiMenu", Screen);
        Tap("ChangeGameProcess GameOver");
        Assert.Contains("Canvas/guiGameOver/", Screen);
        // No panel is checked for VkRateTable; the step only asserts that game over is gone.
        Tap("ChangeGameProcess VkRateTable");
        Assert.DoesNotContain("guiGameOver", Screen);
        Tap("ChangeGameProcess Active");
        Assert.Contains("Canvas/guiActiveGame/", Screen);
        Tap("ChangeGameProcess VkLoginScreen");
        Assert.Contains("Canvas/guiLogin/", Screen);
    }

    [Fact]
    public void MenuKeepsBestScoreAndCoinsCurrentAndPreloadsAnInterstitial()
    {
        // Signing in first brings up the menu, so the later changes to money and best score must
        // reach its text fields with no other tap.
        Tap("ClickToLoginVk");
        Tap("set_TotalMoney 7");
        Tap("set_BestScore 9");
        Assert.Contains("Canvas/guiMenu/totalMoneyText: 7", Screen);
        Assert.Contains("Canvas/guiMenu/bestScoreText: 9", Screen);
        Assert.Contains("Ads: interstitial loaded", Out.ToString());
    }

    [Fact]
    public void StartGameReloadsTheSceneIntoTheRun()
    {
        // Kept before the tap so that, once the start reloads the scene, the old controller reads
        // as false because the reload destroys it.
        GUIController before = Object.FindObjectOfType<GUIController>();
        Tap("ClickStartGame");
        Assert.Equal(GameProcess.Active, Game.Process);
        Assert.False(before);
        Assert.Contains("Canvas/guiActiveGame/", Screen);
    }

    [Fact]
    public void GameOverSlidesInWithScoreRecordAndCoins()
    {
        // Giving 0 seconds to each tap means the score panel's position is read before its slide
        // has had any time to run.
        Tap("set_TotalMoney 140", 0f);
        Tap("set_Score 21", 0f);
        Tap("ClickToGameOver", 0f);
        RectTransform scorePanel = Part<RectTransform>("Canvas/guiGameOver/scorePanel");
        // The panel starts at x -660; one second of frames later it must have slid to 0.
        Assert.Equal(-660f, scorePanel.anchoredPosition.x);
        Host.Run(1f);
        Assert.Equal(0f, scorePanel.anchoredPosition.x);
        string screen = Screen;
        Assert.Contains("Canvas/guiGameOver/scoreText: 21", screen);
        Assert.Contains("Canvas/guiGameOver/pointsText: POINT", screen);
        // The best score follows the 21 just scored, and the record image shows with it.
        Assert.Contains("Canvas/guiGameOver/bestScoreText: 21", screen);
        Assert.Contains("Canvas/guiGameOver/bestScoreImage", screen);
        Assert.Contains("Canvas/guiGameOver/totalMoneyText: 140", screen);
        // Without a RequestRewardedVideo tap, unlike the next two tests, neither video button
        // shows, though a rewarded video is loaded.
        Assert.DoesNotContain("continueButton", screen);
        Assert.DoesNotContain("rewardedButton", screen);
        Assert.Equal(21, Game.BestScore);
        Assert.Contains("Ads: rewarded video loaded", Out.ToString());
    }

    [Fact]
    public void BonusVideoRollsTheCoinsUpByTwentyFive()
    {
        Tap("set_TotalMoney 140", 0f);
        // The video is requested before game over so the bonus button shows; with no checkpoint
        // score set, continue does not.
        Tap("RequestRewardedVideo", 0f);
        Tap("ClickToGameOver");
        Assert.Contains("Canvas/guiGameOver/rewardedButton", Screen);
        Assert.DoesNotContain("continueButton", Screen);
        Tap("ClickShowRewardedVideo", 0.5f);
        // The 25 coins are added at once, 140 + 25 = 165, while the text half a second in is still
        // rolling, so it must lie strictly between 140 and 165.
        Assert.Equal(165, Game.TotalMoney);
        Assert.InRange(int.Parse(Part<Text>("Canvas/guiGameOver/totalMoneyText").text), 141, 164);
        Assert.DoesNotContain("rewardedButton", Screen);
        // Another second lets the roll finish on 165.
        Host.Run(1f);
        Assert.Contains("Canvas/guiGameOver/totalMoneyText: 165", Screen);
    }

    [Fact]
    public void ContinueAfterTheVideoResumesTheRun()
    {
        // A checkpoint score of 5 makes game over offer continue instead of the bonus button.
        Tap("set_CheckpointScore 5", 0f);
        Tap("RequestRewardedVideo", 0f);
        Tap("ClickToGameOver");
        Assert.Contains("Canvas/guiGameOver/continueButton", Screen);
        Assert.DoesNotContain("rewardedButton", Screen);
        Tap("ClickContinueGame");
        Assert.Equal(GameProcess.Active, Game.Process);
        Assert.DoesNotContain("guiGameOver", Screen);
        Assert.Contains("Canvas/guiActiveGame/", Screen);
    }

    [Fact]
    public void RestartFadesOutToAReloadedMenu()
    {
        Tap("ClickToGameOver");
        GUIController before = Object.FindObjectOfType<GUIController>();
        // At 0.3 seconds the process is already Menu and the restart is counted, while the fade is
        // midway and the old controller still exists, so the reload has not happened yet.
        Tap("ClickRestart", 0.3f);
        Assert.Equal(GameProcess.Menu, Game.Process);
        Assert.Equal(1, Game.CountRestartGame);
        Assert.InRange(Part<CanvasGroup>("Canvas/fadedCanvasGroup").alpha, 0.1f, 0.9f);
        Assert.True(before);
        // By 0.8 seconds the reload has destroyed the old controller while the fade is still
        // partway; by 1.8 seconds it has cleared to alpha 0.
        Host.Run(0.5f);
        Assert.False(before);
        Assert.InRange(Part<CanvasGroup>("Canvas/fadedCanvasGroup").alpha, 0.1f, 0.9f);
        Host.Run(1f);
        Assert.Equal(0f, Part<CanvasGroup>("Canvas/fadedCanvasGroup").alpha);
        Assert.Contains("Canvas/guiMenu/", Screen);
    }

    [Fact]
    public void ShopBuysAndSelectsACharacterThenFadesBackToTheMenu()
    {
        // With 150 coins the second character, priced 100, can be bought and leaves 50; the third,
        // at 1000, is left alone.
        Tap("set_TotalMoney 150", 0f);
        Tap("ClickToShop");
        Assert.Contains("shopElementTemplate(Clone)#1/selectIcon", Screen);
        Assert.Contains("shopElementTemplate(Clone)#2/rectPrice/priceText: 100", Screen);
        Assert.Contains("shopElementTemplate(Clone)#3/rectPrice/priceText: 1000", Screen);
        Tap("GUIShopElement#2.ClickButton");
        Assert.Equal(50, Game.TotalMoney);
        Assert.Equal(1, Game.CurrentPlayerTemplateId);
        Assert.True(Game.PlayerTemplates[1].isBuy);
        Assert.Contains("Sound: Gufguf clip", Out.ToString());
        Assert.Contains("shopElementTemplate(Clone)#2/selectIcon", Screen);
        Assert.DoesNotContain("shopElementTemplate(Clone)#1/selectIcon", Screen);
        Tap("ClickToMainMenuFromShop", 0f);
        // On the way back to the menu the fade group starts fully opaque and is clear a second
        // later, while the fade image's blue channel stays at 200/255 throughout.
        Assert.Equal(200 / 255f, Part<Image>("Canvas/faded").color.b);
        Assert.Equal(1f, Part<CanvasGroup>("Canvas/fadedCanvasGroup").alpha);
        Host.Run(1f);
        Assert.Equal(200 / 255f, Part<Image>("Canvas/faded").color.b);
        Assert.Equal(0f, Part<CanvasGroup>("Canvas/fadedCanvasGroup").alpha);
        Assert.Contains("Canvas/guiMenu/", Screen);
    }

    [Fact]
    public void ShowcaseShowsTheSelectedCharacterAndGoesBackToTheMenu()
    {
        Tap("ClickToGameShop");
        string screen = Screen;
        // The showcase names the selected character, shows it as already selected instead of
        // offering select, and prints the zero balance with a dollar sign.
        Assert.Contains("Canvas/titleWindowLabel: Hopper", screen);
        Assert.Contains("Canvas/alreadySelectedText", screen);
        Assert.DoesNotContain("Canvas/selectButton", screen);
        Assert.Contains("Canvas/totalMoneyText: $0", screen);
        // Screen lists scene objects with their z position: the character clone at 0 and the first
        // road piece at 20.
        Assert.Contains("Hopper(Clone) at z 0", screen);
        Assert.Contains("road#1 at z 20", screen);
        Tap("ClickToMainMenu");
        Assert.Equal(GameProcess.Menu, Game.Process);
        Assert.Contains("Canvas/guiMenu/", Screen);
    }

    [Fact]
    public void SettingsFollowSoundMusicAndNoAds()
    {
        Tap("ClickToSettings");
        // Sound and music start on and each tap flips its button's sprite; the no-ads button turns
        // disabled only once IsNoAds is set.
        Assert.Contains("Canvas/guiSettings/soundButtonImage [soundOnSprite]", Screen);
        Assert.Contains("Canvas/guiSettings/musicButtonImage [musicOnSprite]", Screen);
        Tap("ClickChangeSound");
        Tap("ClickChangeMusic");
        Assert.Contains("Canvas/guiSettings/soundButtonImage [soundOffSprite]", Screen);
        Assert.Contains("Canvas/guiSettings/musicButtonImage [musicOffSprite]", Screen);
        Assert.DoesNotContain("noAdsButton (disabled)", Screen);
        Tap("set_IsNoAds True");
        Assert.Contains("Canvas/guiSettings/noAdsButton (disabled)", Screen);
    }

    [Fact]
    public void NoAdsIsAskedOfBillingWhichAnswersUnpaid()
    {
        Tap("ClickBuyNoAds");
        Tap("ClickRestorePurchases");
        string printed = Out.ToString();
        Assert.Contains("Analytics: clickNoAds", printed);
        Assert.Contains("Billing: no_ads not bought", printed);
        Assert.Contains("Billing: no purchases to restore", printed);
        Assert.False(Game.IsNoAds);
    }

    [Fact]
    public void LoginScreenSpinsPlaysGufgufAndSignsIntoTheMenu()
    {
        // Four seconds on the login screen are enough for the Gufguf sound to play and for
        // rectPersBack to reach a z angle between 91 and 179.
        Host.Run(4f);
        Assert.Contains("Sound: Gufguf clip", Out.ToString());
        Assert.InRange(Part<RectTransform>("Canvas/guiLogin/rectPersBack").localEulerAngles.z, 91f, 179f);
        Tap("ClickToLoginVk");
        Assert.Equal(GameProcess.Menu, Game.Process);
        Assert.DoesNotContain("guiLogin", Screen);
        // Signing out empties the friends list that signing in filled.
        Tap("ClickToLogoutVk");
        Assert.Empty(VkController.Instance.FriendsInGame);
        Assert.Contains("VK: signed out", Out.ToString());
    }

    [Fact]
    public void FriendsListInvitesThoseWhoDoNotPlay()
    {
        Tap("ClickToLoginVk");
        Tap("ClickToVkPanel");
        Assert.Contains("Canvas/guiVkPanel/", Screen);
        Tap("ClickToVkFriends");
        // Rows are friendTemplate clones numbered as Screen prints them; row 1 is a friend who
        // plays, shown with avatar and best score and no invite button, while rows 3 and 4 are
        // friends who do not play.
        string row = "Canvas/guiFriends/content/friendTemplate(Clone)#";
        Assert.Contains(row + "1/firstNameLabel: ANNA", Screen);
        Assert.Contains(row + "1/avatarSprite [avatar 1001]", Screen);
        Assert.Contains(row + "1/bestScoreLabel: 148", Screen);
        Assert.DoesNotContain(row + "1/inviteButton", Screen);
        Assert.Contains(row + "3/inviteButton/Text: Invite", Screen);
        Tap(row + "3/inviteButton");
        Assert.Contains("Canvas/guiPopupWindow/MessageLabel: Invite OLGA VOLKOVA to play?", Screen);
        // Yes records one invite, for id 1003, disables that row's button, relabels it and closes
        // the popup; No on row 4 closes the popup with no second invite.
        Tap("Canvas/guiPopupWindow/YesButton");
        Assert.Equal(new[] { 1003 }, VkController.Instance.Invited);
        Assert.Contains(row + "3/inviteButton (disabled)", Screen);
        Assert.Contains(row + "3/inviteButton/Text: Inviting", Screen);
        Assert.DoesNotContain("guiPopupWindow", Screen);
        Tap(row + "4/inviteButton");
        Tap("Canvas/guiPopupWindow/NoButton");
        Assert.DoesNotContain("guiPopupWindow", Screen);
        Assert.Single(VkController.Instance.Invited);
    }

    [Fact]
    public void RatingTableShowsTheLeaderboard()
    {
        Tap("ClickToRateTable");
        Assert.Contains("Leaderboard: showing the best scores", Out.ToString());
    }

    [Fact]
    public void ShareSavesTheScreenAndSendsItWithTheScore()
    {
        Tap("set_Score 5", 0f);
        Tap("ClickShareButton");
        // The share goes out as an Android send intent whose text starts with the score and whose
        // stream names the saved image file.
        AndroidJavaObject intent = AndroidJavaObject.LastStartedIntent;
        Assert.Equal("ACTION_SEND", intent.action);
        Assert.StartsWith("I scored 5 points!", (string)intent.extras["EXTRA_TEXT"]);
        string stream = intent.extras["EXTRA_STREAM"].ToString();
        byte[] png = File.ReadAllBytes(stream.Substring(stream.IndexOf("file://") + 7).TrimEnd(')'));
        // The saved file's first four bytes must match these values exactly.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        // Bytes 18 and 19 are read as one big-endian number, so 720 needs byte 18 to be 2 and byte
        // 19 to be 208 (2 * 256 + 208).
        Assert.Equal(720, png[18] << 8 | png[19]);
        // Setting the language directly changes the share text on the very next share.
        LanguageManager.Instance.currentLang = LanguageCode.ru;
        Tap("ClickShareButton");
        Assert.StartsWith("Я набрал 5 очков!", (string)AndroidJavaObject.LastStartedIntent.extras["EXTRA_TEXT"]);
    }

    [Fact]
    public void LoadingLabelCyclesItsDots()
    {
        // The first read comes 0.05 s after the panel opens and each later one a whole second on,
        // so the five reads see the label grow from no dots to three and wrap back.
        Tap("ChangeGameProcess Loading", 0.05f);
        List<string> seen = new List<string>();
        for (int i = 0; i < 5; i++)
        {
            seen.Add(Part<Text>("Canvas/guiLoadingPanel/Text").text);
            Host.Run(1f);
        }
        Assert.Equal(new[] { "Loading", "Loading.", "Loading..", "Loading...", "Loading" }, seen);
    }

    [Fact]
    public void PopupSwitchesBetweenOneAndTwoButtons()
    {
        // The popup is switched on directly so that the one- and two-button modes can be checked
        // on Screen.
        Object.FindObjectOfType<GUIController>().PopupWindow.gameObject.SetActive(true);
        Tap("OneButtonPopupWindowActivate");
        Assert.Contains("Canvas/guiPopupWindow/OneYesButton", Screen);
        Assert.DoesNotContain("Canvas/guiPopupWindow/YesButton", Screen);
        Assert.DoesNotContain("Canvas/guiPopupWindow/NoButton", Screen);
        // Leaving one-button mode brings back Yes and No.
        Tap("OneButtonPopupWindowDeactivate");
        Assert.DoesNotContain("OneYesButton", Screen);
        Assert.Contains("Canvas/guiPopupWindow/YesButton", Screen);
        Assert.Contains("Canvas/guiPopupWindow/NoButton", Screen);
    }
}
