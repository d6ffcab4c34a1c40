// Stand-in for Unity IAP (UnityEngine.Purchasing, UnityEngine.Purchasing.Security) and its
// generated GooglePlayTangle/AppleTangle. A billing stand-in that answers unpaid: the validator
// refuses every receipt unless a test calls CrossPlatformValidator.AcceptReceiptsForTests(true).
// The store keys are not here: the tangles return empty data.
using System;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id) { this.id = id; }
        public string id { get; private set; }
    }

    public class Product
    {
        // Stand-in extra: lets a test make a product.
        public Product(string id, string receipt) { definition = new ProductDefinition(id); this.receipt = receipt; }
        public ProductDefinition definition { get; private set; }
        public string receipt { get; private set; }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException() { }
        public IAPSecurityException(string message) : base(message) { }
    }

    public class CrossPlatformValidator
    {
        static bool _accept;

        // Host side, for tests only: off by default; when on, Validate accepts a receipt whose text is
        // JSON {"productId":"..", "transactionId":".."} or the product id itself.
        public static void AcceptReceiptsForTests(bool accept) { _accept = accept; }

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (!_accept || string.IsNullOrEmpty(unityIAPReceipt))
                throw new IAPSecurityException("receipt refused");
            string id = unityIAPReceipt, transaction = Guid.NewGuid().ToString("N");
            if (unityIAPReceipt.TrimStart().StartsWith("{"))
            {
                try
                {
                    JsonElement root = JsonDocument.Parse(unityIAPReceipt).RootElement;
                    id = root.TryGetProperty("productId", out JsonElement p) ? p.GetString() : null;
                    if (root.TryGetProperty("transactionId", out JsonElement t)) transaction = t.GetString();
                }
                catch (JsonException) { throw new IAPSecurityException("receipt unreadable"); }
                if (string.IsNullOrEmpty(id)) throw new IAPSecurityException("receipt has no productId");
            }
            return new IPurchaseReceipt[] { new Receipt(id, DateTime.UtcNow, transaction) };
        }

        class Receipt : IPurchaseReceipt
        {
            public Receipt(string productID, DateTime purchaseDate, string transactionID)
            { this.productID = productID; this.purchaseDate = purchaseDate; this.transactionID = transactionID; }
            public string productID { get; }
            public DateTime purchaseDate { get; }
            public string transactionID { get; }
        }
    }

    public class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
