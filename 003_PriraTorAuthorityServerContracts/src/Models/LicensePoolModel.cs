using PriraTor.AuthorityServer.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    /// <summary>
    /// A licence pool as sent to clients: its seat count, the licence file it draws from, and the
    /// machines tied to it.
    /// </summary>
    public class LicensePoolModel
    {
        public int PoolIndex { get; set; }
        public string Name { get; set; }
        public string Notes { get; set; }
        public string LicenseFileName { get; set; }
        public int LicenseFileIndex { get; set; }
        public int LicenseCount { get; set; }

        public List<ClientDetails> Clients { get; set; } = new List<ClientDetails>();
        public List<string> Machines { get; set; } = new List<string>();

        public LicenseFileModel License { get; set; }

        /// <summary>
        /// Built on every read, so edits to the returned list are not kept.
        /// </summary>
        public IList<string> MachinesDisplay
        {
            get
            {
                // need to allow for machine names typed by a user
                // which are saved upon license loss
                // which do not have a matching client record
                var machinesNames = (this.Machines ?? new List<string>()).Union((this.Clients?.Select(client => client.ComputerName) ?? Enumerable.Empty<string>()), StringComparer.InvariantCultureIgnoreCase).OrderBy(name => name, StringComparer.InvariantCultureIgnoreCase).ToList();

                return machinesNames;
            }
        }
    }
}
