// Kind of device the game runs on (a platform that can't tell answers Unknown).
public enum PMDeviceType
{
	Unknown
}
