/*
 * Data contract for the payload of a new work item. Its members are a subset of WorkitemData, with
 * the same wire names and types. It has no id, timestamps, audit stamps, total, tax, account,
 * status-update or reversal members. Null members are omitted from the payload, while false and
 * zero are still sent.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models {
	using System;
	
	[System.Runtime.Serialization.DataContract()]
	public class WorkitemCreateData {
		
		[System.Runtime.Serialization.DataMember(Name="matterID", EmitDefaultValue=false)]
		public System.Nullable<System.Guid> MatterID {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="workItemTypeID", EmitDefaultValue=false)]
		public System.Nullable<int> WorkItemTypeID {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="title", EmitDefaultValue=false)]
		public string Title {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="description", EmitDefaultValue=false)]
		public string Description {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="startTime", EmitDefaultValue=false)]
		public System.Nullable<System.DateTime> StartTime {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="units", EmitDefaultValue=false)]
		public System.Nullable<int> Units {
			get;
			set;
		}
		
		/// <summary>
		/// Rate and AdjustedTotal are doubles, so decimal amounts are held as binary
		/// approximations.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name="rate", EmitDefaultValue=false)]
		public System.Nullable<double> Rate {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="taxCode", EmitDefaultValue=false)]
		public System.Nullable<long> TaxCode {
			get;
			set;
		}
		
		/// <summary>
		/// A plain int, so any value passes. BillingStatusEnum names 0 through 4, and
		/// WorkItemStatusEnum names 1 and 2 for the status member below.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name="billingStatus", EmitDefaultValue=false)]
		public System.Nullable<int> BillingStatus {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="adjustedTotal", EmitDefaultValue=false)]
		public System.Nullable<double> AdjustedTotal {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="employeeID", EmitDefaultValue=false)]
		public System.Nullable<System.Guid> EmployeeID {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="taskTypeID", EmitDefaultValue=false)]
		public System.Nullable<long> TaskTypeID {
			get;
			set;
		}
		
		/// <summary>
		/// Same long representation as WorkitemData.DurationTicks; no unit conversion happens in
		/// this class.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name="durationTicks", EmitDefaultValue=false)]
		public System.Nullable<long> DurationTicks {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="workItemStatus", EmitDefaultValue=false)]
		public System.Nullable<int> WorkItemStatus {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="adjustedUnits", EmitDefaultValue=false)]
		public System.Nullable<int> AdjustedUnits {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="billAsItemised", EmitDefaultValue=false)]
		public System.Nullable<bool> BillAsItemised {
			get;
			set;
		}
	}
}
