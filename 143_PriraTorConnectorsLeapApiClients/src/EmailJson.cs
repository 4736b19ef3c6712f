using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	/// <summary>
	/// Represents an email
	/// </summary>
	[DataContract]
	public class EmailJson
    {
		/// <summary>
		/// Email address
		/// </summary>
		[DataMember(Name = "email", EmitDefaultValue = false)]
		public string Email { get; set; }
		
		/// <summary>
		/// Role of this address on the entry, passed through as a string.
		/// </summary>
		[DataMember(Name = "role", EmitDefaultValue = false)]
		public string Role { get; set; }
		
		/// <summary>
		/// First Name of the client
		/// </summary>
		[DataMember(Name = "firstName", EmitDefaultValue = false)]
		public string FirstName { get; set; }
		
		/// <summary>
		/// Last Name of the client
		/// </summary>
		[DataMember(Name = "lastName", EmitDefaultValue = false)]
		public string LastName { get; set; }
		
		/// <summary>
		/// Table the contact row comes from, kept as a string id.
		/// </summary>
		[DataMember(Name = "tableId", EmitDefaultValue = false)]
		public string TableId { get; set; }
		
		/// <summary>
		/// Order in which to show the address. Null when the service sends no order. A value of 0
		/// is still written, because the default of int? is null.
		/// </summary>
		[DataMember(Name = "displaySequence", EmitDefaultValue = false)]
		public int? DisplaySequence { get; set; }
	}
}
