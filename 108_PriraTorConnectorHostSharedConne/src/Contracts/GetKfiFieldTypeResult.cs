/*
 * Returns an ActionResult, a KfiFieldTypes value and any user-facing error messages. The enum
 * travels as its numeric value, so reordering its members changes what is read.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class GetKfiFieldTypeResult
{
    [ProtoMember(1)]
    public required ActionResult ActionResult { get; init; }
    [ProtoMember(2)]
    public required KfiFieldTypes FieldType { get; init; }
    [ProtoMember(3)]
    public required IReadOnlyList<string> UserErrorMessages { get; init; }
}
