/*
 * Asks whether a connection is testable; it adds no members to Request.
 */
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class IsConnectionTestableRequest : Request
{
}
