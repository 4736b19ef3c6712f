/*
 * Outcomes of a file system operation, with UnknownError fixed at 99.
 */
namespace PriraTor.Connectors.Shared.Core.IO
{
	internal enum FileSystemResult
	{
		Success,
		FileNotFound,
		DirectoryNotFound,
		PathTooLong,
		Unauthorised,
		DiskFull,
		InUse,
		IllegalCharacters,
		UserMappedFile,
		UnknownError = 99,
	}
}
