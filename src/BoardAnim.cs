/*
 * Groups several GUI animation components so a board can be shown or hidden as one unit, animated
 * or immediate, and records the result in isShown. Awake sets disableObjectOnHide on the rect,
 * image and control animations but not on guiAnims. Each method loops over the arrays in the same
 * order and none checks for null entries, so every slot must be assigned.
 */
using UnityEngine;

public class BoardAnim : MonoBehaviour
{
    public bool dontHideOther;

    public GuiAnim[] guiAnims;
    public GuiRectAnim[] guiRectAnims;

    public GuiImageAnim[] guiImageAnims;
    public GuiRectAnim[] controllsAnims;

    void Awake()
    {
        for (int i = 0; i < guiRectAnims.Length; i++)
            guiRectAnims[i].disableObjectOnHide = true;

        for (int i = 0; i < guiImageAnims.Length; i++)
            guiImageAnims[i].disableObjectOnHide = true;

        for (int i = 0; i < controllsAnims.Length; i++)
            controllsAnims[i].disableObjectOnHide = true;

    }

    /// <summary>
    /// Set by every show and hide method except HideControls; not read by this class.
    /// </summary>
    public bool isShown;
    public void Show()
    {
        isShown = true;
        for (int i = 0; i < guiAnims.Length; i++)
            guiAnims[i].Show();

        // GuiRectAnim's Show and Hide take an argument; every call in this class passes null.
        for (int i = 0; i < guiRectAnims.Length; i++)
            guiRectAnims[i].Show(null);

        for (int i = 0; i < guiImageAnims.Length; i++)
            guiImageAnims[i].Show();

        for (int i = 0; i < controllsAnims.Length; i++)
            controllsAnims[i].Show(null);
    }

    public void Hide()
    {
        isShown = false;
        for (int i = 0; i < guiAnims.Length; i++)
            guiAnims[i].Hide();

        for (int i = 0; i < guiRectAnims.Length; i++)
            guiRectAnims[i].Hide(null);

        for (int i = 0; i < guiImageAnims.Length; i++)
            guiImageAnims[i].Hide();

        for (int i = 0; i < controllsAnims.Length; i++)
            controllsAnims[i].Hide(null);
    }

    /// <summary>
    /// Same groups as Show, each switched to its final state without animating.
    /// </summary>
    public void ShowWithoutAnim()
    {
        isShown = true;
        for (int i = 0; i < guiAnims.Length; i++)
            guiAnims[i].ShowWithoutAnim();

        for (int i = 0; i < guiRectAnims.Length; i++)
            guiRectAnims[i].ShowImmediately();

        for (int i = 0; i < guiImageAnims.Length; i++)
            guiImageAnims[i].ShowWithoutAnim();

        for (int i = 0; i < controllsAnims.Length; i++)
            controllsAnims[i].ShowImmediately();
    }

    public void HideImmediately()
    {
        isShown = false;
        for (int i = 0; i < guiAnims.Length; i++)
            guiAnims[i].HideImmediately();

        for (int i = 0; i < guiRectAnims.Length; i++)
            guiRectAnims[i].HideImmediately();

        // Image animations have no immediate variant called here, so they get the ordinary Hide.
        for (int i = 0; i < guiImageAnims.Length; i++)
            guiImageAnims[i].Hide();

        for (int i = 0; i < controllsAnims.Length; i++)
            controllsAnims[i].HideImmediately();
    }

    /// <summary>
    /// Hides only the controls and leaves isShown unchanged.
    /// </summary>
    public void HideControls()
    {

        for (int i = 0; i < controllsAnims.Length; i++)
            controllsAnims[i].Hide(null);
    }

    /// <summary>
    /// Like Hide, but leaves guiImageAnims as they are.
    /// </summary>
    public void HideWithoutDimmers()
    {
        isShown = false;
        for (int i = 0; i < guiAnims.Length; i++)
            guiAnims[i].Hide();

        for (int i = 0; i < guiRectAnims.Length; i++)
            guiRectAnims[i].Hide(null);

        for (int i = 0; i < controllsAnims.Length; i++)
            controllsAnims[i].Hide(null);
    }
}
