// Stand-in for Unity IAP (UnityEngine.Purchasing, UnityEngine.Purchasing.Security) and its
// generated GooglePlayTangle/AppleTangle. A billing stand-in that answers unpaid: the store button
// reports every purchase failed (PaymentDeclined), and the validator refuses every receipt unless
// a test calls CrossPlatformValidator.AcceptReceiptsForTests(true). The store keys are not here:
// the tangles return empty data.
using System;
using UnityEngine.Events;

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
        // Stand-in extra: lets the store button or a test make a product.
        public Product(string id, string receipt) { definition = new ProductDefinition(id); this.receipt = receipt; }
        public ProductDefinition definition { get; private set; }
        public string receipt { get; private set; }
    }

    // The store's purchase button: a click on its Button buys productId. The store answers unpaid,
    // so onPurchaseFailed gets PaymentDeclined; only a test's own call invokes onPurchaseComplete.
    public class IAPButton : MonoBehaviour
    {
        [Serializable] public class OnPurchaseCompletedEvent : UnityEvent<Product> { }
        [Serializable] public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        void Start()
        {
            GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => onPurchaseFailed.Invoke(new Product(productId, ""), PurchaseFailureReason.PaymentDeclined));
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
    }
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }
    public class CrossPlatformValidator
    {
        static bool _accept;
        // Host side, for tests only: off by default; when on, Validate accepts a receipt that names
        // its product.
        public static void AcceptReceiptsForTests(bool accept) { _accept = accept; }
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (!_accept || string.IsNullOrEmpty(unityIAPReceipt))
                throw new IAPSecurityException("receipt refused");
            return new IPurchaseReceipt[] { new Receipt { productID = unityIAPReceipt } };
        }
        class Receipt : IPurchaseReceipt
        {
            public string productID { get; set; }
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
