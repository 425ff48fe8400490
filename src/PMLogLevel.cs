// Level of a plugin manager log line; lines below PMLogger.LogLevel are left out.
public enum PMLogLevel
{
	NORMAL,
	HIGHEST
}
