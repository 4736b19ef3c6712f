namespace PriraTor.Connectors.Shared.Core.IO
{
	/// <summary>Outcome of a file system operation</summary>
	internal enum FileSystemResult
	{
		/// <summary>No error</summary>
		Success,
		/// <summary>File not found</summary>
		FileNotFound,
		/// <summary>Directory not found</summary>
		DirectoryNotFound,
		/// <summary>Path too long</summary>
		PathTooLong,
		/// <summary>Unable to access</summary>
		Unauthorised,
		/// <summary>Disk full</summary>
		DiskFull,
		/// <summary>Cannot access file while it is in use</summary>
		InUse,
		/// <summary>Illegal characters in path</summary>
		IllegalCharacters,
		/// <summary>User mapped file; cannot copy</summary>
		UserMappedFile,
		/// <summary>Something else</summary>
		UnknownError = 99
		}
}
