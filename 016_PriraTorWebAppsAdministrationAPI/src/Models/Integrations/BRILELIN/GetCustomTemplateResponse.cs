/*
 * Response model saying whether OAuth is required and listing upload fields, which default to an
 * empty array rather than null.
 */
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

public class GetCustomTemplateResponse
{
    public bool RequiresOauth { get; set; }
    
    public UploadField[] UploadFields { get; set; } = Array.Empty<UploadField>();
}
