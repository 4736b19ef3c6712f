/*
 * Import source for a file-system directory, with its own depth setting type.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Imports;

public class FileSystemImportConfiguration : ImportConfiguration
{
    public string ImportDirectory { get; set; }
    public FileSystemDepthModeConfig Depth { get; set; }
    
}
