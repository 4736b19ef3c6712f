namespace ValsaRo.Forms.Distributions
{
    public partial class PurchaseOrderDistributionForm
    {
        /// <summary>The purchase order grid's columns, in the order the designer adds them.</summary>
        private enum Columns
        {
            PONumber,
            TP,
            Description,
            Account,
            UnitCost,
            GstCode,
            BackCharges,
            ETSCode,
            ETSAmount,
            CreditReqAmount,
        }
    }
}
