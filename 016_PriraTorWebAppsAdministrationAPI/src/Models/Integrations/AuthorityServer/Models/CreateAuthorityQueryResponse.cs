/*
 * Outcome of creating a default table query: the new query id on success, otherwise a message.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models
{
    public class CreateAuthorityQueryResponse
    {
        public bool Success { get; set; }
        public Guid Id { get; set; }
        public string Response { get; set; }
    }
}
