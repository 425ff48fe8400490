// Temporary shells (issue 3, plugin manager): replaced by the real classes, one file each; delete this file when done.
public interface IPlatformPluginManager {} public abstract class AndroidPluginManager : PlatformPluginManager {}
namespace PM { public class CloudSave {} }
