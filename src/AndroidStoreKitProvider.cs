/*
 * Wraps Google Play in-app billing through the Prime31 GoogleIAB plugin for a Unity game. It maps
 * local parameter keys to store product ids, queries the inventory, starts purchases (optionally
 * behind a confirmation popup) and reports outcomes through its events. Initialize subscribes to
 * billing events and, once PluginManager is ready, stores the verification flags and builds the
 * popup. InitInapps supplies the product ids, and whichever of these two finishes last triggers
 * the single initial inventory query. Successful purchases may be sent to a remote server, whose
 * RSA-signed, salted reply is checked before the item is granted or consumed. Ownership is kept in
 * PlayerPrefs under a hash of the key: 0 means not bought, 1 bought, and 2 bought and tracked for
 * analytics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using MiniJSON;
using PM.Utils;
using Prime31;
using UnityEngine;
using JsonArray = System.Collections.Generic.List<System.Object>;
using JsonObject = System.Collections.Generic.Dictionary<string, System.Object>;

public class AndroidStoreKitProvider : MonoBehaviour
{
	/// <summary>
	/// Set when a purchase starts and cleared by PurchaseSuccessfull or PurchaseFail. While it is
	/// true, BuyInapp ignores new requests and a pause raises FalseBackFromBackgroundEvent.
	/// </summary>
	private bool purchaseInProgress;

	/// <summary>
	/// Cleared by the restore callbacks; OnApplicationPause reads it together with
	/// purchaseInProgress.
	/// </summary>
	private bool restoreInProgress;

	/// <summary>
	/// True while a verification coroutine runs. The public VerifyPurchase ignores calls while it
	/// is set, and the verified and failed handlers clear it.
	/// </summary>
	private bool whileVeryfingIAP;

	/// <summary>
	/// Created only when PluginManager reports ready and null before that, so until then BuyInapp
	/// goes straight to the store.
	/// </summary>
	private PreIAPPopup prePopup;

	/// <summary>
	/// Set in the PluginManager ready handler; together with inapps it decides whether the
	/// inventory can be queried.
	/// </summary>
	private bool storeInitialized;

	/// <summary>
	/// Ensures that only one of the ready handler and InitInapps issues the first inventory query,
	/// whichever of them runs second.
	/// </summary>
	private bool firstQueryIAP;

	/// <summary>
	/// Store product details keyed by local key, not by product id. Rebuilt on every inventory
	/// result and null until the first one arrives.
	/// </summary>
	private Dictionary<string, GoogleSkuInfo> products;

	/// <summary>
	/// Store product ids, in the same order as the keys given to InitInapps.
	/// </summary>
	private string[] inapps;

	/// <summary>
	/// Local keys from the semicolon-separated NonconsumableIaps parameter. It stays null when that
	/// parameter is empty, and then every item counts as consumable.
	/// </summary>
	private List<string> SplittedNonconsumable;

	/// <summary>
	/// Type and offer name recorded per key by the BuyInapp overloads; only the first pair stored
	/// for a key is kept.
	/// </summary>
	private Dictionary<string, KeyValuePair<string, string>> IAPMeta = new Dictionary<string, KeyValuePair<string, string>>();

	/// <summary>
	/// Primary and fallback verification hosts; GetVerificationServerUrl picks one by attempt
	/// number.
	/// </summary>
	private string[] verificationServers = new string[]
	{
		"https://iap1.verify.example/",
		"https://iap2.verify.example/"
	};

	/// <summary>
	/// Product id of the consumable purchase in flight; PurchaseFail clears it when that product
	/// fails.
	/// </summary>
	private string productoToConsume = string.Empty;

	public event AdActionString StoreFailToOpenEvent;

	public event AdActionString StoreIsOpenEvent;

	public event AdActionString StoreWasClosedEvent;

	public event AdActionString PurchaseSucesfullEvent;

	public event AdActionString PurchaseFailEvent;

	public event AdAction RestoreInappsSuccessfullEvent;

	public event AdAction RestoreInappsFailEvent;

	public event AdAction FalseBackFromBackgroundEvent;

	public event AdAction InitInappsSuccessfullEvent;

	public event AdAction InitInappsFailEvent;

	public event AdAction DisableAllTouchesEvent;

	public event AdAction EnableAllTouchesEvent;

	private static AdActionString sharedStringAction;

	/// <summary>
	/// Only resets the two store flags; the real setup happens in Initialize.
	/// </summary>
	private AndroidStoreKitProvider()
	{
		storeInitialized = false;
		firstQueryIAP = false;
	}

	/// <summary>
	/// Attempt 1 uses the second host and any other attempt uses the first. For example, attempt 0
	/// gives the first host followed by v1/android.php.
	/// </summary>
	private string GetVerificationServerUrl(int numberOfTry)
	{
		string result;
		if (numberOfTry == 1)
		{
			result = this.verificationServers[1];
		}
		else
		{
			result = this.verificationServers[0];
		}
		return result + "v1/android.php";
	}

	/// <summary>
	/// Builds the ASCII JSON body for verification. A fresh 20-character salt goes into the body
	/// and is also returned through out, so the reply can be matched to this request.
	/// </summary>
	private byte[] PrepareVerificationJson(string productId, string token, out string salt)
	{
		salt = PMUtils.RandomString(20);
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("configId", PluginManager.GetParameter("PM_IAP_VER_ID"));
		dictionary.Add("productId", productId);
		dictionary.Add("token", token);
		dictionary.Add("salt", salt);
		if (PMLogger.DEBUG)
		{
			foreach (KeyValuePair<string, object> current in dictionary)
			{
				PMLogger.Log("<" + current.Key + "," + current.Value.ToString() + ">");
			}
		}
		string s = Json.Serialize(dictionary);
		return Encoding.ASCII.GetBytes(s);
	}

	/// <summary>
	/// A purchase arriving while another one is being verified is ignored rather than queued.
	/// </summary>
	public void VerifyPurchase(GooglePurchase purchase)
	{
		if (!this.whileVeryfingIAP)
		{
			base.StartCoroutine(this.VerifyPurchase(purchase, 0));
		}
	}

	/// <summary>
	/// Sends one POST and handles the reply. On a network error it retries once on the other host:
	/// attempt 0, then attempt 1, then failure after a second error. A reply that arrives but fails
	/// the signature or salt check is not retried.
	/// </summary>
	private IEnumerator VerifyPurchase(GooglePurchase purchase, int numberOfTry)
	{
		this.whileVeryfingIAP = true;
		string salt;
		byte[] rawData = this.PrepareVerificationJson(purchase.productId, purchase.purchaseToken, out salt);
		string url = this.GetVerificationServerUrl(numberOfTry);
		WWW www = new WWW(url, rawData);
		yield return www;
		if (!www.isDone || www.error != null)
		{
			if (PMLogger.DEBUG)
			{
				PMLogger.Log("AndroidStoreKitProvider :: VerifyPurchase :: FAIL :: " + www.error);
			}
			numberOfTry++;
			if (numberOfTry < 2)
			{
				// The retry calls the private overload directly, so whileVeryfingIAP stays set
				// across both attempts.
				base.StartCoroutine(this.VerifyPurchase(purchase, numberOfTry));
			}
			else
			{
				this.whileVeryfingIAP = false;
				this.PurchaseVerifiedFailed(purchase);
			}
		}
		else
		{
			if (PMLogger.DEBUG)
			{
				PMLogger.Log("AndroidStoreKitProvider :: VerifyPurchase :: VERIFICATION TEXT=" + www.text);
			}
			string text;
			if (this.VerifyServerResponse(www.bytes, salt, out text))
			{
				if (PMLogger.DEBUG)
				{
					PMLogger.Log("AndroidStoreKitProvider :: VerifyPurchase :: 2");
				}
				this.PurchaseVerifiedSuccess(purchase);
			}
			else
			{
				this.whileVeryfingIAP = false;
				if (PMLogger.DEBUG)
				{
					PMLogger.Log("AndroidStoreKitProvider :: VerifyPurchase :: VERIFICATION FAIL");
				}
				this.PurchaseVerifiedFailed(purchase);
			}
		}
		yield break;
	}

	/// <summary>
	/// Splits the reply into a payload and a trailing 256-byte signature. For a 300-byte reply,
	/// bytes 0–43 are the JSON and bytes 44–299 the signature, and any reply of 256 bytes or fewer
	/// fails. The signature is checked as SHA-256 RSA against the key registered for the
	/// PM_IAP_VER_ID config, and only then is the salt compared. json receives the payload even
	/// when the signature check fails.
	/// </summary>
	private bool VerifyServerResponse(byte[] response, string salt, out string json)
	{
		int num = 256;
		json = null;
		if (response.Length > num)
		{
			// Used as the key text when StoreKitSecrets has no entry for the config id.
			string text = "123";
			if (StoreKitSecrets.PubKeys.ContainsKey(PluginManager.GetParameter("PM_IAP_VER_ID")))
			{
				text = StoreKitSecrets.PubKeys[PluginManager.GetParameter("PM_IAP_VER_ID")];
			}
			byte[] array = new byte[num];
			byte[] array2 = new byte[response.Length - num];
			int num2 = 0;
			int i = response.Length - num;
			while (i != response.Length)
			{
				array[num2] = response[i];
				i++;
				num2++;
			}
			for (int j = 0; j != response.Length - num; j++)
			{
				array2[j] = response[j];
			}
			json = Encoding.ASCII.GetString(array2);
			if (PMSecurityUtils.VerifyRSADataWithSHA256(array2, array, text))
			{
				return this.VerifySalt(json, salt);
			}
		}
		return false;
	}

	/// <summary>
	/// Accepts only when the JSON's salt equals the one sent and its iaps array has at least one
	/// entry. Any parse error, missing field or wrong type is caught and counts as a failure.
	/// </summary>
	private bool VerifySalt(string jsonString, string salt)
	{
		try
		{
			Dictionary<string, object> dictionary = Json.Deserialize(jsonString) as Dictionary<string, object>;
			List<object> list = dictionary["iaps"] as List<object>;
			if (dictionary["salt"].ToString() == salt)
			{
				if (list.Count > 0)
				{
					return true;
				}
			}
		}
		catch (Exception)
		{
			return false;
		}
		return false;
	}

	/// <summary>
	/// When PM_PUVER_ON is anything but "FALSE", verification is enforced and the purchase is
	/// reported as failed. Otherwise a nonconsumable is still marked bought and granted, and a
	/// consumable is consumed, with its reward then delivered by PurchaseConsumedSuccessful.
	/// </summary>
	private void PurchaseVerifiedFailed(GooglePurchase purchase)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("AndroidStoreKitProvider :: PurchaseVerifiedFailed");
		}
		string text;
		if (this.TryGetInappKey(purchase.productId, out text))
		{
			if (PlayerPrefs.GetString("PM_PUVER_ON") != "FALSE")
			{
				this.OnPurchaseFail("IAP verification failed");
			}
			else if (this.CheckIfNonconsumable(text))
			{
				if (!this.IsInappBought(text))
				{
					PlayerPrefs.SetInt(FastHash.GenerateFastUniqueHash(text), 1);
				}

				UnityEngine.Debug.Log("Purchase in veryfication FAILED");
				this.OnPurchaseSucesfull(text);
			}
			else
			{
				GoogleIAB.consumeProduct(purchase.productId);
			}
		}
		this.whileVeryfingIAP = false;
	}

	/// <summary>
	/// A nonconsumable is marked bought, reported, and tracked once with the verified analytics
	/// event. The pref is then raised to 2, so later inventory replays don't track it again. A
	/// consumable is only consumed here; its reward and tracking follow when the consume succeeds.
	/// The price comes from micros: 4990000 / 1000000 = 4.99.
	/// </summary>
	private void PurchaseVerifiedSuccess(GooglePurchase purchase)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("AndroidStoreKitProvider :: PurchaseVerifiedSuccess");
		}
		string text;
		if (this.TryGetInappKey(purchase.productId, out text))
		{
			float num = (float)this.products[text].priceAmountMicros / 1000000f;
			if (CheckIfNonconsumable(text))
			{
				if (!this.IsInappBought(text))
				{
					UnityEngine.Debug.Log("Purchase in veryfication set prefs");

					PlayerPrefs.SetInt(FastHash.GenerateFastUniqueHash(text), 1);
				}
				this.OnPurchaseSucesfull(text);

				UnityEngine.Debug.Log("Purchase in veryfication");

				if (this.products != null && this.products.ContainsKey(text) && !this.IsInappTracked(text))
				{
					float price = (float)this.products[text].priceAmountMicros / 1000000f;
					AppsFlyerProvider.TrackVerifiedPurchaseEvent(purchase.productId, price, 1, this.products[text].priceCurrencyCode);

					PlayerPrefs.SetInt(FastHash.GenerateFastUniqueHash(text), 2);

					if (PMLogger.DEBUG)
					{
						UnityEngine.Debug.Log("Tracking iaps Appflyer: " + purchase.productId + " " + price + " " + this.products[text].priceCurrencyCode);
						UnityEngine.Debug.Log("Tracking iaps Tapjoy: " + this.products[text].ToJson() + " " + purchase.originalJson + " " + purchase.signature);
					}
				}
			}
			else
			{
				GoogleIAB.consumeProduct(purchase.productId);
			}
		}
		this.whileVeryfingIAP = false;
	}

	/// <summary>
	/// Each raiser checks for subscribers first, so raising an event with none attached does
	/// nothing.
	/// </summary>
	public void StoreIsOpen(string appid)
	{
		if (this.StoreIsOpenEvent != null)
		{
			this.StoreIsOpenEvent(appid);
		}
	}

	public void StoreFailToOpen(string appid)
	{
		if (this.StoreFailToOpenEvent != null)
		{
			this.StoreFailToOpenEvent(appid);
		}
	}

	public void StoreWasClosed(string appid)
	{
		if (this.StoreWasClosedEvent != null)
		{
			this.StoreWasClosedEvent(appid);
		}
	}

	private void OnDisableAllTouches()
	{
		if (this.DisableAllTouchesEvent != null)
		{
			this.DisableAllTouchesEvent();
		}
	}

	private void OnEnableAllTouches()
	{
		if (this.EnableAllTouchesEvent != null)
		{
			this.EnableAllTouchesEvent();
		}
	}

	private void OnInitInappsSuccessfull()
	{
		if (this.InitInappsSuccessfullEvent != null)
		{
			this.InitInappsSuccessfullEvent();
		}
	}

	private void OnInitInappsFail()
	{
		if (this.InitInappsFailEvent != null)
		{
			this.InitInappsFailEvent();
		}
	}

	private void OnFalseBackFromBackground()
	{
		if (this.FalseBackFromBackgroundEvent != null)
		{
			this.FalseBackFromBackgroundEvent();
		}
	}

	protected void OnPurchaseSucesfull(string key)
	{
		if (this.PurchaseSucesfullEvent != null)
		{
			this.PurchaseSucesfullEvent(key);
		}
	}

	protected void OnPurchaseFail(string key)
	{
		if (this.PurchaseFailEvent != null)
		{
			this.PurchaseFailEvent(key);
		}
	}

	protected void OnRestoreInappsSuccesssfull()
	{
		if (this.RestoreInappsSuccessfullEvent != null)
		{
			this.RestoreInappsSuccessfullEvent();
		}
	}

	protected void OnRestoreInappsFail()
	{
		if (this.RestoreInappsFailEvent != null)
		{
			this.RestoreInappsFailEvent();
		}
	}

	/// <summary>
	/// Runs when a consume finishes. It sets the pref to 1, never 2, and tracks every consumption,
	/// since a consumable can be bought again. Analytics use the verified event only when
	/// PM_PUVER_ANALI_ON is exactly "TRUE".
	/// </summary>
	private void PurchaseConsumedSuccessful(GooglePurchase purchase)
	{
		if (PMLogger.DEBUG)
		{
			UnityEngine.Debug.Log("PurchaseConsumedSuccessful " + purchase);
		}
		string key;
		if (this.TryGetInappKey(purchase.productId, out key))
		{
			PMLogger.Log(string.Format("Product {0} consumed successfully", key));

			PlayerPrefs.SetInt(FastHash.GenerateFastUniqueHash(key), 1);

			this.OnPurchaseSucesfull(key);

			if (this.products != null && this.products.ContainsKey(key))
			{
				float price = (float)this.products[key].priceAmountMicros / 1000000f;
				if (PlayerPrefs.GetString("PM_PUVER_ANALI_ON") == "TRUE")
				{
					AppsFlyerProvider.TrackVerifiedPurchaseEvent(purchase.productId, price, 1, this.products[key].priceCurrencyCode);
				}
				else
				{
					AppsFlyerProvider.TrackPurchaseEvent(purchase.productId, price, 1, this.products[key].priceCurrencyCode);
				}
				if (PMLogger.DEBUG)
				{
					UnityEngine.Debug.Log("Tracking iaps Appflyer: " + purchase.productId + " " + price + " " + this.products[key].priceCurrencyCode);
					UnityEngine.Debug.Log("Tracking iaps Tapjoy: " + this.products[key].ToJson() + " " + purchase.originalJson + " " + purchase.signature);
				}
			}
		}
		else
		{
			PMLogger.Log("Unknown Product consumed successfully");
		}
	}

	/// <summary>
	/// Reports the key when it is known; otherwise a fixed message takes its place.
	/// </summary>
	private void PurchaseConsumeFailed(string inapp)
	{
		string key;
		if (this.TryGetInappKey(inapp, out key))
		{
			PMLogger.Log(string.Format("Product {0} consumption failed", key));
			this.OnPurchaseFail(key);
		}
		else
		{
			this.OnPurchaseFail("Unknown Product consumption failed");
		}
	}

	/// <summary>
	/// Handles both live purchases and owned items replayed from the inventory. An unset
	/// PlayerPrefs string reads as empty, which is not "FALSE", so verification stays on until the
	/// ready handler writes the flags. Consumables go to verification or straight to consumption.
	/// Nonconsumables are verified only if not yet marked bought, and when both flags are "FALSE"
	/// they are marked, reported and tracked once without the server.
	/// </summary>
	private void PurchaseSuccessfull(GooglePurchase purchase)
	{
		purchaseInProgress = false;
		if (PMLogger.DEBUG)
		{
			UnityEngine.Debug.Log("ANDROID PurchaseSuccessfull " + purchase.ToString());
		}
		// Copied into static fields before the key lookup, so they hold the latest purchase even
		// when the product is unknown.
		GooglePurchaseDetails.PuchaseId = purchase.orderId;
		GooglePurchaseDetails.PuchaseToken = purchase.purchaseToken;
		GooglePurchaseDetails.PuchaseTime = purchase.purchaseTime.ToString();
		GooglePurchaseDetails.PuchaseSignature = purchase.signature;
		string text;
		if (this.TryGetInappKey(purchase.productId, out text))
		{
			if (!this.CheckIfNonconsumable(text))
			{
				if (PlayerPrefs.GetString("PM_PUVER_ANALI_ON") != "FALSE" || PlayerPrefs.GetString("PM_PUVER_ON") != "FALSE")
				{
					this.VerifyPurchase(purchase);
				}
				else
				{
					GoogleIAB.consumeProduct(purchase.productId);
				}
			}
			else if (PlayerPrefs.GetString("PM_PUVER_ANALI_ON") != "FALSE" || PlayerPrefs.GetString("PM_PUVER_ON") != "FALSE")
			{
				if (!this.IsInappBought(text))
				{
					UnityEngine.Debug.Log("Verifying NonConsumable");
					this.VerifyPurchase(purchase);
				}
				else
				{
					UnityEngine.Debug.Log("Fast Purchase Success");
					this.OnPurchaseSucesfull(text);
				}
			}
			else
			{
				if (!this.IsInappBought(text))
				{
					PlayerPrefs.SetInt(FastHash.GenerateFastUniqueHash(text), 1);
				}
				UnityEngine.Debug.Log("Simple Buy NonConsumable");
				this.OnPurchaseSucesfull(text);
				if (this.products != null && this.products.ContainsKey(text) && !this.IsInappTracked(text))
				{
					float num = (float)this.products[text].priceAmountMicros / 1000000f;
					AppsFlyerProvider.TrackPurchaseEvent(purchase.productId, num, 1, this.products[text].priceCurrencyCode);

					PlayerPrefs.SetInt(FastHash.GenerateFastUniqueHash(text), 2);

					if (PMLogger.DEBUG)
					{
						UnityEngine.Debug.Log("Tracking iaps Appflyer: " + purchase.productId + " " + num + " " + this.products[text].priceCurrencyCode);
						UnityEngine.Debug.Log("Tracking iaps Tapjoy: " + this.products[text].ToJson() + " " + purchase.originalJson + " " + purchase.signature);
					}
				}
			}
		}
		else
		{
			this.OnPurchaseFail("Unknown Product purchase failed");
		}
	}

	/// <summary>
	/// Target of the popup's cancel event, which carries no response code, so -1 is passed on for a
	/// cancel.
	/// </summary>
	private void PurchaseFail(string inapp)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("[AndroidStoreKitProvider] Purchase fail. Prepopup cancel pressed while buying inapp: " + inapp + " Returning response code -1");
		}
		this.PurchaseFail(inapp, -1);
	}

	/// <summary>
	/// Clears the in-progress flag so another purchase can start. It reports the key, or an empty
	/// string when the product id has no key.
	/// </summary>
	private void PurchaseFail(string inapp, int response)
	{
		purchaseInProgress = false;
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("[AndroidStoreKitProvider] Purchase fail while buying inapp: " + inapp + " response code: " + response);
		}
		string key;
		if (this.TryGetInappKey(inapp, out key))
		{
			this.OnPurchaseFail(key);
		}
		else
		{
			this.OnPurchaseFail(string.Empty);
		}
		if (!string.IsNullOrEmpty(this.productoToConsume) && this.productoToConsume == inapp)
		{
			this.productoToConsume = string.Empty;
		}
	}

	private void RestoreFail(string info)
	{
		this.restoreInProgress = false;
		this.OnRestoreInappsFail();
	}

	private void RestoreSuccessfull()
	{
		this.restoreInProgress = false;
		this.OnRestoreInappsSuccesssfull();
	}

	/// <summary>
	/// Rebuilds products from the store's details and skips ids that have no local key. It then
	/// replays each owned purchase through PurchaseSuccessfull, so unconsumed consumables and
	/// unmarked nonconsumables get handled, and finally raises InitInappsSuccessfullEvent.
	/// </summary>
	private void RecivedProductList(List<GooglePurchase> googlePurchases, List<GoogleSkuInfo> googleProducts)
	{
		UnityEngine.Debug.Log("RecivedProductList: googlePurchases: " + googlePurchases.Count + " googleProducts: " + googleProducts.Count);
		this.products = new Dictionary<string, GoogleSkuInfo>();
		int i = 0;
		while (i != googleProducts.Count)
		{
			string key;
			if (this.TryGetInappKey(googleProducts[i].productId, out key))
			{
				UnityEngine.Debug.Log("RecivedProductList productIdentifier=" + googleProducts[i].productId);
				UnityEngine.Debug.Log("RecivedProductList title=" + googleProducts[i].title);

				this.products.Add(key, googleProducts[i]);
			}
			i++;
		}
		for (int j = 0; j < googlePurchases.Count; j++)
		{
			UnityEngine.Debug.Log("BOUGHT INAPP: " + googlePurchases[j].productId);
			this.PurchaseSuccessfull(googlePurchases[j]);
		}
		this.OnInitInappsSuccessfull();
	}

	/// <summary>
	/// ids[0] must be the app's base64 public key for the billing plugin. The manager events are
	/// static, so every call adds another set of handlers. The rest of the setup waits until
	/// PluginManager reports ready.
	/// </summary>
	public void Initialize(Transform parent, string[] ids)
	{
		if (parent != null)
		{
			base.transform.parent = parent;
		}
		this.purchaseInProgress = false;
		string base64EncodedPublicKey = ids[0];
		GoogleIAB.init(base64EncodedPublicKey);
		GoogleIABManager.consumePurchaseSucceededEvent += this.PurchaseConsumedSuccessful;
		GoogleIABManager.consumePurchaseFailedEvent += this.PurchaseConsumeFailed;
		GoogleIABManager.purchaseSucceededEvent += this.PurchaseSuccessfull;
		GoogleIABManager.purchaseFailedEvent += this.PurchaseFail;
		GoogleIABManager.queryInventorySucceededEvent += this.RecivedProductList;
		GoogleIABManager.queryInventoryFailedEvent += delegate(string param)
		{
			this.OnInitInappsFail();
		};
		if (PMLogger.DEBUG)
		{
			GoogleIAB.enableLogging(true);
		}
		else
		{
			GoogleIAB.enableLogging(false);
		}
		// Copies the two verification flags from PluginManager into PlayerPrefs and writes "FALSE"
		// when a parameter is empty; the purchase handlers read the flags from there. It then
		// builds the popup and wires its events.
		PluginManager.PluginManagerIsReadyEvent += delegate()
		{
			if (PluginManager.GetParameter("PM_PUVER_ANALI_ON") != string.Empty)
			{
				PlayerPrefs.SetString("PM_PUVER_ANALI_ON", PluginManager.GetParameter("PM_PUVER_ANALI_ON"));
			}
			else
			{
				PlayerPrefs.SetString("PM_PUVER_ANALI_ON", "FALSE");
			}
			if (PluginManager.GetParameter("PM_PUVER_ON") != string.Empty)
			{
				PlayerPrefs.SetString("PM_PUVER_ON", PluginManager.GetParameter("PM_PUVER_ON"));
			}
			else
			{
				PlayerPrefs.SetString("PM_PUVER_ON", "FALSE");
			}
			GameObject prePopupObject = new GameObject("PreIAPPopup", new Type[]
			{
				typeof(PreIAPPopup)
			});
			this.prePopup = (PreIAPPopup)prePopupObject.GetComponent(typeof(PreIAPPopup));
			this.prePopup.Initialize(base.transform);
			this.prePopup.DisableAllTouchesEvent += new AdAction(this.OnDisableAllTouches);
			this.prePopup.EnableAllTouchesEvent += new AdAction(this.OnEnableAllTouches);
			// A cancel in the popup ends the purchase through the one-argument PurchaseFail, with
			// response code -1.
			this.prePopup.CancelBuyInappEvent += new AdActionString(this.PurchaseFail);
			// Confirming in the popup starts the real store purchase for that product id.
			this.prePopup.BuyInappEvent += delegate(string inapp)
			{
				GoogleIAB.purchaseProduct(inapp);
			};
			this.storeInitialized = true;
			// Queries only if InitInapps has already supplied product ids; otherwise InitInapps
			// issues the query later.
			if (this.inapps != null && !this.firstQueryIAP)
			{
				this.firstQueryIAP = true;
				GoogleIAB.queryInventory(this.inapps);
			}
		};
	}

	public void Initialize(string[] ids)
	{
		this.Initialize(null, ids);
	}

	/// <summary>
	/// Converts each key to its product id, keeping the order, so keys ["a","b"] become their two
	/// ids. If any key has no local parameter, the method returns at once. That leaves the later
	/// slots null and skips both the nonconsumable list and the query.
	/// </summary>
	public void InitInapps(string[] keys)
	{
		this.inapps = new string[keys.Length];

		UnityEngine.Debug.Log("ABBA REAL KEYS");
		foreach (String key in keys)
			UnityEngine.Debug.Log(key.ToString());

		for (int i = 0; i != keys.Length; i++)
		{
			string inapp;
			if (!this.TryGetInapp(keys[i], out inapp))
			{
				return;
			}
			this.inapps[i] = inapp;
		}

		UnityEngine.Debug.Log("ABBA REAL INAPPS");
		foreach (String inapp in this.inapps)
			UnityEngine.Debug.Log(inapp.ToString());


		UnityEngine.Debug.Log("ABBA AndroidIABProvider InitInapps");

		// The list holds local keys, which are later matched against BuyInapp's key and
		// CheckIfNonconsumable's argument.
		string parameter = PluginManager.GetParameter("NonconsumableIaps");
		if (parameter != string.Empty)
		{
			this.SplittedNonconsumable = new List<string>(parameter.Split(new char[]
			{
				';'
			}));
			UnityEngine.Debug.Log("Nonconsumable list: " + this.SplittedNonconsumable);
		}
		// Mirrors the check in the ready handler, so the first query runs once, from whichever
		// side comes second.
		if (!this.firstQueryIAP && this.storeInitialized && this.inapps != null)
		{
			this.firstQueryIAP = true;
			GoogleIAB.queryInventory(this.inapps);
		}
	}

	/// <summary>
	/// Items on the nonconsumable list are bought with isConsumable false; all others with true.
	/// </summary>
	public void BuyInapp(string key)
	{
		if (this.SplittedNonconsumable != null && this.SplittedNonconsumable.Contains(key))
		{
			this.BuyInapp(key, false);
		}
		else
		{
			this.BuyInapp(key, true);
		}
	}
	public void BuyInapp(string key, string type, string offerName)
	{
		if (!IAPMeta.ContainsKey(key))
			IAPMeta.Add(key, new KeyValuePair<string, string>(type, offerName));

		if (this.SplittedNonconsumable != null && this.SplittedNonconsumable.Contains(key))
		{
			this.BuyInapp(key, false);
		}
		else
		{
			this.BuyInapp(key, true);
		}
	}
	public void BuyInapp(string key, string type, string offerName, bool isConsumable)
	{
		if (!IAPMeta.ContainsKey(key))
			IAPMeta.Add(key, new KeyValuePair<string, string>(type, offerName));

		this.BuyInapp(key, isConsumable);
	}
	/// <summary>
	/// Does nothing when the key has no product id or another purchase is in progress. The popup is
	/// shown only when it exists, wants to be used and the key's product details are loaded;
	/// otherwise the store purchase starts directly. Results arrive later through the billing
	/// events.
	/// </summary>
	public void BuyInapp(string key, bool isConsumable)
	{
		string inapp;
		if (this.TryGetInapp(key, out inapp) && !this.purchaseInProgress)
		{
			this.purchaseInProgress = true;
			if (PMLogger.DEBUG)
			{
				PMLogger.Log("TRY BUY INAPP");
			}

			if (isConsumable)
				productoToConsume = inapp;


			if (this.prePopup != null && this.prePopup.ShouldBeUsed && this.products != null && this.products.ContainsKey(key))
			{
				if (PMLogger.DEBUG)
				{
					PMLogger.Log("PREPOPUP BUY INAPP");
				}
				this.prePopup.ShowPopup(inapp, this.products[key].title, this.products[key].description, this.products[key].priceCurrencyCode);
			}
			else
			{
				GoogleIAB.purchaseProduct(inapp);
			}
		}
	}

	/// <summary>
	/// Grants an item without the store. This happens only when the key has a non-empty local
	/// parameter and only from state 0, so an item already bought raises no second success event.
	/// </summary>
	public void UnlockInapp(string key)
	{
		if (PluginManager.GetLocalParameter(key) != string.Empty)
		{
			if (PMLogger.DEBUG)
			{
				PMLogger.Log("AndroidStoreKitProvider Unlock inapp " + key);
			}
			if (PlayerPrefs.GetInt(FastHash.GenerateFastUniqueHash(key), 0) == 0)
			{
				PlayerPrefs.SetInt(FastHash.GenerateFastUniqueHash(key), 1);
				this.OnPurchaseSucesfull(key);
			}
			else if (PMLogger.DEBUG)
			{
				PMLogger.Log("AndroidStoreKitProvider inapp " + key + " is already unlocked");
			}
		}
		else if (PMLogger.DEBUG)
		{
			PMLogger.Log("AndroidStoreKitProvider can't Unlock inapp " + key);
		}
	}

	/// <summary>
	/// Requests consumption of every configured product id; each outcome comes back through the
	/// consume events.
	/// </summary>
	public void ConsumeAllIAPs()
	{
		if (this.inapps != null && this.inapps.Length > 0)
		{
			for (int i = 0; i < this.inapps.Length; i++)
			{
				if (PMLogger.DEBUG)
				{
					PMLogger.Log("TRY CONSUME INAPP - value: " + this.inapps[i], this);
				}
				GoogleIAB.consumeProduct(this.inapps[i]);
			}
		}
		else if (PMLogger.DEBUG)
		{
			PMLogger.LogWarning("Can't consume IAPs, none found!", this);
		}
	}

	public void ConsumeIAP(string key)
	{
		string inapp;
		if (this.TryGetInapp(key, out inapp))
		{
			if (PMLogger.DEBUG)
			{
				PMLogger.Log("TRY CONSUME INAPP - value: " + inapp + ", key: " + key, this);
			}
			GoogleIAB.consumeProduct(inapp);
		}
	}

	/// <summary>
	/// Resetting to 0 clears both the bought and the tracked state.
	/// </summary>
	public void DisableInappUnlocking(string key)
	{
		PlayerPrefs.SetInt(FastHash.GenerateFastUniqueHash(key), 0);
	}

	/// <summary>
	/// Any value above 0 counts as bought, so both 1 and 2 do.
	/// </summary>
	public bool IsInappBought(string key)
	{
		if (PlayerPrefs.GetInt(FastHash.GenerateFastUniqueHash(key), 0) > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only 2, which is written after analytics tracking, counts as tracked.
	/// </summary>
	public bool IsInappTracked(string key)
	{
		if (PlayerPrefs.GetInt(FastHash.GenerateFastUniqueHash(key), 0) >= 2)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Re-runs the inventory query. Owned items then flow through RecivedProductList, which raises
	/// InitInappsSuccessfullEvent rather than the restore events. Nothing happens before the store
	/// is ready and the product ids are set.
	/// </summary>
	public void RestoreInapps()
	{
		PMLogger.Log("PROBABLY NOT IMPLEMENTED ON ANDROID: RestoreInapps");
		if (this.storeInitialized && this.inapps != null)
		{
			GoogleIAB.queryInventory(this.inapps);
		}
	}

	/// <summary>
	/// Maps a local key to its store product id; only a null result counts as missing.
	/// </summary>
	private bool TryGetInapp(string key, out string inapp)
	{
		inapp = PluginManager.GetLocalParameter(key);
		if (inapp == null)
		{
			if (PMLogger.DEBUG)
			{
				PMLogger.Log("Plugin Manager dont have inapp with key=" + key + " in file with local parameters, please add this tag to local parameters file");
			}
			return false;
		}
		return true;
	}

	private bool CheckIfNonconsumable(string inappKey)
	{
		return this.SplittedNonconsumable != null && this.SplittedNonconsumable.Contains(inappKey);
	}

	/// <summary>
	/// Reverse lookup from a store product id to its local key; a null result counts as unknown.
	/// </summary>
	private bool TryGetInappKey(string inapp, out string key)
	{
		key = PluginManager.GetLocalParameterKey(inapp);
		if (key == null)
		{
			if (PMLogger.DEBUG)
			{
				PMLogger.Log("Plugin Manager dont have inapp =" + inapp + " in file with local parameters, please add this tag to local parameters file");
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns "0" for unknown keys. Without formatting, it keeps only the digits, commas and dots
	/// of the store's price string, so "$4.99" becomes "4.99". priceSymbol receives the currency
	/// code, such as "USD", not a symbol. With formatting, the code is appended to the price.
	/// </summary>
	public string GetInappPrice(string key, bool getFormattedPrice, out string priceSymbol)
	{
		priceSymbol = string.Empty;
		if (this.products == null || !this.products.ContainsKey(key))
		{
			return "0";
		}
		priceSymbol = this.products[key].priceCurrencyCode;
		if (getFormattedPrice)
		{
			return this.GetInappPriceWithoutSpecialCharacters(key);
		}
		Regex regex = new Regex("[^0-9,.]");
		return regex.Replace(this.products[key].price, string.Empty);
	}

	/// <summary>
	/// With price "$4.99" and code USD, the result is "4.99 USD".
	/// </summary>
	public string GetInappPriceWithoutSpecialCharacters(string key)
	{
		if (this.products == null || !this.products.ContainsKey(key))
		{
			return "0";
		}
		Regex regex = new Regex("[^0-9,.]");
		return regex.Replace(this.products[key].price, string.Empty) + " " + this.products[key].priceCurrencyCode;
	}

	/// <summary>
	/// Raises FalseBackFromBackgroundEvent before anything else. When the store can't be shown in a
	/// window, it opens the market page for the app id.
	/// </summary>
	public void DisplayAppInStore(string appId)
	{
		Debug.Log("[PM] DisplayAppInStore");
		this.OnFalseBackFromBackground();
		if (PMNativeUtils.CanShowAppstoreInWindow())
		{
			if (PMLogger.DEBUG)
			{
				PMLogger.Log("DisplayAppInStore Show Appstore in window with appId=" + appId);
			}
		}
		else
		{
			if (PMLogger.DEBUG)
			{
				PMLogger.Log("DisplayAppInStore Show Appstore in Appstore ;)");
			}
			Application.OpenURL("market://details?id=" + appId);
		}
	}

	public void DisplayAppInStore(string appId, string banner)
	{
		Debug.LogWarning("METHOD DisplayAppInStore in AndroidStoreKitProvider NOT IMPLEMENTED");
	}

	public void DisplayAppInStore(string appId, string campaignId, string affiliateId)
	{
		Debug.Log("[PM] DisplayAppInStore");
		this.OnFalseBackFromBackground();
		if (PMNativeUtils.CanShowAppstoreInWindow())
		{
			if (PMLogger.DEBUG)
			{
				PMLogger.Log("DisplayAppInStore Show Appstore in window with appId=" + appId);
			}
		}
		else
		{
			if (PMLogger.DEBUG)
			{
				PMLogger.Log("DisplayAppInStore Show Appstore in Appstore ;)");
			}
			// The whole utm query is escaped, so its = and & travel as one referrer value and
			// don't split the market URL.
			string referrer = WWW.EscapeURL("utm_source=" + affiliateId + "&utm_campaign=" + campaignId);
			Application.OpenURL("market://details?id=" + appId + "&referrer=" + referrer);
		}
	}

	/// <summary>
	/// Acts only at the moment of pausing: if a purchase or restore is running, listeners get
	/// FalseBackFromBackgroundEvent.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			if (this.purchaseInProgress || this.restoreInProgress)
			{
				this.OnFalseBackFromBackground();
			}
		}
	}
}
