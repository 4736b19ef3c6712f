/*
 * Enumerates file system outcomes: Success is 0, the others run up to 8, and UnknownError is fixed
 * at 99.
 */
namespace PriraTor.Connectors.Shared.Core.IO {
	internal enum FileSystemResult {
		Success,
		FileNotFound,
		DirectoryNotFound,
		PathTooLong,
		Unauthorised,
		DiskFull,
		InUse,
		IllegalCharacters,
		UserMappedFile,
		UnknownError = 99
	}
}
