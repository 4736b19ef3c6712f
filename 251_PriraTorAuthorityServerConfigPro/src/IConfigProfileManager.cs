/*
 * Declares the profile operations the controller calls; after an import, edit or delete it calls
 * UpdateProfiles(true) and then GetProfiles to return the refreshed list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.AuthorityServer.ConfigProfiles;

public interface IConfigProfileManager
{
    /// <summary>
    /// A null or empty result means success; any other text is the error the caller reports.
    /// </summary>
    string DeleteConfigProfile(string config_profile_name);

    ConfigProfileImportResponse CreateImportConfigProfileReport(string config_profile_name, System.IO.Stream zip_stream, bool delete_temp_dir = true);
    
    string EditConfigProfile(string config_profile_name, string new_config_profile_name);

    IList<ConfigProfileUpdate> FindFilesToUpdate(List<string> profileNames, DateTime newerThan);

    IList<IConfigProfileSummary> GetProfiles();

    ConfigProfileImportResponse ImportConfigProfile(string config_profile_name, System.IO.Stream zip_stream);

    bool UpdateProfiles(bool force_update = false);
}
