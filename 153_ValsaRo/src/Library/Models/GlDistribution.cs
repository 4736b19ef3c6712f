/*
 * GL expense distribution line; XML serialization names its root element VCHLINA and writes each
 * public property as a child element.
 */
using System;
using System.Xml.Serialization;
namespace ValsaRo.Library.Models
{
    [Serializable]
    [XmlRoot("VCHLINA")]
    public class GlDistribution
    {
        public string Account { get; set; }

        public decimal Amount { get; set; }

        public string GstCode { get; set; }

        public string ExpenseType { get; set; }

        public string Narrative { get; set; }
    }
}
