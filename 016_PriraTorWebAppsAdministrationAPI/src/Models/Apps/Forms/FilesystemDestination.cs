/*
 * Filesystem destination settings: a target directory and output items, each element deserialized
 * through OutputFileItemConverter by typeId.
 */
using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Forms;

public sealed class FilesystemDestination : Destination
{
    [JsonProperty(ItemConverterType = typeof(OutputFileItemConverter))]
    public OutputFileItem[] Items { get; set; }

    public override string TypeId => "PriraTor.OutputConfiguration.Filesystem";

    public string OutputDirectory { get; set; }
}
