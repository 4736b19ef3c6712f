/*
 * Mutable API-endpoint output record for forms, built from an id alone; method, URL, headers, body
 * and body type are filled in afterwards.
 */
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Forms.Output;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.Output
{
    public class LegacyApiEndpointOutput : IApiEndpointOutput
    {
        public string Method { get; set; }
        public string EndpointUrl { get; set; }
        public List<ApiEndpointHeaderConfig> Headers { get; set; }
        public string Body { get; set; }
        public string BodyType { get; set; }
        public Guid Id { get; set; }
        public bool Enabled { get; set; }

        /// <summary>
        /// Only Id is set here, so Headers and the strings stay null and Enabled stays false until
        /// assigned.
        /// </summary>
        public LegacyApiEndpointOutput(
            Guid id)
        {
            this.Id = id;
        }
    }
}
