/*
 * Purchase order expense line carrying an amount, a GST code and ETS details; every value,
 * including the amount, is held as a string.
 */
namespace ValsaRo.Library.Models
{
    public class POExpenseLine
    {
        public string PurchaseOrderNumber { get; set; }
        public string Amount { get; set; }
		public string GstCode { get; set; }
        public string ETSCode { get; set; }
        public string ETSAmount { get; set; }
        public string ETSDescription { get; set; }
        public string ETSDescription2 { get; set; }
        public string ETSPerson { get; set; }

    }
}
