namespace PriraTor.Connectors.FileSystem.Library.Models
{
	/// <summary>
	/// Contains values that specify the type of resources to enumerate.
	/// </summary>
	public enum ResourceType
	{
		/// <summary>
		/// All resources.
		/// </summary>
		Any = 0x00000000,

		/// <summary>
		/// Disk resources.
		/// </summary>
		Disk = 0x00000001,

		/// <summary>
		/// Print resources.
		/// </summary>
		Print = 0x00000002,

		/// <summary>
		/// Reserved (must be combined with Disk or Print using the OR operator).
		/// </summary>
		Reserved = 0x00000008
	}
}
