// A push notification received by the plugin manager (PlatformPluginManager.PMPushes).
public class PMPush
{
	public string text;
	public string additionalData;
	public bool isAMPWF;
	public string when;
}
