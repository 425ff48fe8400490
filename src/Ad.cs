// An ad the plugin manager showed, by the name of the network that provided it.
public class Ad
{
	readonly string provider;

	public Ad(string provider)
	{
		this.provider = provider;
	}
}
