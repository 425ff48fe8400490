// Fits the cameras to the screen left free by the plugin manager's ad banner. The plugin manager shows
// no banner, so every camera keeps the whole screen and there is nothing to change.
public static class PMCameraControler
{
	public static void UpdateCamera()
	{
	}
}
