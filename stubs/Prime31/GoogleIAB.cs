// Stand-in for Prime31's Google Play billing plugin (GoogleIAB, GoogleIABManager). There is no store
// here: the inventory answers the products asked for, with a price each, and every purchase answers
// unpaid through purchaseFailedEvent. Only the tests may switch it to paid (internal, seen by Game.Tests).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
    public class GooglePurchase
    {
        public string packageName, orderId, productId, developerPayload, purchaseToken, signature, originalJson;
        public long purchaseTime;
        public override string ToString() => "<GooglePurchase> ID: " + productId + ", orderId: " + orderId;
    }

    public class GoogleSkuInfo
    {
        public string title, price, type, description, productId, priceCurrencyCode;
        public long priceAmountMicros;
        public string ToJson() => JsonSerializer.Serialize(new Dictionary<string, object>
            { { "productId", productId }, { "title", title }, { "price", price }, { "price_currency_code", priceCurrencyCode } });
    }

    public static class GoogleIABManager
    {
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void Inventory(List<GooglePurchase> p, List<GoogleSkuInfo> s) => queryInventorySucceededEvent?.Invoke(p, s);
        internal static void Purchased(GooglePurchase p) => purchaseSucceededEvent?.Invoke(p);
        internal static void PurchaseFailed(string sku, int response) => purchaseFailedEvent?.Invoke(sku, response);
        internal static void Consumed(GooglePurchase p) => consumePurchaseSucceededEvent?.Invoke(p);
        internal static void ConsumeFailed(string sku) => consumePurchaseFailedEvent?.Invoke(sku);
        internal static void Clear() { queryInventorySucceededEvent = null; queryInventoryFailedEvent = null; purchaseSucceededEvent = null; purchaseFailedEvent = null; consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null; }
    }

    public static class GoogleIAB
    {
        /// <summary>Google's response code for a purchase that was not paid (the user left the payment).</summary>
        public const int UnpaidResponse = 1;
        /// <summary>Set only by test code: purchases then succeed as paid.</summary>
        internal static bool paid;
        static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
        static int orders;

        /// <summary>
        /// The public key is ignored here, unlike the plugin, which uses it to verify purchase
        /// signatures.
        /// </summary>
        public static void init(string publicKey) { owned.Clear(); Debug.Log("GoogleIAB.init"); }
        public static void enableLogging(bool shouldEnable) { }

        /// <summary>
        /// Prices come from each id's place among the non-null ids: the first gets $0.99 (990000
        /// micros), the second $1.99 (1990000), and so on, where Google Play reports the store's
        /// own prices.
        /// </summary>
        public static void queryInventory(string[] skus) => Engine.Later(0f, () => GoogleIABManager.Inventory(owned.ToList(),
            skus.Where(s => s != null).Select((s, i) => new GoogleSkuInfo
            {
                productId = s, title = s, description = s, type = "inapp", priceCurrencyCode = "USD",
                priceAmountMicros = 990000L + 1000000L * i, price = "$" + (0.99 + i).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)
            }).ToList()));

        public static void purchaseProduct(string sku) => purchaseProduct(sku, "");
        public static void purchaseProduct(string sku, string developerPayload) => Engine.Later(0f, () =>
        {
            if (!paid) { Debug.Log("GoogleIAB: purchase of " + sku + " not paid"); GoogleIABManager.PurchaseFailed(sku, UnpaidResponse); return; }
            // The purchase carries an empty signature and an empty JSON object, where Google Play
            // sends the signed purchase data.
            var p = new GooglePurchase
            {
                productId = sku, orderId = "GPA.test-" + ++orders, purchaseToken = "token-" + orders, developerPayload = developerPayload,
                packageName = "game", purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), signature = "", originalJson = "{}"
            };
            owned.Add(p);
            GoogleIABManager.Purchased(p);
        });

        public static void consumeProduct(string sku) => Engine.Later(0f, () =>
        {
            var p = owned.FirstOrDefault(o => o.productId == sku);
            if (p == null) { GoogleIABManager.ConsumeFailed(sku); return; }
            owned.Remove(p);
            GoogleIABManager.Consumed(p);
        });
    }
}
