/*
 * Settings read by both Encryption actions; both properties are required, so every object
 * initializer must set them.
 */
namespace PriraTor.Connectors.Melviria.Common
{
	/// <summary>
	/// Record for the Settings
	/// </summary>
	public record EncryptionSettings
	{
		#region Properties

		public required string PatientId { get; init; }

		public required string UnlockCode { get; init; }

		#endregion
	}
}
