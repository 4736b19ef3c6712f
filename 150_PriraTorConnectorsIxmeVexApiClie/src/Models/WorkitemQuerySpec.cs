/*
 * Data contract for a work item query: status and billing-status filters typed with their enums,
 * matter and employee ids, an entry date range and paging. Null members are left out of the
 * payload, so unset filters are not sent.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models {
	using System;
	using System.Collections.Generic;
	
	
	[System.Runtime.Serialization.DataContract()]
	public class WorkitemQuerySpec {
		
		/// <summary>
		/// Typed as WorkItemStatusEnum, whose named values are 1 and 2; null omits this filter from
		/// the payload.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name="workItemStatus", EmitDefaultValue=false)]
		public System.Nullable<WorkItemStatusEnum> WorkItemStatus {
			get;
			set;
		}
		
		/// <summary>
		/// An empty list is still sent, because EmitDefaultValue false drops only null.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name="billingStatus", EmitDefaultValue=false)]
		public System.Collections.Generic.List<BillingStatusEnum> BillingStatus {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="matterID", EmitDefaultValue=false)]
		public System.Nullable<System.Guid> MatterID {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="employeeID", EmitDefaultValue=false)]
		public System.Nullable<System.Guid> EmployeeID {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="entryDateStart", EmitDefaultValue=false)]
		public System.Nullable<System.DateTime> EntryDateStart {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="entryDateEnd", EmitDefaultValue=false)]
		public System.Nullable<System.DateTime> EntryDateEnd {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="pageIndex", EmitDefaultValue=false)]
		public System.Nullable<int> PageIndex {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="pageSize", EmitDefaultValue=false)]
		public System.Nullable<int> PageSize {
			get;
			set;
		}
	}
}
