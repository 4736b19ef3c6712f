/*
 * Wraps the list of route cascade entries sent under the routes field.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

[DataContract]
public sealed class RouteCascadeOrder
{
    [DataMember(Name = "routes")]
    public required IList<RouteCascadeInfo> Routes { get; init; }
}
