/*
 * Wraps a list of OfficeReceiptInvoice under the singular key OfficeReceiptInvoice; the list is
 * omitted when null and written as empty when empty.
 */
using System.Runtime.Serialization;
using PriraTor.Connectors.Leap.ApiClients.Models;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    using System.Collections.Generic;

    [DataContract]
    public class OfficeReceiptInvoices
    {
        [DataMember(Name = "OfficeReceiptInvoice", EmitDefaultValue = false)]
        public List<OfficeReceiptInvoice> OfficeReceiptInvoice { get; set; }
    }
}
