// The economy's part of the Main scene: the currency shop's energy states (refill timer, 24h countdown),
// its video offers and pack amounts, the daily bonus popup, and each level page's lock, keys and video buttons.
using System.Collections.Generic;
using UnityEngine;
using Board = BoardManager.Board;

public static partial class MainScene
{
    /// <summary>
    /// This reads labels that Build creates before it calls here: the energy timers and the level
    /// pages under menuLevelObjectsParent.
    /// </summary>
    static partial void WireEconomy(Dictionary<Board, Transform> panels, Transform managers)
    {
        var shop = panels[Board.currencyShop];
        var energy = Get<EnergyManager>();
        var filling = SceneKit.Obj("EnergyFilling", shop);
        var infinite = SceneKit.Obj("EnergyInfinite", shop);
        // Each of the three arrays holds one object, which is shown only in its energy state:
        // full, filling or infinite.
        energy.objectsEnabledOnlyIfFullEnergy = new[] { Caption("energyFull", shop, "FULL") };
        energy.objectsEnabledOnlyIfFilling = new[] { filling };
        energy.objectsEnabledOnlyIfInfinite = new[] { infinite };
        // Moves the timer label that Build put on the energy board into the shop's filling group.
        // With worldPositionStays false, its local position is kept.
        energy.timeToNextEnergyIncreaseTxt[0].transform.SetParent(filling.transform, false);
        // In the same way, moves the infinite-energy countdown label into the infinite group.
        energy.timeToInfiniteEnergyEndsTxt[0].transform.SetParent(infinite.transform, false);
        energy.buyXEnergyForVideoButtonObject = SceneKit.Obj("RefillEnergyVideoButton", shop);
        energy.numberOfBallsRefillByVideoIconTxt = Label("refillEnergyVideo", energy.buyXEnergyForVideoButtonObject.transform);
        energy.numberOfBallsRefillByVideoDescription = Label("refillEnergyVideoDescription", energy.buyXEnergyForVideoButtonObject.transform);

        var diamonds = Get<DiamondsManager>();
        diamonds.smallAmountText = Label("smallDiamondsAmount", shop);
        diamonds.mediumAmountText = Label("mediumDiamondsAmount", shop);
        diamonds.bigAmountText = Label("bigDiamondsAmount", shop);
        diamonds.videoAdButton = Caption("diamondsVideo", shop, "+10");
        Get<LevelKeysManager>().videoAdButton = Caption("keysVideo", shop, "FREE");

        var revive = Get<ReviveManager>();
        revive.videoAdButton = SceneKit.Obj("HeartsVideoButton", shop);
        revive.revivalsForVideoTxt = Label("heartsVideo", revive.videoAdButton.transform);
        revive.dailyBonusFull = SceneKit.Obj("DailyBonusFull", panels[Board.dailyBonus]);
        revive.dailyBonusHeartsReminder = SceneKit.Obj("DailyBonusHeartsReminder", panels[Board.dailyBonus]);
        revive.dailyBonusKeyIconTrans = SceneKit.Obj("DailyBonusKeyIcon", panels[Board.dailyBonus]).transform;

        // Enumerating a Transform visits its direct children, which are the Level0 to LevelN pages
        // that Build created, each holding a MenuLevelObject.
        foreach (Transform page in Get<LevelSelectBoardController>().menuLevelObjectsParent)
        {
            var level = page.GetComponent<MenuLevelObject>();
            level.lockedObject = Caption("locked", page, "LOCKED");
            level.playButton = Caption("play", page, "PLAY");
            level.keysButton = SceneKit.Obj("KeysButton", page);
            level.keysPriceTxt = Label("keysPriceTxt", level.keysButton.transform);
            level.videoButton = Caption("unlockForVideo", page, "FREE");
        }
    }

    /// <summary>A scene object showing a fixed text (a button's caption).</summary>
    static GameObject Caption(string name, Transform parent, string text)
    {
        // Returns the GameObject and not the Text, because the fields filled with captions take
        // objects that are turned on and off.
        var label = Label(name, parent);
        label.text = text;
        return label.gameObject;
    }
}
