/*
 * Field pairing an integration id string with an integration search configuration, under the
 * "integration-search" type value.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class IntegrationSearchField : Field
{
    public new const string TypeId = "integration-search";

    public string IntegrationId { get; set; }
    public IntegrationSearchConfiguration Integration { get; set; }
}
