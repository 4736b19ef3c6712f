/*
 * Configures a connector lookup integration field. The constructor sets Type to DropDown, which as
 * the enum's first member is also the value Type would default to anyway.
 */
using System;

namespace PriraTor.WebApps.Administration.Fields.Integration
{
    public class ConnectorLookupField : IntegrationField
    {
        public ConnectorLookupField()
        {
            Type = ConnectorLookupFieldType.DropDown;
        }

        public override Guid? ConnectorSource { get; set; }

        public ConnectorLookupFieldType Type { get; set; }

        public override SavedSetting[] Settings { get; set; }
        public string IntegrationAction { get; set; }
    }
}
