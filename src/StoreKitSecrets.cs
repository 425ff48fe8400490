// Public keys of the purchase verification server by config id (PM_IAP_VER_ID). It holds no key, so
// no server answer passes the signature check.
using System.Collections.Generic;

public static class StoreKitSecrets
{
	public static readonly Dictionary<string, string> PubKeys = new Dictionary<string, string>();
}
