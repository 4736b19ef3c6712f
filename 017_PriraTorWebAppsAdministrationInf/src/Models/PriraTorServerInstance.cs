/*
 * Plain mutable record of one server instance, with no validation; unset properties keep default
 * values: null strings, false flags.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models
{
    public class PriraTorServerInstance
    {
        /// <summary>
        /// Stays Guid.Empty until a caller assigns it, since nothing here generates one.
        /// </summary>
        public Guid Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The server endpoint Uri.
        /// </summary>
        public string Endpoint { get; set; }

        public bool Disabled { get; set; }

        public bool IgnoreSslErrors { get; set; }
    }
}
