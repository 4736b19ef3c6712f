/*
 * Describes one backup item by display name, name, type, path and action, all held as strings.
 */
using System;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class BackupItem
    {
        public string DisplayName { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Path { get; set; }
        public string Action { get; set; }
    }
}
