// Stand-in for UnityEngine.Purchasing.IAPButton (Unity IAP codeless buy button); asks the store, which here always declines.
using System;
using UnityEngine.Events;

namespace UnityEngine.Purchasing
{
    public class IAPButton : MonoBehaviour
    {
        [Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product> { }

        [Serializable]
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

        public string productId;

        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        /// <summary>
        /// Unity's button also fills its title, description and price texts here; this stub only
        /// registers.
        /// </summary>
        private void OnEnable()
        {
            CodelessIAPStoreListener.Instance.AddButton(this);
        }

        private void OnDisable()
        {
            CodelessIAPStoreListener.Instance.RemoveButton(this);
        }

        public void PurchaseProduct()
        {
            CodelessIAPStoreListener.Instance.InitiatePurchase(productId, this);
        }
    }
}
