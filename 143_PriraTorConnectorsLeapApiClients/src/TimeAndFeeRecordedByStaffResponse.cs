/*
 * Returns recorded hours by staff in billable and non-billable lists, two summary lists of one
 * shared type for time and for fee, and an AsyncRequestId.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    [DataContract]
    public class TimeAndFeeRecordedByStaffResponse {
        [DataMember(Name="BillableHoursByStaff", EmitDefaultValue=false)]
        public List<TimeAndFeeRecByStaff> BillableHoursByStaff { get; set; }
        [DataMember(Name="NonBillableHoursByStaff", EmitDefaultValue=false)]
        public List<TimeAndFeeRecByStaff> NonBillableHoursByStaff { get; set; }
        /// <summary>
        /// TimeRecordedByStaffSummary and FeeRecordedByStaffSummary share
        /// TimeAndFeeRecByStaffSummary, so an entry in one is told apart from an entry in the other
        /// only by the list that holds it.
        /// </summary>
        [DataMember(Name="TimeRecordedByStaffSummary", EmitDefaultValue=false)]
        public List<TimeAndFeeRecByStaffSummary> TimeRecordedByStaffSummary { get; set; }
        [DataMember(Name="FeeRecordedByStaffSummary", EmitDefaultValue=false)]
        public List<TimeAndFeeRecByStaffSummary> FeeRecordedByStaffSummary { get; set; }
        [DataMember(Name="AsyncRequestId", EmitDefaultValue=false)]
        public Guid? AsyncRequestId { get; set; }
    }
}
