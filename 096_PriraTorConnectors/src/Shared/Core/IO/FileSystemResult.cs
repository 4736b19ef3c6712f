namespace PriraTor.Connectors.Shared.Core.IO
{
	/// <summary>
	/// Enumerates the possible result of a file system operation.
	/// </summary>
	internal enum FileSystemResult
	{
		/// <summary>
		/// Method completed Successfully.
		/// </summary>
		Success,

		/// <summary>
		/// File was not found.
		/// </summary>
		FileNotFound,

		/// <summary>
		/// Directory path was not found.
		/// </summary>
		DirectoryNotFound,

		/// <summary>
		/// Directory path was invalid or greater than max char length.
		/// </summary>
		PathTooLong,

		/// <summary>
		/// Invalid permission to object.
		/// </summary>
		Unauthorised,

		/// <summary>
		/// Disk is full.
		/// </summary>
		DiskFull,

		/// <summary>
		/// Files or stream object is already opened.
		/// </summary>
		InUse,

		/// <summary>
		/// File contains path with invalid chars.
		/// </summary>
		IllegalCharacters,

		/// <summary>
		/// The file name is invalid because it is a user-mapped file. Distributed File System (DFS) client-side roots are examples of user-mapped files.
		/// User-mapped files are only valid when accessed remotely through the mapped drive letter. Attempts to access a user-mapped file locally fail.
		/// </summary>
		UserMappedFile,

		/// <summary>
		/// Unknown operation status.
		/// </summary>
		UnknownError = 99,
	}
}
