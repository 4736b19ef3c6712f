/*
 * Scan profile as sent over the API: identity, name, scan settings and default flag.
 */
using System;

namespace PriraTor.WebApps.Web.API.Models.ScanProfiles
{
    public class ScanProfile
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public ScanSettings ScanSettings { get; set; }
        public bool Default { get; set; }
    }
}
