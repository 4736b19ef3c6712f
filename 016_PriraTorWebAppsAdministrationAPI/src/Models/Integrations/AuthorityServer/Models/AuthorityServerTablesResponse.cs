/*
 * Response pairing the mapped authority tables with a link to the server's tables page.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models
{
    public class AuthorityServerTablesResponse
    {
        public string EditUrl { get; set; }
        public IEnumerable<AuthorityServerTable> Tables { get; set; }

    }
}
