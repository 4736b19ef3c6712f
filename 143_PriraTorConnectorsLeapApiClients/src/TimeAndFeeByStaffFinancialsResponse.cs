/*
 * Groups staff-level time and fee financials into billable and non-billable lists and a per-staff
 * summary list, with an AsyncRequestId Guid alongside them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    [DataContract]
    public class TimeAndFeeByStaffFinancialsResponse {
        [DataMember(Name="BillableByStaff", EmitDefaultValue=false)]
        public List<TimeAndFeeByStaff> BillableByStaff { get; set; }
        [DataMember(Name="NonBillableByStaff", EmitDefaultValue=false)]
        public List<TimeAndFeeByStaff> NonBillableByStaff { get; set; }
        [DataMember(Name="TimeAndFeeFinancialsByStaff", EmitDefaultValue=false)]
        public List<TimeAndFeeByStaffSummary> TimeAndFeeFinancialsByStaff { get; set; }
        /// <summary>
        /// Any list absent from the incoming data stays null rather than empty, so callers must
        /// test for null before iterating.
        /// </summary>
        [DataMember(Name="AsyncRequestId", EmitDefaultValue=false)]
        public Guid? AsyncRequestId { get; set; }
    }
}
