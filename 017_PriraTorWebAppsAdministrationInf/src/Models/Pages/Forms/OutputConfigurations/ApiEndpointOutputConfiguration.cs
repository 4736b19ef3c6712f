/*
 * Output settings for an API endpoint: HTTP method, URL, headers and a body with its type; TypeId
 * returns the Name constant.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Pages.Forms;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations
{
    public class ApiEndpointOutputConfiguration : OutputConfiguration
    {
        public const string Name = "PriraTor.OutputConfiguration.ApiEndpoint";

        public override string TypeId => Name;
        public string HttpMethod { get; set; }
        public string EndpointUrl { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until set.
        /// </summary>
        public List<ApiEndpointHeaderConfig> Headers { get; set; }
        public string Body { get; set; }
        public string BodyType { get; set; }
    }
}
