// Stand-in for UnityEngine.Purchasing.Product (Unity IAP billing service); a product with its definition and, once bought, a receipt.
namespace UnityEngine.Purchasing
{
    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public string receipt { get; internal set; }

        public Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }
}
