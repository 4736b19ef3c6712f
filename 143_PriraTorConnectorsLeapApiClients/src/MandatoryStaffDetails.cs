using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;


namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	/// <summary>
	/// This pairs a staff id with a required flag. Access false is still sent, because only null is
	/// omitted.
	/// </summary>
	[DataContract]
	public class MandatoryStaffDetails
	{
		/// <summary>
		/// Specifies the staff id
		/// </summary>
		[DataMember(Name="staffId", EmitDefaultValue=false)]
		public Guid? StaffId {get; set;}
		/// <summary>
		/// Specifies if the staff must be provided or not
		/// </summary>
		[DataMember(Name="access", EmitDefaultValue=false)]
		public bool? Access {get; set;}
	}
}
