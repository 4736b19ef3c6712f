/*
 * Carries a net amount and a vendor code, together with distributions held as an XML string.
 */
namespace ValsaRo.Library.Models
{
    public class DistributionsObject
    {
		public decimal NetAmount { get; set; }
		public string VendorCode { get; set; }
		public string DistributionsXml { get; set; }
	}
}
