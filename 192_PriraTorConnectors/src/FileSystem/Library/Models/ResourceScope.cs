namespace PriraTor.Connectors.FileSystem.Library.Models
{
	/// <summary>
	/// Contains values that specify the scope of resources
	/// retrieved by using the WNetOpenEnum function.
	/// </summary>
	public enum ResourceScope
	{
		/// <summary>
		/// Enumerate currently connected resources.
		/// </summary>
		Connected = 0x00000001,
		
		/// <summary>
		/// Enumerate all resources on the network.
		/// </summary>
		GlobalNetwork = 0x00000002,

		/// <summary>
		/// Enumerate remembered (persistent) connections.
		/// </summary>
		Remembered = 0x00000003,

		/// <summary>
		/// Enumerate recent connections only.
		/// </summary>
		Recent = 0x00000004,

		/// <summary>
		/// Enumerate all resources in the given context.
		/// </summary>
		Context = 0x00000005
	}
}
