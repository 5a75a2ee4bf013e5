// Test hook for the Unity IAP stand-in: the only way a purchase completes. Only tests call it; nothing in the program or the
// Player does.
namespace UnityEngine.Purchasing
{
    public static class IAPTestStore
    {
        // Tells every enabled IAPListener that the product was bought.
        public static void CompletePurchase(string productId)
        {
            CodelessIAPStoreListener.Instance.CompleteForTest(productId);
        }
    }
}
