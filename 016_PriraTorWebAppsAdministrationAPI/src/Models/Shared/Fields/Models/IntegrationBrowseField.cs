/*
 * Field pairing an integration id string with an integration browse configuration, under the
 * "integration-browse" type value.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class IntegrationBrowseField : Field
{
    public new const string TypeId = "integration-browse";

    public string IntegrationId { get; set; }
    public IntegrationBrowseConfiguration Integration { get; set; }
}
