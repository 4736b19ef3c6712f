// Missing from the shipped part: namespaces that FilesystemFormStorageRepository and FilesystemTemplateService
// name in a using line and no part declares; nothing they use is missing from them.
namespace PriraTor.WebApps.SDK.FileManagement { }
namespace PriraTor.WebApps.Core.Pages.Forms { }
