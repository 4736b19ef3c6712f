/*
 * Holds the connection settings (server URL, application id, the pages offered for choice and the
 * chosen page id) that SettingsService stores as XML.
 */
using System.Collections.Generic;

namespace OutlookAddIn.Models
{
    public class SettingsModel
    {
        public string ServerUrl { get; set; }
        public string ApplicationId {  get; set; }

        public List<RiaPage> AvailablePages {  get; set; }

        public string SelectedPageId {  get; set; }
    }

    public class RiaPage
    {
        public string Id {  get; set; }
        public string Name { get; set; }
    }
}
