/*
 * Keeps scan profiles in the cached settings held by SettingsManager and calls Save(true) after
 * each change. Every read and write of the cached list happens inside a lock on the shared
 * settings object. Profiles are matched by their Guid Id written in "D" format, so string ids must
 * use that hyphenated form. SaveScanProfiles reconciles a full incoming list by deleting absent
 * profiles, creating those with an empty Id and updating the rest, each through the single-profile
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

using PriraTor.WebApps.Administration.Infrastructure.Models.ScanProfiles;
using PriraTor.WebApps.Administration.Infrastructure;

namespace PriraTor.WebApps.Feature.ScanProfiles
{
    public class LegacyScanProfileService : IScanProfileService
    {
        private readonly ILogger _logger;
        private readonly SettingsManager _settings;

        public LegacyScanProfileService(SettingsManager settings, ILogger<LegacyScanProfileService> logger)
        {           
            _settings = settings;
            _logger = logger;
        }

        public IEnumerable<ScanProfile> GetScanProfiles()
        {
            _logger.LogInformation("Retrieving scan profiles from settings cache.");

            lock (_settings)
            {
                return _settings.Cached.ScanProfiles;
            }
        }

        public ScanProfile CreateScanProfile(ScanProfile scanProfile)
        {
            // The Id is assigned here, so callers must pass Guid.Empty; SaveScanProfiles relies on
            // this to tell new profiles from existing ones.
            if (scanProfile.Id != Guid.Empty)
            {
                throw new ArgumentException("Scan profile must not specify an Id when creating.");
            }

            scanProfile.Id = Guid.NewGuid();

            lock (_settings)
            {
                _settings.Cached.ScanProfiles.Add(scanProfile);
                _settings.Save(true);
            }

            _logger.LogInformation("Adding a new scan profile to the settings.");
            return scanProfile;
        }

        public ScanProfile UpdateScanProfile(ScanProfile scanProfile, string existingId = null)
        {
            lock (_settings)
            {
                // SingleOrDefault throws if two cached profiles share the Id, and a null
                // existingId matches nothing, which leads to the exception below.
                var profileToUpdate = _settings.Cached.ScanProfiles.SingleOrDefault(a => (a.Id).ToString("D") == existingId);

                if (profileToUpdate == null)
                {
                    throw new ArgumentException("Could not find scan profile with Id:" + existingId);
                }

                // Only Default, Name and ScanSettings are copied, so the cached object keeps its
                // own Id.
                profileToUpdate.Default = scanProfile.Default;
                profileToUpdate.Name = scanProfile.Name;
                profileToUpdate.ScanSettings = scanProfile.ScanSettings;

                _logger.LogInformation("Updating a scan profile with Id:"+ existingId);

                _settings.Save(true);

                return profileToUpdate;
            }
        }

        public bool DeleteScanProfile(string id)
        {
            _logger.LogInformation("Deleting the scan profile with Id:"+id);

            lock (_settings)
            {
                // This is an exact string comparison, so an id in braces or in another Guid format
                // is not found and the method returns false.
                int index = _settings.Cached.ScanProfiles.FindIndex(p => id == p.Id.ToString("D"));
                if (index < 0)
                {
                    return false;
                }
                _settings.Cached.ScanProfiles.RemoveAt(index);
                _settings.Save(true);
            }

            return true;
        }
 
        public bool SaveScanProfiles(IEnumerable<ScanProfile> scanProfiles)
        {
            // Deletions run first, so profiles missing from the incoming list are removed before
            // any creates or updates.
            var scanProfilesToDelete = this.GetScanProfiles().Where(x => scanProfiles.All(p => p.Id != x.Id)).ToList();
            scanProfilesToDelete.ForEach(a =>
            {
                this.DeleteScanProfile(a.Id.ToString("D"));
            });

            foreach (var scanProfile in scanProfiles)
            {
                if(scanProfile.Id == Guid.Empty)
                {
                    CreateScanProfile(scanProfile);
                }
                else
                {
                    UpdateScanProfile(scanProfile, scanProfile.Id.ToString("D"));
                }
            }

            return true;
        }
    }
}
