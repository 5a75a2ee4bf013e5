// Stand-in for UnityEngine.Purchasing.Product (Unity IAP billing service); a product with its definition.
namespace UnityEngine.Purchasing
{
    public class Product
    {
        public ProductDefinition definition { get; private set; }

        public Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }
}
