// Stand-in for UnityEngine.Purchasing.CodelessIAPStoreListener (Unity IAP billing service). It answers unpaid: every purchase
// started through it fails with PaymentDeclined and never completes on its own. Only a test's own call to
// IAPTestStore.CompletePurchase records a purchase, telling the enabled buttons of the product and the listeners; nothing
// in the program or the Player calls it.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class CodelessIAPStoreListener
    {
        private static CodelessIAPStoreListener instance;
        private readonly List<IAPListener> activeListeners = new List<IAPListener>();
        private readonly List<IAPButton> activeButtons = new List<IAPButton>();

        public static CodelessIAPStoreListener Instance
        {
            get { return instance ?? (instance = new CodelessIAPStoreListener()); }
        }

        private CodelessIAPStoreListener() { }

        public void AddListener(IAPListener listener)
        {
            if (!activeListeners.Contains(listener))
                activeListeners.Add(listener);
        }

        public void RemoveListener(IAPListener listener)
        {
            activeListeners.Remove(listener);
        }

        public void AddButton(IAPButton button)
        {
            if (!activeButtons.Contains(button))
                activeButtons.Add(button);
        }

        public void RemoveButton(IAPButton button)
        {
            activeButtons.Remove(button);
        }

        // No payment can be taken here: the purchase is declined, and the button and the listeners hear so.
        public void InitiatePurchase(string productId, IAPButton button)
        {
            var product = new Product(new ProductDefinition(productId));
            if (button != null)
                button.onPurchaseFailed.Invoke(product, PurchaseFailureReason.PaymentDeclined);
            foreach (var listener in activeListeners.ToArray())
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        internal void CompleteForTest(string productId)
        {
            var product = new Product(new ProductDefinition(productId));
            foreach (var button in activeButtons.FindAll(b => b.productId == productId))
                button.onPurchaseComplete.Invoke(product);
            foreach (var listener in activeListeners.ToArray())
                listener.ProcessPurchase(product);
        }
    }
}
