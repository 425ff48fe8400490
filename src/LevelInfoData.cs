// One level's data as LevelManager's levelsInfoList holds it. The levels ship as plain data in
// Resources/LevelsInfo.json, read once by LoadLevelsInfoList (the Main scene fills LevelManager's list with it).
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelInfoData
{
	public LevelInfo levelInfo;
	public BrickTextureInfo brickTextureInfo;
	public LevelColorInfo levelColorInfo;
	public GameObject preview3dObject;

	public static List<LevelManager.LevelInfoObject> LoadLevelsInfoList()
	{
		return JsonUtility.FromJson<List<LevelManager.LevelInfoObject>>(Resources.Load<TextAsset>("LevelsInfo").text);
	}
}
