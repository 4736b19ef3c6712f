/*
 * Lists the Guids of the items to export; the list is init-only.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.Contracts.Request
{
    public class ExportBundleRequest
    {
        public List<Guid> ItemIds { get; init; }
    }
}
