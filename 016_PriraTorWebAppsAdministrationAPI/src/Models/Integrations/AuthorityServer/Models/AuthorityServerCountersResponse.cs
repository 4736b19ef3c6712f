/*
 * Response pairing the mapped ID counters with a link to the server's counters page.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models
{
    public class AuthorityServerCountersResponse
    {
        public string EditUrl { get; set; }
        public IEnumerable<AuthorityServerIDCounter> Counters { get; set; }
    }
}
