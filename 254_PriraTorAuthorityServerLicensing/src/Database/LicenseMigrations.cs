/*
 * Upgrades licensing data stored by older releases, driven by a migration number that records how
 * far an earlier install got. Migrate runs its steps in order. A number of 0 first moves the old
 * single license file into the license pool folder. Any number below 1070 then imports the legacy
 * pool JSON file into the licensing repository and deletes that file. Errors while moving the file
 * or writing pools to the repository are logged, not rethrown.
 */
using PriraTor.AuthorityServer.Licensing.Database.LegacyStorageModels;
using PriraTor.AuthorityServer.Utils;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.IO;

namespace PriraTor.AuthorityServer.Licensing.Database
{
  public class LicenseMigrations
  {
    private readonly ILogger _logger;
    private readonly ILicensingRepository _licensingRepository;
    private readonly IAppFolders _appFolders;
    private readonly AuthorityServerInfo _serverInfo;

    public LicenseMigrations(ILicensingRepository licensing_repository, IAppFolders app_folders, AuthorityServerInfo server_info, ILogger<LicenseMigrations> logger)
    {
      _logger             = logger;
      _licensingRepository = licensing_repository;
      _appFolders         = app_folders;
      _serverInfo         = server_info;
    }

    /// <summary>
    /// Example: 0 runs both steps, 500 runs only the JSON import, and 1070 or higher runs nothing.
    /// </summary>
    public void Migrate(int migration_number)
    {
      // Migration to release 4.3
      if (migration_number == 0)
        MoveLicenseFileToLicensePool();

      if (migration_number < 1070)
        MigrateLicensePoolJsonToDB(_appFolders.PoolDataFilePath);
    }

    private void MoveLicenseFileToLicensePool()
    {
      // license is currently in Licensing/licenses - Move to Licensing/License_Pools
      string old_license_file_path = _appFolders.v1LicenseFilePath;

      if (File.Exists(old_license_file_path))
      {
        _logger.LogInformation("Upgrading {0} 4.2 to {1}", "Authority Server", _serverInfo.ProductVersion);

        string new_license_file_path = Path.Combine(_appFolders.PoolDataPath, Path.GetFileName(old_license_file_path));

        // Refuses to overwrite: if a file with the same name is already in the pool folder, the
        // old file stays where it is and nothing is moved.
        if (File.Exists(new_license_file_path))
        {
          _logger.LogWarning("A license file already exists in the new location. Auto-migration cancelled.");
          return;
        }

        // Move license file from PriraTor folder to LicensePools folder
        try
        {
          File.Move(old_license_file_path, new_license_file_path);
        }
        catch (Exception ex)
        {
          _logger.LogError(ex, "Error moving existing license file to new location '{new_file_path}'. Auto-migration failed.", new_license_file_path);
        }
      }
    }

    private void MigrateLicensePoolJsonToDB(string file_path)
    {
      // migrate the old json file if it exists
      if (File.Exists(file_path))
      {
        // JavaScriptDateTimeConverter lets dates written in the JavaScript new Date(...) form be
        // read back as date values.
        JsonSerializer serializer = new JsonSerializer();

        serializer.Converters.Add(new JavaScriptDateTimeConverter());
        serializer.NullValueHandling = NullValueHandling.Include;
        serializer.Formatting = Formatting.Indented;

        using (StreamReader sr = new StreamReader(file_path))
        {
          using (JsonReader reader = new JsonTextReader(sr))
          {

            // Deserialisation happens outside the try, so malformed JSON throws out of Migrate and
            // the file is kept. An empty file yields null, and reading its Pools then throws
            // inside the try, where it is logged.
            LicensePoolDataStorageModel object_data = serializer.Deserialize<LicensePoolDataStorageModel>(reader);

            try
            {
              foreach (LicensePoolStorageModel pool in object_data.Pools)
              {
                // The repository assigns each pool's new index, and machines are attached with
                // that index, not the legacy PoolIndex.
                var new_pool = _licensingRepository.AddLicensePool(pool.Name, pool.LicenseFileName, pool.LicenseCount, pool.Notes);

                foreach (string machine in pool.Machines)
                {
                  _licensingRepository.AddMachine(machine, new_pool.PoolIndex);
                }
              }

              foreach (OnHoldEntryStorageModel entry in object_data.OnHold)
                _licensingRepository.PutMachineOnHold(entry.MachineName, entry.ReleaseTime);
            }
            catch (Exception ex)
            {
              // Pools and machines added before the failure stay in the repository, because
              // nothing here rolls them back.
              _logger.LogError(ex, "Migrate license pools to DB failed. Ex={Exception}", ex);
            }
          }
        }

        // Runs after the catch, so the JSON file is deleted even when the import stopped partway.
        File.Delete(file_path);
      }
      else
        _logger.LogInformation("There is no LicensePoolData.json file to migrate.");
    }
  }
}
