/*
 * Holds a settable collection of UploadField values used as custom field defaults.
 */
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.BRILELIN;

public class CustomFieldDefaultProperties
{
    public IEnumerable<UploadField> CustomFieldDefaults { set; get; }
}
