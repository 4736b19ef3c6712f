using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;


namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	/// <summary>
	/// This holds two independent text fields, each omitted when null.
	/// </summary>
	[DataContract]
	public class MatterDescriptionJson
	{
		/// <summary>
		/// Specifies the main matter description text
		/// </summary>
		[DataMember(Name="firstDescription", EmitDefaultValue=false)]
		public string FirstDescription {get; set;}
		/// <summary>
		/// Specifies an additional matter description text
		/// </summary>
		[DataMember(Name="secondDescription", EmitDefaultValue=false)]
		public string SecondDescription {get; set;}
	}
}
