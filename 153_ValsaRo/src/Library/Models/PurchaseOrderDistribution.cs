/*
 * Purchase order distribution line; it is serialized to XML under root element VCHLINC, with each
 * public property as a child element.
 */
using System;
using System.Xml.Serialization;
namespace ValsaRo.Library.Models
{
    [Serializable]
    [XmlRoot("VCHLINC")]
    public class PurchaseOrderDistribution
    {
        public string PoNumber { get; set; }
        public string CostType { get; set; }

        public string Description { get; set; }

        public decimal UnitCost { get; set; }

        public string GstCode { get; set; }

        /// <summary>
        /// Held as a string, not a bool, so its XML value is whatever text is assigned.
        /// </summary>
        public string BackChargesExist { get; set; }

        public string EtsCode { get; set; }

        public decimal EtsAmount { get; set; }

        public string ExpenseAccount { get; set; }

    }
}
