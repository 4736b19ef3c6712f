namespace PriraTor.Connectors.Shared.Core.Environment
{
	/// <summary>Format of individual byte sizes</summary>
	internal enum ByteFormats
	{
		/// <summary>
		/// Auto is 0 and so the default. The units after it ascend from Bytes to Terabytes.
		/// </summary>
		Auto,
		Bytes,
		Kilobytes,
		Megabytes,
		Gigabytes,
		Terabytes
		}
}
