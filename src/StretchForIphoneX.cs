/*
 * When SafeAreaController reports IsIphoneX, pushes this RectTransform's bottom edge down and its
 * top edge up by 134 units each.
 */
using UnityEngine;

public class StretchForIphoneX : MonoBehaviour
{

    // Use this for initialization
    private void Start()
    {
        if (SafeAreaController.Instance.IsIphoneX)
        {
            RectTransform rectTransform = base.gameObject.GetComponent<RectTransform>();
            rectTransform.offsetMin = new Vector2(0f, -134f);
            rectTransform.offsetMax = new Vector2(0f, 134f);
        }
    }
}
