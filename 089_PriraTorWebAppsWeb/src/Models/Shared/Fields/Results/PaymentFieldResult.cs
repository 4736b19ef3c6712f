/*
 * Payment field result, visible only inside the assembly, that carries the payment's metadata
 * item.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results
{
    internal class PaymentFieldResult : BaseFieldResult<PaymentField>
    {
        public PaymentFieldResult(PaymentField field)
            : base(field)
        { }

        public IMetaDataItem Data { get; internal set; }
    }
}
