/*
 * Holds a roll number and grade as plain strings under camel-case JSON names; null values are
 * omitted on serialization.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;


namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	[DataContract]
	public class LegalAid
	{
		/// <summary>
		/// Roll Number
		/// </summary>
		[DataMember(Name="rollNumber", EmitDefaultValue=false)]
		public string RollNumber {get; set;}
		/// <summary>
		/// Grade
		/// </summary>
		[DataMember(Name="grade", EmitDefaultValue=false)]
		public string Grade {get; set;}
	}
}
