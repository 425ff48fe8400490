// A level's palette: bricks, backgrounds, scene elements, GUI, fog and ambient light.
using UnityEngine;

[System.Serializable]
public class LevelColorInfo
{
	public Color defaultColor;
	public Color enabledColor;
	public Color disabledColor;
	public Color gradientBg0;
	public Color gradientBg1;
	public Color levelSceneElementMainColor;
	public Color guiColorPathMarkerBg;
	public Color guiColorPathMarkerText;
	public Color guiColor;
	public Color guiHiscoreColor;
	public Color fogColor;
	public Color ambientColor;
	public Color[] bgColors;
}
