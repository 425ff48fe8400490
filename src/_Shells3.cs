// Temporary shells (issue 3): replaced by the real classes, one file each; delete this file when done.
using UnityEngine;
public delegate void AdAction(); public delegate void AdAction<T>(T a); public delegate void AdAction<T1,T2>(T1 a, T2 b);
public delegate void AdActionString(string s); public delegate void AdActionInt(int i); public delegate void PMActionString(string s);
public delegate void AdActionDoubleString(string a, string b); public delegate void AdActionTripleString(string a, string b, string c); public delegate void AdActionStrings(string[] s);
public class Ad {} public enum PMFunctionality {} public enum PMGameState {} public enum LeaderboardTimeScope {} public class PMPush {} public class PMFacebookInfo {}
public enum PMCalendarUnit {} public enum HTTPMethod {} public class PreIAPPopup : MonoBehaviour {} public class PMSemafor {} public class PMPair<K,V> {} public class PMGameNotif {}
public enum PMFBSite {} public enum PMDeviceType {} public class PMAdSemafor {} public enum AndroidDialogResult {} public enum PMLogLevel {}
public class IOSAdMobProvider : MonoBehaviour {} public class AppsFlyerProvider : MonoBehaviour {} public class FBNotificationObserver : MonoBehaviour {}
namespace PM.Utils { class Shell3 {} } namespace ValvitixExtension { class Shell3 {} }
