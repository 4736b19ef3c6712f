/*
 * Lists every member of the document type enum as a lookup value. This is done in memory, without
 * building a client or calling the API, so it always reports OK.
 */
namespace PriraTor.Connectors.Leap.Service.Actions;

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Leap.ApiClients.Models.DocumentCreate;
using PriraTor.Connectors.Sdk.Core.Settings;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;

internal class LookupDocTypes : ILookup
{
    public bool SettingDefinitions(IContext context, ISettings browse_settings) { return true; }


    public Task<LookupValuesResult> LookupValuesAsync(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation client_authorisation,
        ISettings lookup_settings,
        CancellationToken cancellation_token)
    {
        // Enum.GetValues returns members ordered by their underlying value, not by name, and that
        // order is kept.
        var lookup_values = Enum.GetValues(typeof(DocTypeIdEnum))
            .Cast<DocTypeIdEnum>()
            .Select(MakeLookupValue)
            .ToList();

        return Task.FromResult(new LookupValuesResult(StatusCodes.OK, lookup_values));
    }


    private LookupValue MakeLookupValue(DocTypeIdEnum doc_type)
    {
        // For a defined member, both the interpolated value and Enum.GetName yield the member's
        // name, so name and value match.
        var value = $"{doc_type}";
        var name  = Enum.GetName(typeof(DocTypeIdEnum), doc_type);

        return new LookupValue
        {
            Name = name,
            Value = value
        };
    }
}
