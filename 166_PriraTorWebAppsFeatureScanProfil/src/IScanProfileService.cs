/*
 * Contract for reading and changing the stored set of scan profiles: single create, update and
 * delete operations, plus a bulk save that reconciles a whole list.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Infrastructure.Models.ScanProfiles;

namespace PriraTor.WebApps.Feature.ScanProfiles
{
    public interface IScanProfileService
    {
        IEnumerable<ScanProfile> GetScanProfiles();

        ScanProfile CreateScanProfile(ScanProfile scanProfile);
        ScanProfile UpdateScanProfile(ScanProfile scanProfile, string existingId = null);
        bool DeleteScanProfile(string id);
        bool SaveScanProfiles(IEnumerable<ScanProfile> scanProfiles);
    }
}
