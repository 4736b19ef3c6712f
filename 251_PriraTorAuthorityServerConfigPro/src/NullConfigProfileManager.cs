/*
 * Stands in when config profiles are disabled. Every operation does nothing, listings come back
 * empty, and import, rename and delete return null.
 */
using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.AuthorityServer.ConfigProfiles
{
    internal class NullConfigProfileManager : IConfigProfileManager
    {
        public System.Collections.Generic.IList<IConfigProfileSummary> GetProfiles()
        {
            return Array.Empty<IConfigProfileSummary>();
        }

        public ConfigProfileImportResponse CreateImportConfigProfileReport(string config_profile_name, Stream zip_stream, bool delete_temp_dir = true)
        {
            return null;
        }

        public string DeleteConfigProfile(string config_profile_name)
        {
            return null;
        }

        public string EditConfigProfile(string config_profile_name, string new_config_profile_name)
        {
            return null;
        }

        public IList<ConfigProfileUpdate> FindFilesToUpdate(List<string> profileNames, DateTime newerThan)
        {
            // Returns an empty list, not one error entry per requested name as the real manager
            // gives for unknown profiles.
            return Array.Empty<ConfigProfileUpdate>();
        }

        public ConfigProfileImportResponse ImportConfigProfile(string config_profile_name, Stream zip_stream)
        {
            return null;
        }

        public bool UpdateProfiles(bool force_update = false)
        {
            // False here matches what the real manager returns when its root directory is missing.
            return false;
        }
    }
}
