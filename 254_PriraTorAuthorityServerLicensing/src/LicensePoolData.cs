using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Licensing.Database;
using PriraTor.AuthorityServer.Licensing.Exceptions;
using Microsoft.Extensions.Logging;
using NotFoundException = PriraTor.AuthorityServer.Licensing.Exceptions.NotFoundException;

namespace PriraTor.AuthorityServer.Licensing;

/// <summary>
/// Keeps the in-memory view of licence files, pools, connected clients and on-hold machines, and
/// writes each change through LicenseDB. The lists are replaced wholesale by RefreshLicenseFiles,
/// so never keep a reference to an old list.
/// </summary>
public class LicensePoolData
{
    private const string DEFAULT_POOL_NAME = "Default Pool";
    private const string LICENSE_FILENAME_PATTERN = "*.lic";
    private const int ON_HOLD_MINUTES = 30;
    private readonly ILogger _logger;

    private readonly ILicenseReader _licenseReader;

    public string PoolDataFolder
    {
        get
        {
            // PoolDataFilePath may be a connection string rather than a plain path. For "Data
            // Source=C:\data\pool.db" the directory part is "Data Source=C:\data", and stripping
            // the prefix gives "C:\data".
            var connection_string_prefix = "Data Source=";
            var file_folder = Path.GetDirectoryName(PoolDataFilePath);
            if (file_folder != null && file_folder.StartsWith(connection_string_prefix))
            {
                file_folder = file_folder.Remove(0, connection_string_prefix.Length);
            }

            return file_folder;
        }
    }

    public string PoolDataFilePath { get; private set; }

    // Next identifiers to assign
    internal int MaxFileIndex { get; set; }
    internal int MaxPoolIndex { get; set; }
    internal int MaxClientIndex { get; set; }

    public List<LicenseFile> LicenseFiles { get; private set; }

    public List<LicensePool> Pools { get; private set; }

    public List<OnHoldEntry> OnHold { get; private set; }

    public ILicensingRepository LicenseDB { get; set; }

    public LicensePoolData(ILoggerFactory logger_factory) : this(logger_factory, null, null)
    {
    }

    public LicensePoolData(ILoggerFactory logger_factory, string pool_data_file_path, ILicensingRepository license_db)
    {
        _logger = logger_factory.CreateLogger<LicensePoolData>();
        _licenseReader = new LicenseReader();
        PoolDataFilePath = pool_data_file_path;
        LicenseDB = license_db;
        Initialise();
    }

    private void Initialise()
    {
        _logger.LogDebug("Initialising LicensePoolData");
        LicenseFiles = [];
        Pools = [];
        OnHold = [];
        MaxFileIndex = 1;
        MaxPoolIndex = 1;
        MaxClientIndex = 1;
    }

    public bool AddLicenseFile(string file_name, bool save_config = true)
    {
        try
        {
            var license_file = new LicenseFile(_logger, PoolDataFolder, file_name);
            // Empty or unreadable licence text is rejected before anything reaches the database.
            if (string.IsNullOrEmpty(license_file.Text))
            {
                _logger.LogWarning("Cannot add an empty license file. FileName={FileName}", file_name);
                return false;
            }

            var count = _licenseReader.GetConcurrentLimit(license_file.Text);
            var license_hasher = new LicenseHasher();
            var license_hash = license_hasher.HashLicenseText(license_file.Text);
            // The repository decides whether the add succeeded. Any exception is logged and gives
            // false.
            var added_license = LicenseDB.AddLicenseFile(file_name, license_file.ModDate, license_file.Text, count, license_hash);
            return added_license;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error adding license file '{0}'", file_name);
        }

        return false;
    }

    public void AddFileToPoolDataFolder(string file_name, byte[] file_bytes)
    {
        File.WriteAllBytes(GetPathInPoolDataFolder(file_name), file_bytes);
    }

    private string GetPathInPoolDataFolder(string file_name)
    {
        var folder = PoolDataFolder;
        var file_path = Path.Combine(folder, file_name);
        var base_path = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
        var relative_path = Path.GetRelativePath(base_path, Path.GetFullPath(file_path));
        // The combined path must resolve strictly inside the folder. With folder "C:\data",
        // "a.lic" gives relative "a.lic" and is accepted. "..\a.lic" gives "..\a.lic" and is
        // rejected. An absolute name on another drive gives a rooted relative path and is
        // rejected. The folder itself (".") is also rejected.
        if (relative_path == "." || relative_path == ".." || Path.IsPathRooted(relative_path) ||
            relative_path.StartsWith(".." + Path.DirectorySeparatorChar) ||
            relative_path.StartsWith(".." + Path.AltDirectorySeparatorChar))
        {
            throw new ArgumentException($"File name '{file_name}' is not within the pool data folder", nameof(file_name));
        }

        return file_path;
    }

