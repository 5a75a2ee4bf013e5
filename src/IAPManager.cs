/*
 * Unlocks the current game profile when the store reports a completed purchase of the
 * "unlock_levels" product; failed purchases are ignored.
 */
using com.lordazo.shaqfu.Core;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IAPManager : IAPListener
{
    public void PurchaseCompleted(Product product)
    {
        if (product.definition.id == "unlock_levels")
        {
            ShaqFuGame.Instance.Profile.Unlock();
        }
    }

    public void PurchaseFailed(Product product, PurchaseFailureReason reason)
    {
    }
}
