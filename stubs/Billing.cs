// Stand-in for the in-app billing service. It answers unpaid: nothing is bought or restored.
using UnityEngine;

namespace net.priririx.iap
{
    public class InAppManager
    {
        public const string pNoAds = "no_ads";

        public static InAppManager Instance { get; } = new InAppManager();

        public void BuyProductID(string productId)
        {
            Debug.Log("Billing: " + productId + " not bought, no payment was made");
        }

        public void RestorePurchases()
        {
            Debug.Log("Billing: no purchases to restore");
        }
    }
}
