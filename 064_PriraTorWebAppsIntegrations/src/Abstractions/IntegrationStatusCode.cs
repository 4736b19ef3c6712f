/*
 * Integration status values, whose EnumMember names give the wire text, for example NOTFOUND as
 * "NOT-FOUND", for serializers that honour that attribute.
 */
using System.Runtime.Serialization;

namespace PriraTor.WebApps.Integrations.Abstractions;

public enum IntegrationStatusCode
{
    [EnumMember(Value = "SUCCESS")]
    SUCCESS = 0,
    [EnumMember(Value = "UNAUTHORISED")]
    UNAUTHORISED = 1,
    [EnumMember(Value = "FORBIDDEN")]
    FORBIDDEN = 2,
    [EnumMember(Value = "NOT-FOUND")]
    NOTFOUND = 3,
    [EnumMember(Value = "SERVICE-UNAVAILABLE")]
    SERVICEUNAVAILABLE = 4,
    [EnumMember(Value = "ERROR")]
    ERROR = 5
}
