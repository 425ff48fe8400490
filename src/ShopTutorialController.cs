/*
 * Controls the shop's one-time lottery tutorial, whose shown flag is kept in player prefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopTutorialController : MonoBehaviour
{
    #region Private Properties

    private bool CanShowLotteryTutorial
    {
        // A stored 1, or no stored value, allows the tutorial. Setting false stores 2 and setting
        // true writes nothing, so once cleared the flag stays cleared.
        get { return GameDataManager.PlayerPrefsGetInt("canShowLotteryTutorial", 1) == 1; }
        set { if (!value) GameDataManager.PlayerPrefsSetInt("canShowLotteryTutorial", 2); }
    }

    #endregion

    #region Inspector Variables

    public GameObject lotteryObj;
    public Text shopCounterNotificationTxt;

    #endregion

    #region Public Methods

    public void NeverShowLotteryTutorial()
    {
        CanShowLotteryTutorial = false;
    }

    public bool CanShow()
    {
        // Requires that the tutorial has not been shown yet and that the shop reports a ticket can
        // be bought.
        return CanShowLotteryTutorial && Shop.Instance.CanBuyTicket();
    }

    public void Show()
    {
        lotteryObj.SetActive(true);
        // Cleared as soon as the tutorial is shown, so it appears only once.
        CanShowLotteryTutorial = false;
        
        BoardManager.Instance.SwitchBoard(BoardManager.Board.shopTutorial);
    }

    public void OkButton()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        // нельзя на прямую, нужно переключать на уровнях, чтобы анимация была правильная, иначе камера спинится лишний раз и визуально видно.
        BoardManager.Instance.SwitchBoard(BoardManager.Board.levelSelect);
        BoardManager.Instance.SwitchBoard(BoardManager.Board.shop);
    }

    #endregion
}
