/*
 * Job cost distribution line; it is serialized to XML under root element VCHLINB, with each public
 * property as a child element.
 */
using System;
using System.Xml.Serialization;
namespace ValsaRo.Library.Models
{
    [Serializable]
    [XmlRoot("VCHLINB")]
    public class JobDistribution
    {
        public string JobNumber { get; set; }

        public string CostType { get; set; }

        public string CostCode { get; set; }

        public string Section { get; set; }

		public string Department { get; set; }

		public string CostCentre { get; set; }

		public string Description { get; set; }

        public string ExpenseAccount { get; set; }

        /// <summary>
        /// Quantity is a whole number, while Amount and EtsAmount are decimals.
        /// </summary>
        public int Quantity { get; set; }

        public decimal Amount { get; set; }

        public decimal EtsAmount { get; set; }

        public string EtsCode { get; set; }

    }
}
