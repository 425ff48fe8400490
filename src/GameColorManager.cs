/*
 * Holds the active LevelColorInfo and serves its fields through getters.
 * SetCurrentColorsDescriptionToLevelsDefaultColors turns a level ID into a list index and passes
 * that level's palette to ChangeGameColors. ChangeGameColors stores the palette, notifies
 * listeners, and then applies render settings. The ...ForLevel getters read other levels without
 * changing the active palette.
 */
using UnityEngine;

public class GameColorManager : MonoBehaviour {
	
	private static GameColorManager instance = null;
	public static GameColorManager Instance
	{
		get {
			// Looks up the scene object only while no instance is cached, and returns null when
			// none exists, so callers must handle null.
			if( instance == null ) 
			{
				instance = FindObjectOfType(typeof(GameColorManager)) as GameColorManager;
				
				if( instance == null ) {
					return null;
				}
			}
			return instance;
			
		}
	}
	
	public System.Action OnColorChanged;
	
	public LevelColorInfo currentLevelColorsDescription;
	
	public Color menuAmbientColor;
	public Color[] playerColors;
	#region GUI COLORS
	public Color defaultTextGUIColor;
	public Color highlightTextGUIColor;
	public Color waitForInputColor;
	#endregion
	
	public void SetCurrentColorsDescriptionToLevelsDefaultColors(int levelID) {
		// Takes a level ID, unlike the ...ForLevel getters, which take a list index directly.
		currentLevelColorsDescription = 
			LevelManager.Instance.levelsInfoList[LevelManager.Instance.GetLevelIndexWithLevelID(levelID)].LevelInfoDataRef.levelColorInfo;
		
		ChangeGameColors(currentLevelColorsDescription);
	}
	
	public Color PlayerColor {
		get {
			// The shop's ball index must fall inside playerColors, or this throws.
			return playerColors[Shop.Instance.GetCurrentBallIndex()];
		}
	}
	
	public Color DefaultColor() {
		return currentLevelColorsDescription.defaultColor;
	}
	
	public Color EnabledColor() {
		return currentLevelColorsDescription.enabledColor;
	}
	
	public Color DisabledColor() {
		return currentLevelColorsDescription.disabledColor;
	}
	
	public Color GetGradientTopColor() {
		return currentLevelColorsDescription.gradientBg0;
	}
	
	public Color GetGradientBottomColor() {
		return currentLevelColorsDescription.gradientBg1;
	}
	
	public Color GetGradientTopColorForLevel(int levelIndex) {
		return LevelManager.Instance.levelsInfoList[levelIndex].LevelInfoDataRef.levelColorInfo.gradientBg0;
	}
	
	public Color GetGradientBottomColorForLevel(int levelIndex) {
		return LevelManager.Instance.levelsInfoList[levelIndex].LevelInfoDataRef.levelColorInfo.gradientBg1;
	}
	
	public Color[] GetBgColor() {
		return currentLevelColorsDescription.bgColors;
	}
	
	public Color[] GetBgColorForLevelIndex(int levelIndex) {
		return LevelManager.Instance.levelsInfoList[levelIndex].LevelInfoDataRef.levelColorInfo.bgColors;
	}
	
	public Color GetLevelSceneElementMainColor(){
		return currentLevelColorsDescription.levelSceneElementMainColor;
	}
	
	public Color GetGUIColorPathMarkerBg() {
		return currentLevelColorsDescription.guiColorPathMarkerBg;
	}
	
	public Color GetGUIColorPathMarkerText()
	{
		return currentLevelColorsDescription.guiColorPathMarkerText;
	}
	
	public Color GetGUIColor() {
		return currentLevelColorsDescription.guiColor;
	}
	
	public Color GetGUIHiscoreColor() {
		return currentLevelColorsDescription.guiHiscoreColor;
	}
	
	public void ChangeGameColors(LevelColorInfo levelColorsDescription) {
		currentLevelColorsDescription = levelColorsDescription;
		// The field is set before listeners run, so they already read the new colors, but fog and
		// ambient still hold the old values.
		if(OnColorChanged != null) {
			Debug.Log("Colors changed");
			OnColorChanged();
		}
		
		RenderSettings.fogColor = currentLevelColorsDescription.fogColor;
		RenderSettings.ambientLight = currentLevelColorsDescription.ambientColor;
		
		// In hard mode the camera background is left unchanged.
		if(!GameManager.Instance.UseHardMode){
			CameraMove.Instance.gameCamera.backgroundColor = currentLevelColorsDescription.fogColor;
		}
	}
	
	public void ForceOnColorChanged()
	{
		if(OnColorChanged != null) 	{
			OnColorChanged();
		}
	}
}
