/*
 * API model of one authority server ID counter, filled by mapping from the service DTO through the
 * shared profile; the mapping also runs the other way.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models
{
    public class AuthorityServerIDCounter
    {
        public string CounterName { get; set; }
        public int CounterType { get; set; }
        public string Prefix { get; set; }
        public int PaddingWidth { get; set; }
        public int CurrentValue { get; set; }
        public int Step { get; set; }
        public int ID { get; set; }
        public string OutputValue { get; set; }
        public DateTime Created { get; set; }
        public bool Disabled { get; set; }
    }
}
