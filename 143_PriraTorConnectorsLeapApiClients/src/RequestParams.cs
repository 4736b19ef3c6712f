/*
 * Empty data contract with no data members, so it serializes with no fields.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class RequestParams
{
}
