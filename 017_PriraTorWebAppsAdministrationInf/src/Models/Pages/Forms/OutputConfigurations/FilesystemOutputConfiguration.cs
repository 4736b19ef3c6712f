/*
 * Output settings that name a directory and the items to place there; Items starts as an empty
 * array and TypeId returns the Name constant.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations
{
    public class FilesystemOutputConfiguration : OutputConfiguration
    {
        public const string Name = "PriraTor.OutputConfiguration.Filesystem";

        public override string TypeId => FilesystemOutputConfiguration.Name;

        public string OutputDirectory { get; set; }

        public OutputItem[] Items { get; set; } = new OutputItem[] { };
    }
}
