/*
 * Describes one named license pool: the license file attached to it, how many of that file's
 * licenses it uses, and the machines and clients assigned to it. SetLicenseFile attaches or clears
 * the file and keeps the copied file name, index and count in step with it. IndexOfMachine looks
 * up a machine name without regard to case.
 */
using PriraTor.AuthorityServer.Contracts.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.AuthorityServer.Licensing
{
    public class LicensePool
    {
        private readonly ILogger _logger;

        /// <summary>
        ///     Indexed number to allow for a user readable format
        /// </summary>
        public int PoolIndex { get; set; }

        public string Name { get; set; }

        public string Notes { get; set; }

        public string LicenseFileName { get; set; }

        public int LicenseFileIndex { get; set; }

        public int LicenseCount { get; set; }

        public LicenseFile License { get; set; }

        public IList<string> Machines { get; set; }

        public IList<ClientDetails> Clients { get; set; }


        /// <summary>
        /// Both lists start empty, so callers can add to them without checking for null.
        /// </summary>
        public LicensePool(ILogger logger)
        {
            _logger = logger;
            Machines = new List<string>();
            Clients = new List<ClientDetails>();
        }

        public int IndexOfMachine(string machine_name)
        {
            // Returns -1 when no entry matches; "PC1" matches "pc1".
            return Machines.ToList().FindIndex(item => item.Equals(machine_name, System.StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// A negative license_count, including the default -1, leaves LicenseCount unchanged. A
        /// count above license.Count only logs a warning and also leaves it unchanged.
        /// </summary>
        public void SetLicenseFile(LicenseFile license, int license_count = -1)
        {
            if (license != null)
            {
                _logger.LogInformation("Attaching license file '{0}' to pool '{1}': {2}", license.FileName, Name, license_count == -1 ? "" :  license_count.ToString());

                License = license;

                LicenseFileName = license.FileName;
                LicenseFileIndex = license.FileIndex;

                if (license_count >= 0)
                {
                    if (license_count <= license.Count)
                        LicenseCount = license_count;
                    else
                    {
                        _logger.LogWarning("License file '{0}' only has {1} licenses available", license.FileName, license.Count);
                    }
                }
            }
            else
            {
                _logger.LogInformation("Clearing the license from pool '{0}'", Name);

                // Clearing resets the name and count but leaves LicenseFileIndex as it was.
                License = null;
                LicenseFileName = "";
                LicenseCount = 0;
            }
        }
    }
}
