/*
 * Describes one server instance: its endpoint, whether it is disabled, whether SSL errors are
 * ignored, and which authentication subclass applies.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Integrations.PriraTor
{
    public class PriraTorServerInstance
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
        public string Endpoint { get; set; }
        public bool Disabled { get; set; }
        public PriraTorServerAuthentication Authentication { get; set; }
        public bool IgnoreSslErrors { get; set; }
    }
}
