/*
 * Data contract for a work item. It covers matter and employee references, time and units, rate,
 * totals and tax, billing and status codes, reversal links and audit stamps. Every member is
 * nullable and marked EmitDefaultValue false. On output only null members are dropped, while
 * false, zero and empty strings are still written; on input an absent member stays null. It
 * repeats every member of WorkitemCreateData and adds identity, total, tax, account, reversal and
 * audit fields.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.Models {
	using System;
	
	[System.Runtime.Serialization.DataContract()]
	public class WorkitemData {
		/// <summary>
		/// The Name strings, not the property names, set the wire names. Renaming a property leaves
		/// the payload unchanged, but editing a Name, or its casing as in matterID versus id,
		/// changes it.
		/// </summary>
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
		/// Rate, Total, Tax, AdjustedTotal and AdjustedRate are doubles, so amounts are
		/// approximate: 0.1 plus 0.2 gives 0.30000000000000004.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name="rate", EmitDefaultValue=false)]
		public System.Nullable<double> Rate {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="total", EmitDefaultValue=false)]
		public System.Nullable<double> Total {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="tax", EmitDefaultValue=false)]
		public System.Nullable<double> Tax {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="taxCode", EmitDefaultValue=false)]
		public System.Nullable<long> TaxCode {
			get;
			set;
		}
		
		/// <summary>
		/// A raw int rather than BillingStatusEnum. The enum names 0 through 4: casting 2 gives
		/// member _2, and a value outside that range casts without error.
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
		
		[System.Runtime.Serialization.DataMember(Name="durationTicks", EmitDefaultValue=false)]
		public System.Nullable<long> DurationTicks {
			get;
			set;
		}
		
		/// <summary>
		/// A raw int; WorkItemStatusEnum names only 1 and 2, and 0 has no member.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name="workItemStatus", EmitDefaultValue=false)]
		public System.Nullable<int> WorkItemStatus {
			get;
			set;
		}
		
		/// <summary>
		/// AccountID, BillingStageID, BillingTaskID, ReversesID and TaxCode are long identifiers,
		/// unlike MatterID, EmployeeID and Id, which are Guids.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name="accountID", EmitDefaultValue=false)]
		public System.Nullable<long> AccountID {
			get;
			set;
		}
		
		/// <summary>
		/// The status-change stamp pair, kept separate from the LastUpdatedOn and LastUpdatedBy
		/// pair below.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name="statusUpdatedOn", EmitDefaultValue=false)]
		public System.Nullable<System.DateTime> StatusUpdatedOn {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="statusUpdatedBy", EmitDefaultValue=false)]
		public string StatusUpdatedBy {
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
		
		[System.Runtime.Serialization.DataMember(Name="adjustedRate", EmitDefaultValue=false)]
		public System.Nullable<double> AdjustedRate {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="billingStageID", EmitDefaultValue=false)]
		public System.Nullable<long> BillingStageID {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="billingTaskID", EmitDefaultValue=false)]
		public System.Nullable<long> BillingTaskID {
			get;
			set;
		}
		
		/// <summary>
		/// IsReversed and ReversesID are independent members with no check between them in this
		/// class.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name="isReversed", EmitDefaultValue=false)]
		public System.Nullable<bool> IsReversed {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="reversesID", EmitDefaultValue=false)]
		public System.Nullable<long> ReversesID {
			get;
			set;
		}
		
		/// <summary>
		/// Id stays null until a payload supplies one, and a null Id is left out when the object is
		/// serialized.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name="id", EmitDefaultValue=false)]
		public System.Nullable<System.Guid> Id {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="timestamp", EmitDefaultValue=false)]
		public System.Nullable<long> Timestamp {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="createdOn", EmitDefaultValue=false)]
		public System.Nullable<System.DateTime> CreatedOn {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="createdBy", EmitDefaultValue=false)]
		public string CreatedBy {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="lastUpdatedOn", EmitDefaultValue=false)]
		public System.Nullable<System.DateTime> LastUpdatedOn {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="lastUpdatedBy", EmitDefaultValue=false)]
		public string LastUpdatedBy {
			get;
			set;
		}
		
		/// <summary>
		/// IsDeleted and IsSystem follow the same rule: false is written, and only null is omitted.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name="isDeleted", EmitDefaultValue=false)]
		public System.Nullable<bool> IsDeleted {
			get;
			set;
		}
		
		[System.Runtime.Serialization.DataMember(Name="isSystem", EmitDefaultValue=false)]
		public System.Nullable<bool> IsSystem {
			get;
			set;
		}
	}
}
