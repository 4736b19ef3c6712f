/*
 * Email destination settings: subject, sender and recipient addresses, HTML body and a list of
 * output items.
 */
using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Forms;

public sealed class EmailDesination : Destination
{
    /// <summary>
    /// Each array element is read through OutputFileItemConverter, which picks the concrete class
    /// from its typeId.
    /// </summary>
    [JsonProperty(ItemConverterType = typeof(OutputFileItemConverter))]
    public OutputFileItem[] Items { get; internal set; }

    public override string TypeId => "PriraTor.OutputConfiguration.Email";

    public string Subject { get; set; }

    public string ToAddress { get; set; }

    public string FromAddress { get; set; }

    public string HtmlContent { get; set; }
}
