/*
 * Holds three naming strings: subject, artefacts and attachments.
 */
namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

public class NamingSettingsModel
{
    public string Subject { get; set; }
    public string Artefacts { get; set; }
    public string Attachments { get; set; }
}
