/*
 * File operation outcomes; the other members run from 0 to 8, while UnknownError is fixed at 99.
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
