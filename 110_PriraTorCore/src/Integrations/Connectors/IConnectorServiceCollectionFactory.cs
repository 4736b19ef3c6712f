// Interface the code implements and calls; written from its implementors (ConnectorServiceCollectionFactory.cs).
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk;
using PriraTor.Core.Common;
using PriraTor.Core.Logging;
using PriraTor.Integrations;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Integrations.Connectors;

namespace PriraTor.Core.Integrations.Connectors;

public interface IConnectorServiceCollectionFactory
{
    ServiceCollection Create(string connector_id, ILogger logger);
}
