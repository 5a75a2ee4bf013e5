// Stand-in for UnityEngine.Purchasing.Product (Unity IAP billing service); a product with its definition and, once bought, a receipt.
namespace UnityEngine.Purchasing
{
    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }

        public Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }
}
