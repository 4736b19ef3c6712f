/*
 * Describes a form output sent to an HTTP endpoint: its method, URL, headers, and a body with its
 * body type.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Pages.Forms.Output;

public interface IApiEndpointOutput : IOutput
{
        string Method { get; set; }
        string EndpointUrl { get; set; }
        List<ApiEndpointHeaderConfig> Headers { get; set; }
        string Body { get; set; }
        string BodyType { get; set; }
}
