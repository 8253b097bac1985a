// Stand-in for Unity IAP's products (UnityEngine.Purchasing): Product with its definition and the
// store's localized metadata, and the controller's ProductCollection.
using System;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        internal ProductDefinition(string i_sId, ProductType i_eType)
        {
            id = i_sId;
            storeSpecificId = i_sId;
            type = i_eType;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string i_sPrice) { localizedPriceString = i_sPrice; }

        public string localizedPriceString { get; private set; }
        /// <summary>
        /// Always empty here; Unity IAP fills title and description from the store.
        /// </summary>
        public string localizedTitle { get { return ""; } }
        public string localizedDescription { get { return ""; } }
    }

    public class Product
    {
        internal string m_sReceipt;

        internal Product(ProductDefinition i_tDefinition, ProductMetadata i_tMetadata)
        {
            definition = i_tDefinition;
            metadata = i_tMetadata;
            // Always true here; Unity IAP takes it from the store.
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(m_sReceipt); } }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] i_tProducts) { all = i_tProducts; }

        public Product[] all { get; private set; }

        public Product WithID(string id)
        {
            return Array.Find(all, p => p.definition.id == id) ?? Array.Find(all, p => p.definition.storeSpecificId == id);
        }
    }
}
