/*
 * Shows the player's gold and space money and handles Unity IAP outcomes. A failure becomes a
 * localized notice. A fulfilled purchase has its receipt checked on the device before space money
 * is granted and copied to the database.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing.Security;

public class IAPController : MonoBehaviour
{
    public Text _gold, _spaceBucks;

    /// <summary>
    /// Refreshes both labels every frame while this object is active in the hierarchy.
    /// </summary>
    void Update()
    {
        if (this.gameObject.activeInHierarchy)
        {
            _gold.text = "" + Game.current.playerGold;
            _spaceBucks.text = "" + Game.current.spaceMoney;
        }
    }
    public void purchaseFailed(Product product, PurchaseFailureReason purchaseFailureReason)
    {
        NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("purchase.failed") + " : " + purchaseFailureReason);
    }

    /// <summary>
    /// Developers should unlock content in this method.
    /// This code is a simple example validating any purchase against the local device's keystore.
    /// More important transactions should be server-validated.
    /// </summary>
    /// <param name="product">product.</param>
    public void Fulfill(Product product)
    {
        // Starts as true and is cleared only when validation throws IAPSecurityException. Any
        // other exception propagates to the caller.
        bool validPurchase = true;
        // Google Play test purchases and Apple StoreKit test purchases will not be valid

        CrossPlatformValidator validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

        try
        {
            // On Google Play, result will contain the purchase state (Purchased, Canceled, or Refunded)
            // and purchase token, but on Apple stores, result's CollectionType will be set to Apple, and
            // will contain that platform's receipt information.
            var validationResult = validator.Validate(product.receipt);

            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in validationResult)
            {
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        if (validPurchase && product != null)
        {
            // Unlock the appropriate content here.
            switch (product.definition.id)
            {
                case "spacebucks.1":
                    Game.current.spaceMoney += 200;
                    // FindObjectOfType returns the first active FirebaseAuth among the loaded
                    // objects, and writeMoney needs a signed-in user there.
                    FindObjectOfType<FirebaseAuth>().writeMoney(Game.current.spaceMoney);
                    break;

                case "spacebucks.2":
                    Game.current.spaceMoney += 700;
                    FindObjectOfType<FirebaseAuth>().writeMoney(Game.current.spaceMoney);
                    break;

                case "spacebucks.3":
                    Game.current.spaceMoney += 1700;
                    FindObjectOfType<FirebaseAuth>().writeMoney(Game.current.spaceMoney);
                    break;

                case "spacebucks.4":
                    Game.current.spaceMoney += 5200;
                    FindObjectOfType<FirebaseAuth>().writeMoney(Game.current.spaceMoney);
                    break;

                case "spacebucks.5":
                    Game.current.spaceMoney += 13000;
                    FindObjectOfType<FirebaseAuth>().writeMoney(Game.current.spaceMoney);
                    break;

                default:
                    Debug.Log(string.Format("Unrecognized productId \"{0}\"", product.definition.id));
                    break;

            }

        }
    }
}
