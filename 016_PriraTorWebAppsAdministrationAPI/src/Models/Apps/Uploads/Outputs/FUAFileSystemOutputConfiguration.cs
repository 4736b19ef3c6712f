/*
 * File system output destination with a directory and file name; TypeId returns its Name constant,
 * which hides the base member.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Uploads.Outputs;

public class FUAFileSystemOutputConfiguration : FUAOutputConfiguration
{
    public new const string Name = "PriraTor.FUA.OutputDestination.FileSystem";
    public override string TypeId => Name;
    public string? OutputDirectory { get; set; }
    public string? OutputFileName { get; set; }
}
