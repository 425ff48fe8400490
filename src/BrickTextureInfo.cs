// How a level textures its bricks: a main texture from Resources, a scaled texture in a named field, or
// the material's own setting.
[System.Serializable]
public class BrickTextureInfo
{
	public enum TextureType
	{
		MainTextureChange,
		ScaledTexture,
		DefaultSetting
	}

	public TextureType textureType = TextureType.DefaultSetting;
	public string nameOfTexture;
	public float textureScale = 1f;
	public string textureFieldName;
}
