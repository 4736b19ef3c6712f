/*
 * Email output configuration with addresses, subject, HTML body and a list of output items.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;

public class EmailOutputConfiguration : OutputConfiguration
{
    public override string TypeId => Name;

    public const string Name = "PriraTor.OutputConfiguration.Email";

    public string ToAddress { get; set; }

    public string Subject { get; set; }

    public string FromAddress { get; set; }

    public string HtmlContent { get; set; }

    /// <summary>
    /// Starts empty rather than null for new instances.
    /// </summary>
    public OutputItem[] Items { get; set; } = new OutputItem[0];
}
