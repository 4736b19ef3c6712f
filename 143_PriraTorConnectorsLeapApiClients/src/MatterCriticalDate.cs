/*
 * Flat record for one critical date on a matter, combining matter details, the date itself, and
 * the responsible and acting staff by id, initials and name. Members keep their JSON names and are
 * omitted from output when null.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;


namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	[DataContract]
	public class MatterCriticalDate
	{
		[DataMember(Name="MatterId", EmitDefaultValue=false)]
		public Guid? MatterId {get; set;}
		[DataMember(Name="MatterNumber", EmitDefaultValue=false)]
		public string MatterNumber {get; set;}
		[DataMember(Name="ClientName", EmitDefaultValue=false)]
		public string ClientName {get; set;}
		/// <summary>
		/// A string, unlike the Guid MatterId and staff ids, so any text value deserializes here.
		/// </summary>
		[DataMember(Name="CriticalDateId", EmitDefaultValue=false)]
		public string CriticalDateId {get; set;}
		[DataMember(Name="CriticalDateName", EmitDefaultValue=false)]
		public string CriticalDateName {get; set;}
		/// <summary>
		/// Nullable, so a record that lacks this member still reads, with CriticalDate left null.
		/// </summary>
		[DataMember(Name="CriticalDate", EmitDefaultValue=false)]
		public DateTime? CriticalDate {get; set;}
		[DataMember(Name="MatterDescription", EmitDefaultValue=false)]
		public string MatterDescription {get; set;}
		[DataMember(Name="MatterStatus", EmitDefaultValue=false)]
		public string MatterStatus {get; set;}
		[DataMember(Name="MatterType", EmitDefaultValue=false)]
		public string MatterType {get; set;}
		/// <summary>
		/// Each staff role is given as id, initials and name in separate members, and no link
		/// between them is enforced.
		/// </summary>
		[DataMember(Name="StaffResponsibleId", EmitDefaultValue=false)]
		public Guid? StaffResponsibleId {get; set;}
		[DataMember(Name="StaffActingId", EmitDefaultValue=false)]
		public Guid? StaffActingId {get; set;}
		[DataMember(Name="StaffResponsibleInitials", EmitDefaultValue=false)]
		public string StaffResponsibleInitials {get; set;}
		[DataMember(Name="StaffActingInitials", EmitDefaultValue=false)]
		public string StaffActingInitials {get; set;}
		[DataMember(Name="StaffResponsibleName", EmitDefaultValue=false)]
		public string StaffResponsibleName {get; set;}
		[DataMember(Name="StaffActingName", EmitDefaultValue=false)]
		public string StaffActingName {get; set;}
	}
}
