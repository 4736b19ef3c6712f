/*
 * Groups the parts used to start a purchase order: a default reference, a cost-recovery entry, the
 * list of tax codes and a GST preference. Each part is its own contract type, and any of them is
 * left null when it is absent from the payload.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Web;
using Newtonsoft.Json;
using Type = System.Type;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class PurchaseOrderInitialisationData
    {
        [DataMember(Name = "PurchaseOrder", EmitDefaultValue = false)]
        public PurchaseOrderInitCreate PurchaseOrder { get; set; }

        [DataMember(Name = "CostRecovery", EmitDefaultValue = false)]
        public PurchaseOrderInitCostRecovery CostRecovery { get; set; }

        [DataMember(Name = "TaxCodes", EmitDefaultValue = false)]
        public List<PurchaseOrderInitTaxCode> TaxCodes { get; set; }

        [DataMember(Name = "Preference", EmitDefaultValue = false)]
        public PurchaseOrderInitPreference Preference { get; set; }

    }
}
