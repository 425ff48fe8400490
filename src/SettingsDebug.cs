// Debug switches of the settings: disableGUI keeps the gameplay board hidden while a level plays.
public static class SettingsDebug
{
	public static bool disableGUI;
}
