/*
 * Fades a SpriteRenderer between its starting color and a transparent copy, and runs Update only
 * while a fade is in progress.
 */
using UnityEngine;

public class SpriteColorAnim : MonoBehaviour
{
    #region Inspector Variables

    public bool hideAtAwake;
    public float speed = 4;

    #endregion

    #region Private Variables

    SpriteRenderer sr;
    Color c0;
    Color c1;
    Color currentColor;
    
    #endregion

    #region Public Variables

    public bool show;
    #endregion

    #region Unity Methods

    void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
        c1 = sr.color;
        c0 = c1;
        c0.a = 0;

        show = !hideAtAwake;
        if(hideAtAwake)
        {
            sr.color = c0;
            sr.enabled = false;
        }
        currentColor = sr.color;

        // Stays disabled until Show or Hide starts a fade.
        enabled = false;
    }

    public void Show()
    {
        if (show) return;

        show = true;
        sr.enabled = true;
        enabled = true;
    }

    public void Hide()
    {
        if (!show) return;

        show = false;
        // The renderer stays on while fading out; Update turns it off once the sprite is
        // transparent.
        enabled = true;
    }

    void Update()
    {
        if (show)
        {
            // Unscaled time keeps fades running even when the time scale is 0.
            currentColor = Color.Lerp(currentColor, c1, Time.unscaledDeltaTime * speed);
        }
        else
        {
            currentColor = Color.Lerp(currentColor, c0, Time.unscaledDeltaTime * speed);
        }

        sr.color = currentColor;

        if (show)
        {
            // Lerp only approaches the target, so the color snaps once alpha is within 0.05 of it
            // and updating stops.
            if (currentColor.a > 0.95f)
            {
                sr.color = c1;
                enabled = false;
            }
        }
        else
        {
            if (currentColor.a < 0.05f)
            {
                sr.color = c0;
                sr.enabled = false;
                enabled = false;
            }
        }
    }
    #endregion
}
