// Interface the code implements and calls; written from its implementors (LocalSettingsStoreFactory.cs).
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Core.Common;
using PriraTor.Integrations;

namespace PriraTor.Core.Integrations.Connectors;

public interface ILocalSettingsStoreFactory
{
    ILocalSettingsStore Create(string connector_id);
}
