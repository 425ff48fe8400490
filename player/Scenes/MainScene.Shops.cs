// The shops' part of the Main scene: the currency shop's scroller with one chapter per section, the
// cosmetic shop's slots and lottery machine (shown by the shop tutorial), the welcome offer's button
// and timer, and the settings board's restore purchases label.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Board = BoardManager.Board;

public static partial class MainScene
{
    static partial void WireShops(Dictionary<Board, Transform> panels, Transform managers)
    {
        // Chapters in ShopType order (iaps, energy, hearts, diamonds, keys), stacked down the scroller.
        var currencyShop = Get<CurrencyShopController>();
        currencyShop.scrollerTrans = SceneKit.Obj("Scroller", panels[Board.currencyShop]).transform;
        currencyShop.sliderChaptersRectTrans = Enum.GetNames(typeof(CurrencyShopController.ShopType)).Skip(1).Select((name, i) =>
        {
            var chapter = (RectTransform)SceneKit.Obj(name + "Chapter", currencyShop.scrollerTrans).transform;
            chapter.sizeDelta = new Vector2(1080, i == 0 ? 600 : 400);
            return chapter;
        }).ToArray();

        // The slot that the cosmetic shop copies for each ball and hat, with the background its mesh goes on.
        var shop = Get<Shop>();
        shop.slotPrefab = SceneKit.Obj("Slot", panels[Board.shop], false).AddComponent<ShopScrollerSlot>();
        var bg = SceneKit.Obj("bg", shop.slotPrefab.transform);
        bg.AddComponent<MeshFilter>();
        bg.AddComponent<MeshRenderer>();

        // The lottery machine stays off until the shop tutorial shows it.
        var lottery = SceneKit.Obj("LotteryMachine", panels[Board.shop], false).AddComponent<LotteryMachine>();
        Animation Anim(string name, params string[] clips)
        {
            var anim = SceneKit.Obj(name, lottery.transform).AddComponent<Animation>();
            anim.playAutomatically = false;
            foreach (var clip in clips) anim.AddClip(new AnimationClip { name = clip }, clip);
            return anim;
        }
        Set(lottery, "silverTicketAnim", Anim("SilverTicket", "ticket_in", "ticket_move"));
        Set(lottery, "goldTicketAnim", Anim("GoldTicket", "ticket_in", "ticket_move"));
        Set(lottery, "machineAnim", Anim("Machine", "roll", "hide"));
        var ball = Anim("Ball", "get_ball", "ball_shake", "open_ball");
        Set(lottery, "ballAnim", ball);
        Set(lottery, "ballHalves", new[] { "silverHalf0", "silverHalf1", "goldHalf0", "goldHalf1" }.Select(n => SceneKit.Obj(n, ball.transform, false)).ToArray());
        Get<ShopTutorialController>().lotteryObj = lottery.gameObject;
        Get<ShopTutorialController>().shopCounterNotificationTxt = Label("shopCounterNotificationTxt", panels[Board.shopTutorial]);

        // The welcome offer's button on the level list (it registers itself), and the board's own timer.
        var offerButton = SceneKit.Obj("WellcomeOfferButton", panels[Board.levelSelect]).AddComponent<WellcomeOfferButton>();
        Set(offerButton, "timerText", Label("wellcomeOfferButtonTimeTxt", offerButton.transform));
        var offer = Get<WellcomeOfferController>();
        offer.timeOfWellcomeOffer = new List<Text> { Label("wellcomeOfferTimeTxt", panels[Board.wellcomeOffer]) };
        offer.productIds = new[] { "starterPack", "proPack" };
        offer.priceTexts = offer.productIds.Select(id => Label(id + "Price", panels[Board.wellcomeOffer])).ToArray();

        var restore = Label("restorePurchaseButtonTxt", panels[Board.settings]);
        restore.text = "restore purchases";
        Get<PluginsBinding>().restorePurchaseButtonTxt = restore;
    }
}
