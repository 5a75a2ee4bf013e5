// Stand-in for UnityEngine.Purchasing.IAPListener (Unity IAP codeless listener); while enabled it hears the store's purchase results.
using System;
using UnityEngine.Events;

namespace UnityEngine.Purchasing
{
    public class IAPListener : MonoBehaviour
    {
        [Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product> { }

        [Serializable]
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

        public bool dontDestroyOnLoad = true;

        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        private void OnEnable()
        {
            if (dontDestroyOnLoad)
                DontDestroyOnLoad(gameObject);
            CodelessIAPStoreListener.Instance.AddListener(this);
        }

        private void OnDisable()
        {
            CodelessIAPStoreListener.Instance.RemoveListener(this);
        }

        /// <summary>
        /// Unity's version takes purchase event arguments and returns Complete or Pending; this
        /// stub takes the product and returns nothing.
        /// </summary>
        public void ProcessPurchase(Product product)
        {
            onPurchaseComplete.Invoke(product);
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            onPurchaseFailed.Invoke(product, reason);
        }
    }
}
