/*
 * Configures a connector search integration field, marked obsolete in favour of the integration
 * find field: a connector, saved settings, and XPaths for importing an existing item's id and
 * name.
 */
using System;

namespace PriraTor.WebApps.Administration.Fields.Integration
{
    [Obsolete("Obsolete in favor of Integration Find Field")]
    public class ConnectorSearchField : IntegrationField
    {
        public override Guid? ConnectorSource { get; set; }
        public override SavedSetting[] Settings { get; set; }
        public string ImportIdXPath { get; set; }
        public string ImportNameXPath { get; set; }
        public bool ImportExisting { get; set; }
        /// <summary>
        /// These two hide the base class's non-virtual properties of the same names rather than
        /// overriding them, so code that holds the object as IntegrationField reads the base values
        /// instead.
        /// </summary>
        public string[] RestrictFields { get; set; }
        public string[] DefaultShown { get; set; }
        
        public string IntegrationAction { get; set; }
    }
}
