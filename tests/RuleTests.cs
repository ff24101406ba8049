/*
 * Checks game rules by tapping named actions through the GameTest harness and then asserting on
 * widget text, the Screen listing, the Out log or game state. Tests that wait on timers pass a
 * float to Tap or call Host.Run. The Out log is cumulative, so occurrences are counted by
 * splitting it.
 */
using System.Collections.Generic;
using System.Linq;
using net.priririx.ads;
using net.priririx.chumpyjump;
using net.priririx.chumpyjump.WWWRequest;
using net.priririx.Lang;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules and branches that the jobs rest on.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void PointsWordFollowsTheRussianPluralRule()
    {
        LanguageManager.Instance.currentLang = LanguageCode.ru;
        // The keys 1 and 21 take one form, 2 another, and 5, 11 and 111 a third. The 11 and 111
        // cases check that a number ending in 11 does not take the form used for 1.
        Dictionary<int, string> words = new Dictionary<int, string> { { 1, "ОЧКО" }, { 2, "ОЧКА" }, { 5, "ОЧКОВ" }, { 11, "ОЧКОВ" }, { 21, "ОЧКО" }, { 111, "ОЧКОВ" } };
        foreach (KeyValuePair<int, string> pair in words)
        {
            Tap("set_Score " + pair.Key, 0f);
            Tap("ClickToGameOver", 0f);
            Assert.Equal(pair.Value, Part<Text>("Canvas/guiGameOver/pointsText").text);
            // Leaves game over so that the next pair can enter it again with a new score.
            Tap("ChangeGameProcess VkRateTable", 0f);
        }
    }

    [Fact]
    public void ScoreEqualToTheBestIsNoRecord()
    {
        Tap("set_BestScore 30", 0f);
        Tap("set_Score 30", 0f);
        Tap("ClickToGameOver");
        // A score equal to the best is not a new record, yet the best-score text still shows 30.
        Assert.DoesNotContain("bestScoreImage", Screen);
        Assert.Contains("Canvas/guiGameOver/bestScoreText: 30", Screen);
    }

    [Fact]
    public void ContinueWithoutAGameManagerDoesNothing()
    {
        // A checkpoint and a loaded rewarded video would otherwise allow a continue.
        Tap("set_CheckpointScore 5", 0f);
        Tap("RequestRewardedVideo", 0f);
        Tap("ClickToGameOver");
        Object.Destroy(Object.FindObjectOfType<GameManager>().gameObject);
        Tap("ClickContinueGame");
        Assert.Equal(GameProcess.GameOver, Game.Process);
        // The ad is still loaded, so the continue never spent it.
        Assert.True(FyberIntegration.Instance.IsLoadedRewardedVideoAd);
    }

    [Fact]
    public void ShopCellTapsFollowSelectionOwnershipCoinsAndSound()
    {
        Tap("set_TotalMoney 100", 0f);
        Tap("ClickToShop");
        // Cell #3 is template 2. With 100 coins the tap leaves money, ownership and selection
        // unchanged and plays no sound.
        Tap("GUIShopElement#3.ClickButton");
        Assert.Equal(100, Game.TotalMoney);
        Assert.False(Game.PlayerTemplates[2].isBuy);
        Assert.Equal(0, Game.CurrentPlayerTemplateId);
        Assert.DoesNotContain("Sound:", Out.ToString());
        Tap("GUIShopElement#1.ClickButton");
        Assert.Contains("Sound: Hopper clip", Out.ToString());
        Tap("GUIShopElement#2.ClickButton");
        // Cell #2 costs the 100 coins; tapping cell #1 afterwards reselects template 0 and plays
        // the clip a second time.
        Tap("GUIShopElement#1.ClickButton");
        Assert.Equal(0, Game.CurrentPlayerTemplateId);
        Assert.Equal(0, Game.TotalMoney);
        Assert.Contains("shopElementTemplate(Clone)#1/selectIcon", Screen);
        // Splitting on the text gives one more piece than there are matches, so subtracting 1
        // counts the clips.
        Assert.Equal(2, Out.ToString().Split("Sound: Hopper clip").Length - 1);
        Tap("ClickChangeSound");
        Tap("GUIShopElement#1.ClickButton");
        // With sound switched off, the tap adds no clip.
        Assert.Equal(2, Out.ToString().Split("Sound: Hopper clip").Length - 1);
    }

    [Fact]
    public void EveryFifthRestartShowsAnInterstitialUnlessNoAdsIsBought()
    {
        for (int i = 0; i < 5; i++)
        {
            Assert.DoesNotContain("interstitial shown", Out.ToString());
            Tap("ClickRestart");
        }
        // The fifth restart resets the counter to zero.
        Assert.Equal(0, Game.CountRestartGame);
        Assert.Contains("Ads: interstitial shown", Out.ToString());
        Tap("set_IsNoAds True", 0f);
        for (int i = 0; i < 5; i++)
        {
            Tap("ClickRestart");
        }
        Assert.Equal(0, Game.CountRestartGame);
        // Two pieces means exactly one interstitial, so the five no-ads restarts showed none.
        Assert.Equal(2, Out.ToString().Split("interstitial shown").Length);
    }

    [Fact]
    public void FriendRowTakesALateAvatarAndGivesUpOnAMissingOne()
    {
        VkProfile late = new VkProfile { VkId = 1, FirstName = "Late", LastName = "L" };
        VkProfile missing = new VkProfile { VkId = 2, FirstName = "Missing", LastName = "M" };
        VkController.Instance.FriendsInGame.Add(late);
        VkController.Instance.FriendsNotInGame.Add(missing);
        Tap("ClickToVkFriends", 1.5f);
        // The avatar arrives only after the list is open, and row #1 still picks it up.
        late.Avatar = new Sprite { name = "late avatar" };
        Host.Run(1f);
        Assert.Contains("friendTemplate(Clone)#1/avatarSprite [late avatar]", Screen);
        Host.Run(5f);
        missing.Avatar = new Sprite { name = "missing avatar" };
        Host.Run(2f);
        // An avatar that arrives about eight seconds after opening is no longer taken, and row #2
        // stays empty.
        Assert.Contains("friendTemplate(Clone)#2/avatarSprite []", Screen);
    }

    [Fact]
    public void ShowcaseRoadIsRecycledAheadOfTheCharacter()
    {
        Tap("ClickToGameShop");
        Engine.roots.Single(go => go.name == "Hopper(Clone)").transform.position = new Vector3(0f, 0f, 10f);
        Host.Run(0.5f);
        // Once the character is at z 10, the ten road pieces sit at z 12, 14 and so on up to 30.
        Assert.Equal(Enumerable.Range(6, 10).Select(i => 2f * i), Engine.roots.Where(go => go.name == "road").Select(go => go.transform.position.z).OrderBy(z => z));
        Assert.Contains("ground at z 10", Screen);
    }

    [Fact]
    public void ShowcaseOffersToBuyOnlyWhenTheCoinsCoverTheCost()
    {
        Tap("set_CurrentPlayerTemplateId 2", 0f);
        Tap("ClickToGameShop");
        Assert.Equal("Buy" + System.Environment.NewLine + "$1000", Part<Text>("Canvas/notBuyButton/notBuyButtonText").text);
        Assert.DoesNotContain("Canvas/buyButton", Screen);
        Tap("set_TotalMoney 1000", 0f);
        Tap("ClickToMainMenu");
        // Re-entering makes the showcase weigh the coins again. The coins now equal the 1000 cost,
        // and that is enough to offer the buy button.
        Tap("ClickToGameShop");
        Assert.Contains("Canvas/buyButton/buyButtonText", Screen);
        Assert.DoesNotContain("Canvas/notBuyButton", Screen);
    }
}
