/*
 * Manages licensed seats for the authority server by wrapping one shared LicensePoolData instance,
 * loaded from or created at a data file path, and recording request outcomes in an audit
 * repository. A client obtains a license key through GetFile, then claims a seat through
 * GrabLicense, which checks the pool's seat count and adds the client. FindAndRenewClientLicense
 * refreshes a client's LastCheck, and KillZombieClients removes clients that have gone quiet.
 * Pool, license file, machine and hold operations mostly pass straight through to LicensePoolData,
 * which is built only when licensing is enabled at construction.
 */
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Licensing.Database;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PriraTor.AuthorityServer.Licensing
{
    public class LicensePoolManager : IDisposable
    {
        /// <summary>
        /// Handed to RemoveExpiredClients by KillZombieClients as the expiry window, in minutes.
        /// </summary>
        private const double _ZOMBIE_MINUTES = 20.0;
        private readonly ILogger _logger;
        private readonly ILoggerFactory _loggerFactory;
        private readonly AuthorityServerInfo _serverInfo;
        private readonly string _licensePoolDataFilePath;
        /// <summary>
        /// Shared pool state used by nearly every method below; it is assigned only when the
        /// constructor runs with use_licensing true.
        /// </summary>
        private readonly LicensePoolData _licensePool;
        private readonly ILicensingRepository _licenseDb;
        private readonly IAuditRepository _auditDb;
        /// <summary>
        /// This manager takes ownership of the scope and disposes it in Dispose.
        /// </summary>
        private readonly Microsoft.Extensions.DependencyInjection.IServiceScope _serviceScope;

        private const string DEFAULT_POOL_NAME = "Default Pool";

        public LicensePoolManager (
            ILicensingRepository license_db,
            IAuditRepository audit_db, 
            string license_pool_data_file_path, 
            bool use_licensing, 
            ILoggerFactory logger_factory, 
            AuthorityServerInfo server_info,
            Microsoft.Extensions.DependencyInjection.IServiceScope service_scope) 
        {
            _serviceScope = service_scope;
            _loggerFactory = logger_factory;
            _logger = logger_factory.CreateLogger<LicensePoolManager>();
            _licenseDb = license_db;
            _auditDb = audit_db;
            _licensePoolDataFilePath = license_pool_data_file_path;
            _serverInfo = server_info;

            // The default pool is added to the database before the pool data is loaded or created,
            // so that step runs against a database holding at least one pool.
            if (use_licensing)
            {
                // If there are no pools, add the default pool.
                if (!_licenseDb.GetAllLicensePools().Any())
                {
                    _licenseDb.AddLicensePool(DEFAULT_POOL_NAME, string.Empty, 0, string.Empty);
                }

                _licensePool = LoadOrCreateLicensePool();
            }
        }

        /// <summary>
        /// Chooses between Load and Create by whether the data file already exists; both receive
        /// the same path, repository and logger factory.
        /// </summary>
        internal LicensePoolData LoadOrCreateLicensePool()
        {
            var _logger = _loggerFactory.CreateLogger<LicensePoolData>();

            if (File.Exists(_licensePoolDataFilePath))
            {
                return LicensePoolData.Load(_licensePoolDataFilePath, _licenseDb, _loggerFactory);
            }
            
            return LicensePoolData.Create(_licensePoolDataFilePath, _licenseDb, _loggerFactory);
        }

        /// <summary>
        /// Expired holds are cleared first, so the caller receives the live shared object, not a
        /// copy, with only current holds in it.
        /// </summary>
        public LicensePoolData ServerStatus()
        {
            // Remove clients which are on hold past a certain time.
            _licensePool.ClearOnHoldExpired();
            return _licensePool;
        }

        internal ClientDetails FindClientFromID(string client_id)
        {
            return _licensePool.FindClientFromID(client_id);
        }

        /// <summary>
        /// Returns client given ID. Also updates the last checked time for that client.
        /// </summary>
        internal ClientDetails FindAndRenewClientLicense(string client_id)
        {
            // This is the method here that refreshes LastCheck, and GrabLicense later copies
            // LastCheck into ConnectedSince for a new client. Returns null when the ID is unknown.
            var client = _licensePool.FindClientFromID(client_id);
            if (client != null)
            {
                client.LastCheck = DateTime.UtcNow;
            }
            return client;
        }

        internal IList<LicenseFile> GetLicenseFiles()
        {
            // The file list is refreshed before it is returned, and the returned list is the pool
            // data's own list.
            _licensePool.RefreshLicenseFiles();
            return _licensePool.LicenseFiles;
        }

        internal void AddLicenseFile(string file_name, byte[] file_bytes)
        {
            // The bytes are written into the pool data folder first, so the file exists there by
            // the time it is registered by name.
            _licensePool.AddFileToPoolDataFolder(file_name, file_bytes);
            _licensePool.AddLicenseFile(file_name, true);
            _logger.LogInformation("License file added {0}", file_name);
        }

        /// <summary>
        /// Registers each file by name only and writes no bytes, unlike AddLicenseFile.
        /// </summary>
        internal void AddLicenseFiles(IEnumerable<string> filenames)
        {
            foreach (string filename in filenames)
            {
                _licensePool.AddLicenseFile(filename, true);
                _logger.LogInformation("License file added {0}", filename);
            }
        }

        internal bool DisconnectClient(ClientDetails client_to_disconnect)
        {
            // The pool is looked up before DisconnectClient runs, so it is the pool that held the
            // client when the call started, while SeatNumber below is read after the disconnect.
            // The method returns the result of the audit write; the disconnect result goes into
            // Success.
            var pool = _licensePool.FindPoolContainingClient(client_to_disconnect, _licensePool.Pools);
            var success = _licensePool.DisconnectClient(client_to_disconnect);

            return _auditDb.AddLicenseRequestLog(new LicenseRequestLog()
            {
                Action = "DISCONNECT",
                Message = string.Empty,
                MachineName = client_to_disconnect.ComputerName,
                DomainName = client_to_disconnect.DomainName,
                UserName = client_to_disconnect.UserName,
                LicenseFileName = pool.LicenseFileName,
                LicensePoolName = pool.Name,
                SeatNumber = pool.Clients.Count,
                Success = success
            });
        }

        /// <summary>
        /// Returns either a key or an error message, never both. A machine on hold is refused
        /// first, even when it has a pool, and that refusal is audited with the hold entry
        /// serialized as JSON.
        /// </summary>
        internal (LicenseKey Result, string? Error) GetFile(ClientDetails client_details, bool already_connected)
        {
            string error = string.Empty;

            // Check if client on hold.
            var onhold_entry = _licensePool.FindMachineOnHold(client_details.ComputerName);

            // Check if client's pool is valid.
            var pool = _licensePool.FindPoolForClient(client_details, _licensePool.Pools);

            if (onhold_entry != null)
            {
                error = $"Cannot get license for '{client_details.ComputerName}': Machine is on hold until {onhold_entry.ReleaseTime.ToLocalTime():yyyy-MM-dd HH:mm}";
                _logger.LogInformation(error);

                _auditDb.AddLicenseRequestLog(new LicenseRequestLog()
                {
                    Action = "GET LICENSE",
                    Message = error,
                    MachineName = client_details.ComputerName,
                    DomainName = client_details.DomainName,
                    UserName = client_details.UserName,
                    LicenseFileName = "No Pool",
                    LicensePoolName = string.Empty,
                    ErrorModelType = nameof(OnHoldEntry),
                    ErrorModel = JsonConvert.SerializeObject(onhold_entry)
                });            

                return (null, error);
            }

            if (pool != null) 
            {
                // The seat number is the pool's client count, minus one when the client is already
                // counted. Example: with 3 clients, a new client gets key text T.3 and an
                // already-connected one T.2, where T is the pool's license text.
                int seat_number = pool.Clients.Count;

                if (already_connected)
                {
                    seat_number -= 1;
                }

                var license_key = new LicenseKey();
                license_key.Text = $"{pool.License.Text}.{seat_number}";
                license_key.ServerName = _serverInfo.ServerNameWithDomain;

                return (license_key, null);
            }

            // When no pool is found, the refusal is logged and audited with "No Pool" but, unlike
            // the hold case, without an error model.
            error = "Could not find a license pool for client " + client_details.ID;
            _logger.LogInformation(error);
 
            _auditDb.AddLicenseRequestLog(new LicenseRequestLog()
            {
                Action = "GET LICENSE",
                Message = error,
                MachineName = client_details.ComputerName,
                DomainName = client_details.DomainName,
                UserName = client_details.UserName,
                LicenseFileName = "No Pool",
                LicensePoolName = string.Empty
            });

            return (null, error);
        }

        internal string GetClientList()
        {
            return "GetClientList is coming soon";
        }

        /// <summary>
        /// Claims a seat for a client. optional_parameters[0] must begin with the pool's license
        /// text followed by the client's license count. With no parameters or no matching pool, it
        /// returns an empty string, writes no audit entry and leaves command_succeeded as the
        /// caller set it. Once a pool matches, one CONNECT audit entry is written whatever the
        /// outcome.
        /// </summary>
        internal string GrabLicense(bool already_connected, string[] optional_parameters, ClientDetails client_details, ref bool command_succeeded)
        {
            string return_message = "";
            string log_message = "";

            if (optional_parameters.Length > 0)
            {
                var pool = _licensePool.FindPoolContainingLicense(optional_parameters[0], client_details);

                if (pool != null)
                {
                    // Parse client license count. Assume a trailing integer.
                    if (int.TryParse(optional_parameters[0].Substring(pool.License.Text.Length), out int client_license_count))
                    {
                        // The client's count is confirmed only the first time, while the license
                        // has no confirmed count; ValidateLicenseUsage runs on every request.
                        if (string.IsNullOrEmpty(pool.License.ConfirmedCount))
                        {
                            pool.License.ConfirmLicenseCount(client_license_count);
                        }

                        _licensePool.ValidateLicenseUsage(pool, client_license_count);

                        // An already-connected client is already in Clients, so it may sit at the
                        // limit, while a new client needs a free seat. Example: with LicenseCount
                        // 5 and 5 clients, a connected client passes but a new one is refused.
                        if (already_connected && pool.Clients.Count <= pool.LicenseCount || !already_connected && pool.Clients.Count < pool.LicenseCount)
                        {
                            // We're good.
                            _logger.LogDebug("Pool '{0}': connected - {1}  max - {2}", pool.Name, pool.Clients.Count, pool.LicenseCount);

                            if (!already_connected)
                            {
                                // Timestamp the client.
                                client_details.ConnectedSince = client_details.LastCheck;

                                // Add this client to the pool.
                                if (_licensePool.AddClientToPool(client_details, pool))
                                {
                                    log_message = $"Client '{client_details.ID}' connected to pool '{pool.Name}'. Seat {pool.Clients.Count} of {pool.LicenseCount}";
                                    _logger.LogInformation(log_message);
                                    command_succeeded = true;
                                    return_message = TcpMessage.WriteClientDetails(client_details);
                                }
                                else
                                {
                                    log_message = $"Client '{client_details.ID}' failed to connect to pool '{pool.Name}'.";
                                    _logger.LogWarning(log_message);

                                    command_succeeded = false;
                                    return_message = "Failed to connect to pool";
                                }
                            }
                            else
                            {
                                // For an already-connected client this succeeds without adding it
                                // again, logs nothing and returns an empty message.
                                command_succeeded = true;
                                log_message = $"Client '{client_details.ID}' is already connected to pool '{pool.Name}'.";
                            }
                        }
                        else
                        {
                            // No available slot.
                            log_message = $"Client '{client_details.ID}' failed to connect to pool '{pool.Name}': all {pool.LicenseCount} seats are currently in use";
                            _logger.LogWarning(log_message);

                            // With more clients than seats, ClearClients is called on the shared
                            // pool data rather than on this pool object alone.
                            if (pool.Clients.Count > pool.LicenseCount)
                            {
                                log_message = $"Pool '{pool.Name}' has {pool.Clients.Count} clients and only {pool.LicenseCount} seats. Clearing all clients.";
                                _logger.LogError(log_message);
                                _licensePool.ClearClients();
                            }

                            command_succeeded = false;
                            return_message = "Failed to acquire license - all are currently in use";
                        }
                    }
                    else
                    {
                        log_message = $"Client connection string is corrupted from client {client_details.ID}";
                        _logger.LogError(log_message);

                        command_succeeded = false;
                        return_message = "Failed to acquire license - corrupt connection string";
                    }

                    // SeatNumber is read after any add or clear above, so it reflects the pool's
                    // state at the end of the request.
                    _auditDb.AddLicenseRequestLog(new LicenseRequestLog()
                    {
                        Action = "CONNECT",
                        Message = log_message,
                        DomainName = client_details.DomainName,
                        MachineName = client_details.ComputerName,
                        UserName = client_details.UserName,
                        LicenseFileName = pool.LicenseFileName,
                        LicensePoolName = pool.Name,
                        SeatNumber = pool.Clients.Count,
                        Success = command_succeeded,
                        AlreadyConnected = already_connected
                    });
                }
            }

            return return_message;
        }

        internal void Shutdown()
        {
            // Clears connected clients from the shared pool data.
            _licensePool.ClearClients();
        }

        /// <summary>
        /// Runs RemoveExpiredClients with the 20-minute window; FindAndRenewClientLicense is the
        /// call here that refreshes a client's LastCheck.
        /// </summary>
        internal void KillZombieClients()
        {
            // Any clients which have not checked in recently will be removed.
            _licensePool.RemoveExpiredClients(_ZOMBIE_MINUTES);
        }

        internal bool UpdateLicenseFile(int file_index, int license_count)
        {
            return _licensePool.UpdateLicenseFile(file_index, license_count);
        }

        internal bool RenewLicenseFile(int original_file_index, int new_file_index)
        {
            return _licensePool.RenewLicenseFile(original_file_index, new_file_index);
        }

        internal bool DeleteLicenseFile(int file_index)
        {
            return _licensePool.DeleteLicenseFile(file_index);
        }
        #region Pools

        internal int AddLicensePool(string pool_name, int license_file_id, int license_count, string notes)
        {
            return _licensePool.AddLicensePool(pool_name, license_file_id, license_count, notes);
        }

        internal LicensePool? GetLicensePoolByIndex(int pool_index)
        {
            // Matches on the PoolIndex property rather than on list position, and returns null
            // when no pool has that index.
            return _licensePool.Pools.FirstOrDefault(pool => pool.PoolIndex == pool_index);
        }

        internal bool DeleteLicensePool(int pool_index)
        {
            return _licensePool.DeleteLicensePool(pool_index);
        }

        internal bool UpdateLicensePool(int pool_index, string pool_name, int license_file_id, int license_count, string notes)
        {
            return _licensePool.UpdateLicensePool(pool_index, pool_name, license_file_id, license_count, notes);
        }

        internal bool AddMachineToPool (int pool_index, string machine_name)
        {
            return _licensePool.AddMachineToPool(pool_index, machine_name);
        }

        internal bool RemoveMachineFromPool (int pool_index, string machine_name)
        {
            return _licensePool.RemoveMachineFromPool(pool_index, machine_name);
        }

        /// <summary>
        /// Given the computer name, place that computer on hold.
        /// </summary>
        internal bool PutMachineOnHold(string machine_name)
        {
            return _licensePool.PutMachineOnHold(machine_name);
        }

        /// <summary>
        /// Remove the hold on a machine.
        /// </summary>
        internal bool TakeMachineOffHold(string machine_name)
        {
            // Returns false without changes when the machine has no hold entry; otherwise the
            // result comes from ClearOnHold.
            var entry = _licensePool.FindMachineOnHold(machine_name);

            if (entry != null)
            {
                return _licensePool.ClearOnHold(entry);
            }

            return false;
        }
        #endregion

        public void Dispose()
        {
            // Disposes only the service scope; the pool data and the repositories are not disposed
            // here.
            _serviceScope.Dispose();
        }
    }
}
