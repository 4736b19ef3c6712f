/*
 * Holds an AllItems flag beside a list of BackupItem entries.
 */
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class BackupConfiguration
    {
        public bool AllItems { get; set; }
        public IList<BackupItem> Items { set; get; }
    }
}
