/*
 * Records a machine name and the offset-aware time it is released.
 */
using System;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class OnHoldEntry
    {
        public string MachineName { get; set; }
        public DateTimeOffset ReleaseTime { get; set; }
    }
}
