/*
 * Runs the shop journeys through typed commands from launch: currency shop scrolling, the shop
 * tutorial and skin, ball slots and the worn ball after a restart, the game-over ad, the welcome
 * offer, restore and rewarded videos. Log swaps Console.Out for a buffer while commands run and
 * restores it in finally, so tests can assert on the popup, ads and billing lines the game prints.
 * Other checks read "name: value" lines from Player.Screen.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Board = BoardManager.Board;

/// <summary>The shops' jobs from the start: currency shop sections, shop tutorial and skin, the ball's colour, welcome offer, restore, ads.</summary>
public class ShopsJobTests : PlayerTest
{
    /// <summary>What the commands print to the log.</summary>
    static string Log(params string[] commands)
    {
        var was = System.Console.Out;
        var log = new StringWriter();
        System.Console.SetOut(log);
        try { Do(commands); }
        finally { System.Console.SetOut(was); }
        return log.ToString();
    }

    static float ScrollerY => CurrencyShopController.Instance.scrollerTrans.localPosition.y;

    [Fact]
    public void CurrencyShopOpensAtTheSectionOfEachButtonAndScrollsThereWhileOpen()
    {
        ToLevelList();
        // Chapters iaps, energy, hearts, diamonds, keys: 600, 400, 400, 400, 400 high; a section's y adds each chapter up to it and a gap of 20.
        Do("click GameManager.ShowCurrencyShpp");
        Assert.Equal(Board.currencyShop, Board);
        Assert.Equal(0, ScrollerY);
        Do("click GameManager.ShowKeysShop", "wait 0.1");
        // Just after opening at the keys section the scroller is between the top and its target,
        // so it moves there over time.
        Assert.InRange(ScrollerY, 1, 2299);
        Do("wait 3");
        Assert.Equal(2300, ScrollerY);
        // Opened from the level list, each section is in place at once, with no wait. The asserted
        // sections sit 420 apart.
        foreach (var (button, y) in new[] { ("ShowEnergyPanel false", 1040f), ("ShowReviveShop", 1460f), ("ShowDiamondShop", 1880f) })
        {
            Do("click GameManager.BackButton", "wait 1", "click GameManager." + button);
            Assert.Equal(Board.currencyShop, Board);
            Assert.Equal(y, ScrollerY);
        }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ShopTutorialShowsOnceWithDustForATicketAndLeadsToTheShopWhereTheSkinIsRefusedAsUnpaid()
    {
        // 100 dust before launch makes the shop tutorial appear within three seconds of the level
        // list.
        GameDataManager.SetInt(GameDataManager.PrefsType.dust, 100);
        ToLevelList();
        Assert.True(WaitFor(Board.shopTutorial, 3));

        Do("click ShopTutorialController.OkButton", "wait 1");
        Assert.Equal(Board.shop, Board);
        Assert.True(UnityEngine.Object.FindObjectOfType<LotteryMachine>() != null);
        // The paid flag is false from PlayerTest's constructor, so the skin purchase fails and the
        // ball stays locked.
        var log = Log("click GameManager.ButtonBuySkin", "wait 1");
        Assert.Contains("[Popup] Purchase failed", log);
        Assert.False(Shop.Instance.BoooaaaallIsUnlocked());

        Do("click GameManager.HideShop", "wait 3");
        Assert.Equal(Board.levelSelect, Board);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>From the level list to the Desert's gameplay board, past its tutorial pages.</summary>
    static void ToDesertGameplay()
    {
        ChooseLevel(0);
        Assert.True(WaitFor(Board.gameplay));
        Do("wait 1");
    }

    /// <summary>Whether the slot's item turns (the focus spin).</summary>
    static bool Spins(ShopScrollerSlot slot) => slot.transform.Find("itemPrefab(Clone)").localEulerAngles.z != 0;

    [Fact]
    public void ShopShowsASlotPerItemAndTheBallWornThereFallsInPlayInItsOwnColourAfterARestart()
    {
        ToLevelList();
        Do("click GameManager.ShowSettings", "click RedeemCodePanel.Show", "wait 1", "type TRANSFER-1001", "click RedeemCodePanel.OkButtonClicked", "wait 1");
        Do("click GameManager.ShowShop", "wait 1");
        var slots = Shop.Instance.slotsParent.GetComponentsInChildren<ShopScrollerSlot>();
        // Two groups of slots, six and then three. Only the first slot of each spins when the shop
        // opens.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 0, 1, 2 }, slots.Select(s => s.Index));
        Assert.Equal(new[] { true, false, false, false, false, false, true, false, false }, slots.Select(Spins));
        // The locked ice ball's ring shows its parts; the ball that the code unlocked has none.
        Assert.NotNull(slots[2].transform.Find("Parts/PartIcon"));
        Assert.Null(slots[3].transform.Find("Parts/PartIcon"));

        // Wears slot 2 and then slot 3; the worn index ends at 3 and that slot spins.
        Do("click Shop.WearItem 2", "click Shop.WearItem 3", "wait 1");
        Assert.Equal(3, Shop.Instance.GetCurrentBallIndex());
        Assert.True(Spins(slots[3]));

        // Restart keeps the saved data, so the no-tap fall shows its explosion in playerColors[3],
        // the worn ball's colour.
        Restart();
        ToLevelList();
        ToDesertGameplay();
        Do("click GameManager.StartLevelGameplay", "wait 3.5");
        Assert.Equal(GameColorManager.Instance.playerColors[3], GameOverFx.Instance.explosionMaterial.color);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheEndOfGameAdShowsAtTheLivesOfTheTableOnly()
    {
        ToLevelList();
        ToDesertGameplay();
        // Each start spends a life: the first game ends on 4 lives, the second on 3 (the table is 3;6;9).
        string PlayAndFall() => Log("click GameManager.StartLevelGameplay", "wait 12");
        Assert.DoesNotContain("[Ads] interstitial shown", PlayAndFall());
        Assert.Equal(Board.gameOver, Board);
        Do("click GameOverBoard.GameRestartButton");
        Assert.True(WaitFor(Board.gameplay));
        Do("wait 1");
        // Only the second game, ending on three lives, shows the interstitial, and energy reads 3.
        Assert.Contains("[Ads] interstitial shown: GAMEOVER_AD", PlayAndFall());
        Assert.Equal(3, EnergyManager.Instance.CurrentEnergy);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WelcomeOfferShowsTheTimeLeftAndItsPacksPricesAndAPaidPackStopsAtTheVerificationThatRefuses()
    {
        ToLevelList();
        // On the first launch the offer timer starts below 48 hours.
        Assert.Contains("wellcomeOfferButtonTimeTxt: 47:59:", Player.Screen());
        Do("click WellcomeOfferButton.OnButtonOfferPressed", "wait 1");
        Assert.Equal(Board.wellcomeOffer, Board);
        Assert.Matches("wellcomeOfferTimeTxt: 47:59:.*\n.*starterPackPrice: [0-9.]+ USD\n.*proPackPrice: [0-9.]+ USD", Player.Screen());

        // Unpaid packs stop at billing. Once paid is set, the purchase stops at verification,
        // grants no diamonds and leaves the offer shown.
        Assert.Contains("GoogleIAB: purchase of starter_pack not paid", Log("click WellcomeOfferController.BuyStarterPack", "wait 1"));
        Assert.Contains("GoogleIAB: purchase of pro_pack not paid", Log("click WellcomeOfferController.BuyProPack", "wait 1"));
        Prime31.GoogleIAB.paid = true;
        Assert.Contains("OnpurchaseFail PlatformPluginManager: IAP verification failed", Log("click WellcomeOfferController.BuyStarterPack", "wait 3"));
        Assert.Equal(0, DiamondsManager.Instance.Diamonds);
        Assert.True(WellcomeOfferController.Instance.objectsOfWellcomeOffer[0].activeSelf);
    }

    [Fact]
    public void RestorePurchasesShowsItsResultAndPutsTheButtonTextBack()
    {
        ToLevelList();
        Do("click GameManager.ShowSettings", "wait 1");
        Assert.Contains("restorePurchaseButtonTxt: restore purchases", Player.Screen());
        // Called directly, so the "restoring..." text can be read before any frame runs. One
        // second later the result popup restores the label.
        GameManager.Instance.RestoreIAppButton();
        Assert.Contains("restorePurchaseButtonTxt: restoring...", Player.Screen());
        Assert.Contains("[Popup] Restore purchase: Restore purchase successful", Log("wait 1"));
        Assert.Contains("restorePurchaseButtonTxt: restore purchases", Player.Screen());
        Do("click GameManager.BackButton", "wait 1");
        // Leaving settings takes the button's text off the screen.
        Assert.DoesNotContain("restorePurchaseButtonTxt", Player.Screen());
    }

    [Fact]
    public void RewardedVideoGrantsItsRewardAndOneThatFailsOrIsCancelledShowsItsPopupAndGrantsNothing()
    {
        ToLevelList();
        Do("click GameManager.ShowDiamondShop", "wait 2", "click DiamondsManager.ButtonBuyForVideo", "wait 4");
        // One full video grants 10 diamonds.
        Assert.Equal(10, DiamondsManager.Instance.Diamonds);

        // failVideos and cancelVideos each produce their own popup, and the diamond count stays at
        // 10.
        IOSAdMobProvider.Instance.failVideos = true;
        Assert.Contains("[Popup] Sorry: No video", Log("wait 2", "click DiamondsManager.ButtonBuyForVideo", "wait 4"));
        IOSAdMobProvider.Instance.failVideos = false;
        IOSAdMobProvider.Instance.cancelVideos = true;
        Assert.Contains("[Popup] Sorry: Watch the whole video", Log("wait 2", "click DiamondsManager.ButtonBuyForVideo", "wait 4"));
        Assert.Equal(10, DiamondsManager.Instance.Diamonds);
    }
}
