// The plugin manager of a platform (PlatformPluginManager and its platform classes).
public interface IPlatformPluginManager
{
}
