// Missing from the shipped part: a namespace FilesystemFormStorageRepository names in a using line
// and no part declares; nothing it uses is missing from it.
namespace PriraTor.WebApps.SDK.FileManagement { }
