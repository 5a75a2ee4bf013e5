// Stand-in for UnityEngine.Purchasing.ProductDefinition (Unity IAP billing service); the product's id.
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; private set; }

        public ProductDefinition(string id)
        {
            this.id = id;
        }
    }
}
