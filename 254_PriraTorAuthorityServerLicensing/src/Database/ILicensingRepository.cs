using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.AuthorityServer.Licensing.Database
{
    /// <summary>
    /// Storage contract for license files, the pools that allocate seats from them, the machines
    /// assigned to each pool, and machines placed on hold. License files are keyed by filename. A
    /// pool names its file and a seat count through AddLicensePool. GetMachinesInPool, AddMachine
    /// and the delete methods work on one pool id. AddLicenseFile records a seat count and a SHA1
    /// hash alongside the text, and UpdateLicenseFile changes only the seat count.
    /// MarkLicenseFileAsMissing defaults to true, so pass false to clear the flag when a file
    /// reappears. PutMachineOnHold takes a release date as DateTimeOffset, which keeps the offset
    /// with the date. RemoveMachineFromHold and DeleteMachine report success as a bool, while the
    /// add and update methods for pools, machines and holds return the stored entity.
    /// </summary>
    public interface ILicensingRepository
    {
        /// <summary>
        /// Gets all license files.
        /// </summary>
        /// <returns></returns>
        IList<LicenseFile> GetAllLicenseFiles();

        /// <summary>
        /// Adds the license file.
        /// </summary>
        /// <param name="filename">License filename.</param>
        /// <param name="mod_date">Modified date.</param>
        /// <param name="license_text">Text of the license.</param>
        /// <param name="seat_count">The number seats supplied by license file.</param>
        /// <param name="license_hash">SHA1 hash of the license file.</param>
        /// <returns></returns>
        bool AddLicenseFile(string filename, DateTime mod_date, string license_text, int seat_count, string license_hash);

        /// <summary>
        /// Updates the license file seat count
        /// </summary>
        /// <param name="license_file">The license file.</param>
        /// <param name="new_seat_count">The new seat count.</param>
        /// <returns></returns>
        bool UpdateLicenseFile(LicenseFile license_file, int new_seat_count);

        /// <summary>
        /// Deletes the license file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns></returns>
        bool DeleteLicenseFile(string filename);

        /// <summary>
        /// Gets all license pools.
        /// </summary>
        /// <returns></returns>
        IList<LicensePool> GetAllLicensePools();

        /// <summary>
        /// Gets the license pool.
        /// </summary>
        /// <param name="pool_id">The pool_id.</param>
        /// <returns></returns>
        LicensePool GetLicensePool(int pool_id);

        /// <summary>
        /// Gets the license file for the given pool_name.
        /// </summary>
        /// <param name="filename">Filename.</param>
        /// <returns></returns>
        LicenseFile GetLicenseFile(string filename);

        /// <summary>
        /// Adds a license pool record.
        /// </summary>
        /// <param name="pool_name">Displayed name.</param>
        /// <param name="license_file_name">Which license file this pool gets alocated from.</param>
        /// <param name="license_count">How many license to alocate to this pool.</param>
        /// <param name="notes">Notes field.</param>
        /// <returns></returns>
        LicensePool AddLicensePool(string pool_name, string license_file_name, int license_count, string notes);

        /// <summary>
        /// Updates the automatic license pool.
        /// </summary>
        /// <param name="license_pool">The license pool.</param>
        /// <returns></returns>
        LicensePool UpdateLicensePool(LicensePool license_pool);

        /// <summary>
        /// Deletes the license filename.
        /// </summary>
        /// <param name="pool_id">The pool_id.</param>
        /// <returns></returns>
        bool DeleteLicensePool(int pool_id);

        /// <summary>
        /// Gets all machines.
        /// </summary>
        /// <returns></returns>
        IList<PriraTor.AuthorityServer.Contracts.Models.Machine> GetMachinesInPool(int pool_id);

        /// <summary>
        /// Adds the machine.
        /// </summary>
        /// <param name="machine_name">Name of the machine.</param>
        /// <param name="pool_id">The license pool_id.</param>
        /// <returns></returns>
        PriraTor.AuthorityServer.Contracts.Models.Machine AddMachine(string machine_name, int pool_id);

        /// <summary>
        /// Deletes all machines in pool.
        /// </summary>
        /// <param name="pool_id">The pool.</param>
        /// <returns></returns>
        bool DeleteAllMachinesInPool(int pool_id);

        /// <summary>
        /// Deletes the machine.
        /// </summary>
        /// <param name="pool_id">The pool.</param>
        /// <param name="machine_name">The machine_name.</param>
        /// <returns></returns>
        bool DeleteMachine(int pool_id, string machine_name);

        /// <summary>
        /// Markes the license filename as missing.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="missing">if set to <c>true</c> [missing].</param>
        /// <returns></returns>
        bool MarkLicenseFileAsMissing(string filename, bool missing = true);

        /// <summary>
        /// Gets all on hold machines.
        /// </summary>
        /// <returns></returns>
        IList<PriraTor.AuthorityServer.Contracts.Models.OnHoldEntry> GetAllOnHoldMachines();

        /// <summary>
        /// Puts the machine on hold given machine_name.
        /// </summary>
        /// <param name="machine_name">Name of the machine.</param>
        /// <param name="release_date">The release date.</param>
        /// <returns></returns>
        PriraTor.AuthorityServer.Contracts.Models.OnHoldEntry PutMachineOnHold(string machine_name, DateTimeOffset release_date);

        /// <summary>
        /// Removes the machine from hold.
        /// </summary>
        /// <param name="machine_name">Name of the machine.</param>
        /// <returns></returns>
        bool RemoveMachineFromHold(string machine_name);
    }
}
