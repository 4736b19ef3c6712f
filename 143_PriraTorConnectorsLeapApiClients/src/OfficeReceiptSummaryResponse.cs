/*
 * Wraps a list of OfficeReceiptSummary items together with an AsyncRequestId. A null list is
 * omitted when serialized, while an empty list is still written.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class OfficeReceiptSummaryResponse
    {
        [DataMember(Name = "AsyncRequestId", EmitDefaultValue = false)]
        public Guid? AsyncRequestId { get; set; }

        [DataMember(Name = "OfficeReceipts", EmitDefaultValue = false)]
        public List<OfficeReceiptSummary> OfficeReceipts { get; set; }
    }
}
