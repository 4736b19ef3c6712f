/*
 * Integration-backed lookup field holding an integration lookup configuration and a display object
 * whose Type enum picks the display.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using System;
using System.ComponentModel;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class IntegrationLookupField : Field
{
    public new const string TypeId = "integration-lookup";

    public IntegrationLookupConfiguration Integration { get; set; }
    public IntegrationLookupDisplay Display { get; set; }
}

public class IntegrationLookupDisplay
{
    /// <summary>
    /// The attribute does not set Type. A new display holds the enum's zero value until JSON
    /// supplies one, or a serializer that honours default values supplies DropDown.
    /// </summary>
    [DefaultValue(IntegrationLookupDisplayType.DropDown)]
    public IntegrationLookupDisplayType Type { get; set; }
}
