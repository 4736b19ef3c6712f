/*
 * Configures a browse-style integration field, marked obsolete in favour of the integration find
 * field: a connector, saved settings, a default container, an integration action, and XPaths for
 * importing an existing item's id and name.
 */
using System;

namespace PriraTor.WebApps.Administration.Fields.Integration
{
    [Obsolete("Obsolete in favor of Integration Find Field")]
    public class BrowseField : IntegrationField
    {
        public override Guid? ConnectorSource { get; set; }
        public override SavedSetting[] Settings { get; set; }
        public string DefaultContainer { get; set; }
        public bool ImportExisting { get; set; }
        public string ImportIdXPath { get; set; }
        public string ImportNameXPath { get; set; }
        public string IntegrationAction { get; set; }
    }
}
