/*
 * Requests an action's setting definitions; the inherited connector, context and action ids are
 * its whole payload.
 */
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class GetActionSettingDefinitionsRequest : ActionProviderRequest
{
}
