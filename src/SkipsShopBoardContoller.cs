/*
 * Fills the two buy-button labels of the skips shop board and passes Back on to the game manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkipsShopBoardContoller : MonoBehaviour
{
    #region Inspector Variables

    [SerializeField] private Text button1Description;
    [SerializeField] private Text button2Description;

    #endregion

    #region Unity Methods

    public void Awake()
    {
        // Both labels share one localized template; its _VALUE_ placeholder gets 8 for the first
        // button and 24 for the second.
        button1Description.text = Translator.GetValidatedString("SkipsBuyButton").Replace("_VALUE_","8");
        button2Description.text = Translator.GetValidatedString("SkipsBuyButton").Replace("_VALUE_", "24");
    }

    #endregion

    #region Public Methods

    public void Show()
    {
    }

    public void BuySkipsSmall()
    {
    }

    public void BuySkipsBig()
    {
    }

    public void BackButton()
    {
        GameManager.Instance.BackButton();
    }

    #endregion
}
