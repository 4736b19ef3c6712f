/*
 * Names the config profiles to query, together with a NewerThan DateTime cutoff.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.Contracts.Request
{
    public class ConfigProfileUpdateRequest
    {
        public List<string> ProfileNames { get; set; }
        public DateTime NewerThan { get; set; }
    }
}