    private int GetNextFileIndex()
    {
        // Returns the current value and then increments it, so the first id handed out is 1.
        return MaxFileIndex++;
    }

    private int GetNextPoolIndex()
    {
        return MaxPoolIndex++;
    }

    private int GetNextClientIndex()
    {
        return MaxClientIndex++;
    }

    /// <summary>
    /// Finds a client from their id.
    /// </summary>
    /// <param name="client_id">The client's id</param>
    /// <returns>The ClientDetails of the client if it is found, otherwise null.</returns>
    public ClientDetails? FindClientFromID(string client_id)
    {
        foreach (var pool in Pools)
        {
            foreach (var client in pool.Clients)
            {
                if (client.ID == client_id)
                {
                    return client;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Finds the pool containing the client given, searching a targeted group of pools instead of all pools.
    /// If more than one pool could contain the client then it will chose the first that it finds.
    /// </summary>
    /// <param name="client_details">The details of the client to find.</param>
    /// <param name="pools_to_search">The group of pools to search for the client in.</param>
    /// <returns>The LicensePool containing the client, or null if no such pool was found.</returns>
    public LicensePool? FindPoolContainingClient(ClientDetails client_details, IEnumerable<LicensePool> pools_to_search)
    {
        return pools_to_search.FirstOrDefault(p => p.Clients.Any(client => client.ID == client_details.ID));
    }

    /// <summary>
    /// Finds the pool for the client given. An existing pool holding the client is searched for in the targeted group of pools;
    /// otherwise a pool is chosen from all pools.
    /// </summary>
    /// <param name="client_details">The details of the client whose pool to find.</param>
    /// <param name="pools_to_search">The group of pools to search for the client in.</param>
    /// <returns>The LicensePool for the client, or null if no such pool was found.</returns>
    public LicensePool? FindPoolForClient(ClientDetails client_details, IEnumerable<LicensePool> pools_to_search)
    {
        // Get machine on the hold list
        var machine_on_hold = FindMachineOnHold(client_details.ComputerName);
        // The hold check comes first, so a held machine gets no pool even if it is already a
        // client of one.
        if (machine_on_hold != null)
        {
            _logger.LogInformation("Cannot allocate a pool for '{0}': Machine is on hold until {1}",
                client_details.ComputerName, machine_on_hold.ReleaseTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm"));
            return null;
        }

        // Try to find pool for client that matches the details of the client request
        var pool = FindPoolContainingClient(client_details, pools_to_search);
        if (pool != null)
        {
            if (pool.License.IsValid())
            {
                // No seat check is made here, so a reconnecting client keeps its pool even when
                // the pool is full.
                return pool; // If pool already contains client then just return that pool if valid (client won't count as two in pool)
            }
        }

        // Try to use the pool that has this computer name
        var pools_with_machine = Pools.Where(pool => (pool.License != null) && (pool.LicenseCount > 0) && pool.Machines.Contains(client_details.ComputerName, StringComparer.InvariantCultureIgnoreCase));
        // Or a pool with no machines
        var pool_with_no_machines = Pools.Where(pool => (pool.Machines.Count == 0) && (pool.License != null) && (pool.LicenseCount > 0));

        // Order matters here: pools that list this machine are tried before pools with no
        // machines, and the first with a valid licence and a free seat wins. A pool with
        // LicenseCount 3 and 3 clients is skipped. Pools that list other machines are never
        // chosen.
        return pools_with_machine.Concat(pool_with_no_machines).FirstOrDefault(pool => pool.License.IsValid() && pool.LicenseCount > pool.Clients.Count); // Find first pool that isn't full and has a valid license
    }

    /// <summary>
    /// Finds the pool containing the license given.
    /// Allows both the whole license text to be given or just the pool license whose text is the same as the start of the whole license text.
    /// </summary>
    /// <param name="client_license_text">The license text of the pool to find. Must either be the same as the pool, or longer by a machine signature.</param>
    /// <returns>The found LicensePool, or null if no such pool exists.</returns>
    internal LicensePool? FindPoolContainingLicense(string client_license_text, ClientDetails client_details)
    {
        // This is a prefix match, so the client text may carry a trailing machine signature. Every
        // pool whose text is a prefix is a candidate, and the choice among them is left to
        // FindPoolForClient.
        var potential_pools = Pools.Where(pool => pool.License != null && client_license_text.StartsWith(pool.License.Text)); // Get all pools whose license text matches, or this is longer by a machine signature
        return FindPoolForClient(client_details, potential_pools);
    }

    internal bool AddClientToPool(ClientDetails client_details, LicensePool pool)
    {
        if (pool != null)
        {
            // A new ClientIndex is taken every time, including for clients carried over on
            // refresh.
            client_details.ClientIndex = GetNextClientIndex();
            pool.Clients.Add(client_details);
            _logger.LogInformation("Added client {0} to pool {1}", client_details.ID, pool.Name);

            return true;
        }

        return false;
    }

    internal bool DisconnectClient(ClientDetails client)
    {
        var pool = FindPoolContainingClient(client, Pools);
        return DisconnectClientFromPool(client, pool, true);
    }

    internal bool DisconnectClientFromPool(ClientDetails client, LicensePool pool, bool save_config = true)
    {
        var result = false;
        if (pool != null)
        {
            // A client not in this pool only produces a warning and false. No exception is thrown.
            if (pool.Clients.Contains(client))
            {
                pool.Clients.Remove(client);
                _logger.LogInformation("Disconnected client '{0}'. {1} license(s) in use in pool '{2}'.", client.ID,
                    pool.Clients.Count, pool.Name);
                result = true;
            }
            else
            {
                _logger.LogWarning(
                    "Can't disconnect client '{0}' from pool {1}: Client not connected to this pool.",
                    client.ComputerName, pool.Name);
            }
        }

        return result;
    }

    public bool RefreshLicenseFiles()
    {
        _logger.LogDebug("RefreshLicenseFiles");
        var changed = false;

        // LicenseFiles, Pools and OnHold are all reloaded from the database. Client lists are kept
        // only in memory and are carried across below.
        LicenseFiles = [.. LicenseDB.GetAllLicenseFiles()];

        //Discover license files that haven't been added yet
        var existing_pool_data_license_file_names = Directory.GetFiles(PoolDataFolder, LICENSE_FILENAME_PATTERN)
            .Select(Path.GetFileName);
        var existing_config_license_file_names = LicenseFiles.Select(file => file.FileName);
        // This resets the counter to the number of files, not to the highest FileIndex.
        MaxFileIndex = LicenseFiles.Count(); // Update max index

        //Discovered updated pools
        var old_pools = Pools;
        Pools = [.. LicenseDB.GetAllLicensePools()];

        // Clients move to the new pool that has the same PoolIndex. Clients of a pool that no
        // longer exists are dropped. AddClientToPool gives each moved client a new ClientIndex.
        foreach (var pool in old_pools)
        {
            var match = Pools.SingleOrDefault(p => p.PoolIndex == pool.PoolIndex);

            if (match != null)
            {
                foreach (var client in pool.Clients)
                {
                    AddClientToPool(client, match);
                }
            }
        }

        MaxPoolIndex = Pools.Count();

        OnHold = [.. LicenseDB.GetAllOnHoldMachines()];

        try
        {
            //Add new license file data from pool data files
            foreach (var filename in existing_pool_data_license_file_names)
            {
                // Names are compared here ignoring case, but the lookup below compares exactly. So
                // a file whose name differs only in case gives null there and is not marked as
                // found.
                if (!existing_config_license_file_names.Contains(filename, StringComparer.OrdinalIgnoreCase))
                {
                    _logger.LogDebug("Discovered new license file '{0}'", filename);
                    AddLicenseFile(filename, false);

                    // Reloaded after each add so that the loops below see the file just added.
                    LicenseFiles = [.. LicenseDB.GetAllLicenseFiles()];
                }
                else //Detect when a missing license file becomes available again
                {
                    var license_file = LicenseFiles.SingleOrDefault(file => file.FileName == filename);

                    if (license_file != null && license_file.FileIsMissing) //Missing file replaced
                    {
                        _logger.LogDebug("Missing license file '{0}' has been re-added", filename);
                        MarkFileAsMissing(license_file, false); //Mark as found
                    }
                }
            }

            foreach (var license_file in LicenseFiles)
            {
                //Check for missing license data files
                if (!license_file.FileIsMissing && !existing_pool_data_license_file_names.Contains(license_file.FileName, StringComparer.OrdinalIgnoreCase))
                {
                    MarkFileAsMissing(license_file); //Mark as missing
                }

                //Check for file modification by comparing text
                var match_found = false;
                // Every stored file rereads every folder file. With 5 stored and 5 on disk, that
                // is up to 25 reads per refresh.
                foreach (var pool_data_file in existing_pool_data_license_file_names)
                {
                    var pool_data_file_text = LicenseFile.ReadLicenseText(Path.Combine(PoolDataFolder, pool_data_file), _logger);
                    if (license_file.Text == pool_data_file_text)
                    {
                        match_found = true; // We found a match
                        break;
                    }
                }

                // A file whose text matches no file in the folder is flagged as missing, even when
                // a file with its name is still present.
                if (!match_found)
                {
                    // No match was found - file must have been modified
                    MarkFileAsMissing(license_file);
                }

                // Check for duplicate license files
                if (license_file.Text != null)
                {
                    //Get all other license files with the same license text
                    var other_license_files = LicenseFiles.Where(file => file.Text.Equals(license_file.Text, StringComparison.Ordinal));

                    // Mark the matching files as duplicates
                    if (other_license_files.Count() > 1)
                    {
                        foreach (var duplicate in other_license_files)
                        {
                            if (!duplicate.IsDuplicate)
                            {
                                duplicate.IsDuplicate = true;
                                _logger.LogWarning("License file '{0}' is a duplicate. Cannot allocate licenses from this file.", duplicate.FileName);
                            }
                        }

                        // Skips clearing the duplicate flag while the text is still shared.
                        continue;
                    }

                    // Or remove the duplicate mark if there is no longer a match anywhere
                    if (license_file.IsDuplicate)
                    {
                        license_file.IsDuplicate = false;
                        _logger.LogInformation("License file '{0}' is no longer a duplicate and can now be used.", license_file.FileName);
                    }
                }
            }

            // True whenever the scan finished without an exception, whether or not anything
            // changed.
            changed = true;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error discovering new license files");
        }

        return changed;
    }

    private void MarkFileAsMissing(LicenseFile license_file, bool missing = true)
    {
        if (missing)
        {
            _logger.LogWarning("License file '{0}' is missing. Cannot allocate licenses from this file.", license_file.FileName);
        }
        else
        {
            _logger.LogInformation("Missing file '{0}' has been replaced. Re-adding it.", license_file.FileName);
        }

        // The in-memory flag is set before the database call. If the database call throws, the two
        // disagree.
        license_file.FileIsMissing = missing; //Mark as missing
        LicenseDB.MarkLicenseFileAsMissing(license_file.FileName, missing);
    }

    internal bool ValidateLicenseUsage(LicensePool pool, int max_clients_for_license)
    {
        //Check if requested license count results in too many total allocated seats
        var pools_with_this_file = Pools.Where(p => p.License != null && p.License.FileName == pool.LicenseFileName);
        // Where never returns null, so this block always runs. The sum includes the pool's own
        // count. Example: with max 10 and pools of 6 and 5, 11 > 10, so both pools drop to 0 and
        // this pool gets 10.
        if (pools_with_this_file != null)
        {
            var total_seats_allocated = pools_with_this_file.Sum(p => p.LicenseCount);
            _logger.LogDebug("License file '{0}': Seats {1} Allocated {2}", pool.LicenseFileName, max_clients_for_license, total_seats_allocated);

            if (total_seats_allocated > max_clients_for_license)
            {
                _logger.LogWarning("License file '{0}' is overallocated. All seats for this file have been reallocated to the '{1}' pool", pool.LicenseFileName, pool.Name);

                //Reset other pools license counts to 0, and give requested count to this pool
                foreach (var other_pool in pools_with_this_file)
                {
                    other_pool.LicenseCount = 0;
                }

                pool.LicenseCount = max_clients_for_license;
                // The file's own count is overwritten too, and LicenseCountWasReset records that
                // this happened.
                pool.License.Count = max_clients_for_license;
                pool.License.LicenseCountWasReset = true;
                return false;
            }
        }

        return true;
    }

    public void ClearClients()
    {
        foreach (var pool in Pools)
        {
            pool.Clients.Clear();
        }
    }

    internal bool UpdateLicenseFile(int file_index, int new_license_count)
    {
        var file = LicenseFiles.FirstOrDefault(file => file.FileIndex == file_index);

        if (file is not null)
        {
            // A file with no ConfirmedCount is the only kind whose count may be edited.
            if (string.IsNullOrEmpty(file.ConfirmedCount))
            {
                file.Count = new_license_count;

                LicenseDB.UpdateLicenseFile(file, new_license_count);
                _logger.LogInformation("Updated unconfirmed license count for '{0}' to {1}",
                    file.FileName, new_license_count);
                return true;
            }

            _logger.LogError("Attempt to change license count on confirmed file '{0}'", file.FileName);

            return false;
        }

        _logger.LogWarning("Cannot find license file with index {0}", file_index);

        return false;
    }

    internal bool RenewLicenseFile(int original_file_index, int new_file_index)
    {
        var original_license_file = LicenseFiles.FirstOrDefault(file => file.FileIndex == original_file_index);
        var new_license_file = LicenseFiles.FirstOrDefault(file => file.FileIndex == new_file_index);

        if (original_license_file != null && new_license_file != null)
        {
            // Each pool is moved through UpdateLicensePool. That call throws if the new file is a
            // duplicate or lacks seats, which aborts the renewal before the original is deleted.
            // Pools already moved by then stay moved.
            foreach (var pool in Pools.Where(p => p.License != null).Where(p => p.License.FileIndex == original_license_file.FileIndex))
            {
                UpdateLicensePool(pool.PoolIndex, pool.Name, new_license_file.FileIndex, pool.LicenseCount, pool.Notes);
            }

            DeleteLicenseFile(original_license_file.FileIndex);
            _logger.LogInformation("Renewal of license for '{0}' to {1}", original_license_file.FileName, new_license_file.FileName);
            return true;
        }

        _logger.LogWarning("Cannot find license file with index {0} or index {1}", original_file_index, new_file_index);
        return false;
    }

    internal bool DeleteLicenseFile(int file_index)
    {
        var file = LicenseFiles.FirstOrDefault(file => file.FileIndex == file_index);

        if (file != null)
        {
            var file_path = Path.Combine(PoolDataFolder, file.FileName);

            try
            {
                // The database row and the list entry are removed before the disk file. If
                // File.Delete throws, the record is gone while the file remains, and false is
                // returned.
                LicenseDB.DeleteLicenseFile(file.FileName);
                LicenseFiles.Remove(file);

                // A file already flagged as missing is not looked for on disk.
                if(!file.FileIsMissing) //File hasn't been removed in the background
                {
                    if (File.Exists(file_path))
                    {
                        File.Delete(file_path);
                    }
                    else
                    {
                        _logger.LogWarning("License file is missing when attempting delete '{0}'", Path.GetFileName(file_path));
                    }

                    _logger.LogInformation("Deleted license file '{0}'", Path.GetFileName(file_path));
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Could not delete the license file '{0}'", Path.GetFileName(file_path));
            }
        }
        else
        {
            _logger.LogWarning("Cannot find license file with index {0}", file_index);
        }

        return false;
    }

    /// <summary>
    /// Adds a license pool to the database.
    /// </summary>
    /// <exception cref="ArgumentException">Thrown if the pool name is blank, or there aren't enough licenses available for the requested license count.</exception>
    /// <exception cref="PriraTor.AuthorityServer.Licensing.Exceptions.ConflictException">Thrown if the pool name is not unique.</exception>
    /// <exception cref="PriraTor.AuthorityServer.Licensing.Exceptions.NotFoundException">Thrown if the license file isn't found.</exception>
    /// <param name="pool_name">The name to give the license pool.</param>
    /// <param name="license_file_id">The ID of the license file that will provide the licenses for this pool.</param>
    /// <param name="license_count">The number of licenses (seats) that this pool will have access to.</param>
    /// <param name="notes">Any notes to give this pool.</param>
    /// <returns>The ID of the added pool.</returns>
    internal int AddLicensePool(string pool_name, int license_file_id, int license_count, string notes)
    {
        // Check a pool doesn't have this name already
        if (string.IsNullOrEmpty(pool_name))
        {
            throw new ArgumentException("Pool name cannot be blank");
        }
        else if (Pools.Any(p => string.Equals(p.Name, pool_name, StringComparison.CurrentCultureIgnoreCase)))
        {
            _logger.LogWarning("Can't add pool named '{PoolName}' - name is empty or not unique", pool_name);
            throw new ConflictException("Cannot add license pool. Name already exists");
        }

        var license_file = GetLicenseFileById(license_file_id);
        if(license_file is null)
        {
            var exception_message = $"Can not find license file. LicenseFileId={license_file_id}";
            _logger.LogWarning(exception_message);
            throw new NotFoundException(exception_message);
        }

        // Check the pool isn't allocated more licenses than this file has
        var available_license_seats = GetLicenseAvailableSeatCount(Pools, license_file);
        // Example: file Count 10 with pools of 4 and 3 leaves 3 free, so asking for 4 throws. Zero
        // and negative counts pass this check.
        if (license_count > available_license_seats)
        {
            var exception_message = $"License file '{license_file.FileName}' does not have {license_count} licenses available";
            _logger.LogWarning(exception_message);
            throw new ArgumentException(exception_message);
        }

        // The database assigns the PoolIndex that is returned.
        var pool = LicenseDB.AddLicensePool(pool_name, license_file.FileName, license_count, notes);
        Pools.Add(pool);

        return pool.PoolIndex;
    }

    internal bool DeleteLicensePool(int pool_index)
    {
        var pool = Pools.FirstOrDefault(p => p.PoolIndex == pool_index);

        if (pool is null)
        {
            var exception_message = $"Cannot delete pool {pool_index}. No such pool";
            _logger.LogWarning(exception_message);
            throw new NotFoundException(exception_message);
        }

        _logger.LogInformation("Deleting pool '{0}'", pool.Name);
        var result = LicenseDB.DeleteLicensePool(pool.PoolIndex);
        Pools.Remove(pool);

        return result;
    }

    /// <summary>
    /// Updates a license pool's details to the specified values.
    /// </summary>
    /// <exception cref="PriraTor.AuthorityServer.Licensing.Exceptions.NotFoundException">Thrown if the pool_id or the new license file does not exist.</exception>
    /// <exception cref="PriraTor.AuthorityServer.Licensing.Exceptions.ConflictException">Thrown if the new name is not unique.</exception>
    /// <exception cref="ArgumentException">Thrown if the new license file is a duplicate, or there arent enough licenses available for the requested count.</exception>
    /// <param name="pool_id">The unique ID of the license pool being updated. Will throw a NotFoundException if this pool doesn't exist.</param>
    /// <param name="new_name">The new license pool name. Will throw a ConflictException if this name isn't unique.</param>
    /// <param name="license_file_id">The unique ID of the license file that this license pool should use. This will throw a NotFoundException if it doesn't exist.</param>
    /// <param name="new_license_count">The new number of licenses that this license pool should have access to. This will thow an ArgumentException if there aren't enough licenses</param>
    /// <param name="new_notes">The new notes to assign to this license pool</param>
    internal bool UpdateLicensePool(int pool_id, string new_name, int license_file_id, int new_license_count, string new_notes)
    {
        Dictionary<string, bool> change = new Dictionary<string, bool>
        {
            { "name", false },
            { "license", false },
            { "count", false }
        };

        var pool = Pools.FirstOrDefault(p => p.PoolIndex == pool_id);
        if (pool is null)
        {
            var exception_message = $"Cannot update pool {pool_id}. No such pool";
            _logger.LogWarning(exception_message);
            throw new NotFoundException(exception_message);
        }

        // Check that the new name is unique
        if (pool.Name != new_name)
        {
            //Name has changed
            if (Pools.Any(p => p.Name == new_name))
            {
                var exception_message = $"Cannot rename pool '{pool.Name}' to '{new_name}'. Name already taken";
                _logger.LogWarning(exception_message);
                throw new ConflictException(exception_message);
            }

            change["name"] = true;
        }

        var license = pool.License;
        // A pool with no licence always takes the file lookup path, even when the id is unchanged.
        if (license is null || pool.License.FileIndex != license_file_id)
        {
            license = GetLicenseFileById(license_file_id);
            if (license is null)
            {
                var exception_message = $"Can not find license file. LicenseId={license_file_id}";
                _logger.LogWarning(exception_message);
                throw new NotFoundException(exception_message);
            }
            if (license.IsDuplicate)
            {
                var exception_message = $"Can not use duplicate license file. LicenseId={license_file_id}";
                _logger.LogWarning(exception_message);
                throw new ArgumentException(exception_message);
            }

            change["license"] = true;
        }

        if (pool.LicenseCount != new_license_count || change["license"])
        {
            // The pool being edited is left out, so its current seats count as free. Example: file
            // 10, this pool 4, another pool 3 gives 7 available for this pool.
            var remaining_pools = Pools.Except([pool]);
            var available_license_seats = GetLicenseAvailableSeatCount(remaining_pools, license);
            if (new_license_count > available_license_seats)
            {
                var exception_message = $"License file '{license.FileName}' does not have {new_license_count} licenses available";
                _logger.LogWarning(exception_message);
                throw new ArgumentException(exception_message);
            }

            change["count"] = true;
        }

        if (change["name"])
        {
            _logger.LogInformation("Renaming pool '{0}' to '{1}'", pool.Name, new_name);
            pool.Name = new_name;
        }

        if (change["license"])
        {
            // SetLicenseFile receives the new count, so the count branch is not needed when the
            // licence changes.
            pool.SetLicenseFile(license, new_license_count);
        }
        else if (change["count"])
        {
            _logger.LogInformation("Setting pool '{0}' license count to {1}", pool.Name, new_license_count);
            pool.LicenseCount = new_license_count;
        }

        // Notes are always overwritten, and the database is always updated, even when nothing else
        // changed.
        pool.Notes = new_notes;

        var updated_license_pool = LicenseDB.UpdateLicensePool(pool);
        return updated_license_pool != null;
    }

    private LicenseFile? GetLicenseFileById(int id)
    {
        return LicenseFiles.FirstOrDefault(file => file.FileIndex == id);
    }

    private int GetLicenseAvailableSeatCount(IEnumerable<LicensePool> pools, LicenseFile license_file)
    {
        // Matches on the pool's LicenseFileName. Pools with no licence object still count if the
        // name matches.
        var allocated_seat_count = pools.Where(p => p.LicenseFileName == license_file.FileName).Sum(p => p.LicenseCount);
        return license_file.Count - allocated_seat_count;
    }

    internal bool AddMachineToPool(int pool_index, string machine_name)
    {
        if (!ComputerNameValidator.Validate(machine_name))
        {
            var exception_message = $"Cannot add {machine_name} to pool {pool_index}. Invalid machine name";
            _logger.LogWarning(exception_message);
            throw new ArgumentException(exception_message);
        }

        // The hold check runs before the duplicate-name check, so a held machine gets
        // InvalidOperationException even if it is already in a pool.
        if (IsMachineOnHold(machine_name))
        {
            var exception_message = $"Cannot add {machine_name} to pool {pool_index}. Machine is on hold";
            _logger.LogWarning(exception_message);
            throw new InvalidOperationException(exception_message);
        }

        foreach (var pool in Pools)
        {
            //Check each pool for an existing machine with that name
            if (pool.Machines.Contains(machine_name, StringComparer.InvariantCultureIgnoreCase))
            {
                var exception_message = $"Cannot add '{machine_name}'. Already in pool {pool.Name}";
                _logger.LogWarning(exception_message);
                throw new ConflictException(exception_message);
            }
        }

        var target_pool = Pools.FirstOrDefault(p => p.PoolIndex == pool_index);
        if(target_pool is null)
        {
            var exception_message = $"Cannot add '{machine_name}' to pool {pool_index}. No such pool";
            _logger.LogWarning(exception_message);
            throw new NotFoundException(exception_message);
        }

        // The database is written first, so a failure there leaves the in-memory list unchanged.
        LicenseDB.AddMachine(machine_name, target_pool.PoolIndex);
        target_pool.Machines.Add(machine_name);
        _logger.LogInformation("Added machine '{0}' to pool '{1}'", machine_name, target_pool.Name);
        return true;
    }

    internal bool RemoveMachineFromPool(int pool_index, string machine_name)
    {
        var result = false;
        var pool = Pools.FirstOrDefault(p => p.PoolIndex == pool_index);

        if (pool != null)
        {
            var machine_index = pool.IndexOfMachine(machine_name);

            if (machine_index != -1)
            {
                // The database row goes first, and the in-memory entry is removed only if that
                // call returns.
                LicenseDB.DeleteMachine(pool.PoolIndex, machine_name);
                pool.Machines.RemoveAt(machine_index);
                result = true;
            }

            if (result)
            {
                _logger.LogInformation("Removed machine '{0}' from pool '{1}'", machine_name, pool.Name);
            }
            else
            {
                var exception_message = $"Could not remove machine '{machine_name}' from pool '{pool_index}'. Machine not found";
                _logger.LogWarning(exception_message);
                throw new NotFoundException(exception_message);
            }
        }
        else
        {
            var exception_message = $"Could not remove machine '{machine_name}' from pool '{pool_index}'. No such pool";
            _logger.LogWarning(exception_message);
            throw new NotFoundException(exception_message);
        }

        return result;
    }

    internal bool PutMachineOnHold(string machine_name)
    {
        var result = false;

        if (!IsMachineOnHold(machine_name))
        {
            // The hold lasts 30 minutes from now, in UTC.
            var release_time = DateTimeOffset.UtcNow.AddMinutes(ON_HOLD_MINUTES);
            OnHold.Add(LicenseDB.PutMachineOnHold(machine_name, release_time));

            //Remove any existing client
            foreach (var pool in Pools)
            {
                var client = pool.Clients.FirstOrDefault(c => c.ComputerName.Equals(machine_name, StringComparison.InvariantCultureIgnoreCase));

                if (client != null)
                {
                    DisconnectClientFromPool(client, pool, false);

                    // Only the first matching client, in the first pool that has one, is
                    // disconnected.
                    break;
                }
            }

            _logger.LogInformation("Placed machine '{0}' on hold until {1}", machine_name, release_time.ToLocalTime().ToString("yyyy-MM-dd HH:mm"));

            result = true;
        }
        else
        {
            _logger.LogWarning("Can't put machine '{0}' on hold: Machine is already on hold", machine_name);
        }

        return result;
    }

    internal OnHoldEntry? FindMachineOnHold(string machine_name)
    {
        // Expired entries are purged on every lookup, so callers only ever see live holds.
        ClearOnHoldExpired();
        
        return OnHold.FirstOrDefault(item => item.MachineName.Equals(machine_name, StringComparison.InvariantCultureIgnoreCase));
    }

    internal void ClearOnHoldExpired()
    {
        // ToList is needed because ClearOnHold removes entries from OnHold while this loops.
        var remove_entries = OnHold.Where(item => item.ReleaseTime.ToUniversalTime() <= DateTimeOffset.UtcNow).ToList();

        if (remove_entries.Any())
        {
            foreach (var entry in remove_entries)
            {
                ClearOnHold(entry);
            }
        }
    }

    internal bool ClearOnHold(OnHoldEntry entry)
    {
        try
        {
            // If the database reports nothing removed, the entry stays in memory and is tried
            // again on the next lookup. Exceptions are logged and give false.
            var removed = LicenseDB.RemoveMachineFromHold(entry.MachineName);
            if (removed)
            {
                OnHold.Remove(entry); // Remove from in memory list as well
                _logger.LogInformation("Cleared machine '{0}' from the on-hold list", entry.MachineName);
                return true;
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, e.ToString());
        }

        return false;
    }

    internal bool IsMachineOnHold(string machine_name)
    {    
        OnHoldEntry? on_hold_entry = FindMachineOnHold(machine_name);
        if (on_hold_entry != null)
        {
            // FindMachineOnHold has just purged expired entries, so this only catches a hold that
            // expires between the two clock reads.
            if (DateTimeOffset.UtcNow > on_hold_entry.ReleaseTime)
            {
                ClearOnHold(on_hold_entry);
            }
            else
            {
                return true;
            }
        }

        return false;
    }

    public static LicensePoolData Load(string file_path, ILicensingRepository license_db, ILoggerFactory logger_factory)
    {
        // The one-argument constructor runs Initialise with a null path. The path and repository
        // are set only afterwards, by the initializer.
        var config = new LicensePoolData(logger_factory) { PoolDataFilePath = file_path, LicenseDB = license_db };
        // Refresh must run first because LoadLicenseFiles reads the LicenseFiles and Pools that it
        // loads.
        config.RefreshLicenseFiles();
        config.LoadLicenseFiles();
        config.ClearOnHoldExpired();

        return config;
    }

    private void LoadLicenseFiles()
    {
        // Validate the license files
        var valid_files_count = 0;
        // Keyed by licence text. The first file seen with a given text is kept as the key and
        // counted as valid. Later copies flag both files as duplicates.
        var loaded_hashes = new Dictionary<string, LicenseFile>(LicenseFiles.Count);
        foreach (var this_file in LicenseFiles)
        {
            if (this_file.ReadFileDetails(PoolDataFolder))
            {
                // Update pools that reference this license file, to point to the validated file instance
                foreach (var pool in Pools.Where(p => p.LicenseFileName == this_file.FileName).ToList())
                {
                    // The count of -1 is passed for every pool re-pointed here.
                    pool.SetLicenseFile(this_file, -1); // Also updates the machine signature for this file (if applicable)
                }

                // Check for duplicate license file instances, toggle flag if found
                if (loaded_hashes.ContainsKey(this_file.Text))
                {
                    if (!this_file.IsDuplicate)
                    {
                        this_file.IsDuplicate = true;
                        _logger.LogError("License file '{0}' has been marked as a duplicate and cannot be used.", this_file.FileName);
                    }

                    if (!loaded_hashes[this_file.Text].IsDuplicate)
                    {
                        loaded_hashes[this_file.Text].IsDuplicate = true;
                        _logger.LogError("License file '{0}' has been marked as a duplicate and cannot be used.", loaded_hashes[this_file.Text].FileName);
                    }
                }
                else
                {
                    loaded_hashes[this_file.Text] = this_file;
                    valid_files_count++;
                }
            }
        }

        if (valid_files_count > 0)
        {
            _logger.LogInformation("Validated {0} license file(s) successfully.", valid_files_count);
        }
    }

    /// <summary>
    /// Unlike Load, this passes the path and repository to the constructor, and it does not purge
    /// expired holds.
    /// </summary>
    public static LicensePoolData Create(string pool_data_file_path, ILicensingRepository license_db, ILoggerFactory logger_factory)
    {
        var logger = logger_factory.CreateLogger<LicensePoolData>();
        logger.LogInformation("Creating a new license pool data file");

        var config = new LicensePoolData(logger_factory, pool_data_file_path, license_db);
        config.RefreshLicenseFiles();
        config.LoadLicenseFiles();

        logger.LogInformation("Creating default license pool");
        var default_pool = new LicensePool(logger) { Name = DEFAULT_POOL_NAME };

        // The licence file is auto-assigned only when exactly one file exists.
        if (config.LicenseFiles.Count == 1)
        {
            logger.LogInformation("Auto-adding license file {0} to default license pool", config.LicenseFiles[0].FileName);
            default_pool.SetLicenseFile(config.LicenseFiles[0], 1);
        }

        return config;
    }

    // If no one connects within the time frame then remove them from the allocation
    internal void RemoveExpiredClients(double minutes_since_contact)
    {
        foreach (var pool in Pools)
        {
            // ToList is needed because clients are removed while this loops. Example: with 5
            // minutes, a client last checked at 10:00 is dropped at or after 10:05.
            foreach (var client in pool.Clients.Where(client => client.LastCheck.AddMinutes(minutes_since_contact) <= DateTimeOffset.UtcNow).ToList())
            {
                pool.Clients.Remove(client);
            }
        }
    }
}
