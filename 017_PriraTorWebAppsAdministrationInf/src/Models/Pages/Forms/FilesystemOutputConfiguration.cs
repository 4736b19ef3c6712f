/*
 * Holds a target directory and the output items for it; Items defaults to an empty array, not
 * null.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;

public class FilesystemOutputConfiguration : OutputConfiguration
{
    public override string TypeId => Name;

    public const string Name = "PriraTor.OutputConfiguration.Filesystem";

    public string OutputDirectory { get; set; }

    public OutputItem[] Items { get; set; } = new OutputItem[0];
}
