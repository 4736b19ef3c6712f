/*
 * Status codes whose EnumMember values give the strings used when serialising.
 */
using System.Runtime.Serialization;

namespace PriraTor.WebApps.Integrations.BRILELIN
{
    public enum IntegrationStatusCode
    {
        [EnumMember(Value = "SUCCESS")]
        SUCCESS,
        [EnumMember(Value = "UNAUTHORISED")]
        UNAUTHORISED,
        [EnumMember(Value = "FORBIDDEN")]
        FORBIDDEN,
        /// <summary>
        /// The serialised form keeps a hyphen that the member name drops, so NOTFOUND maps to
        /// "NOT-FOUND".
        /// </summary>
        [EnumMember(Value = "NOT-FOUND")]
        NOTFOUND,
        [EnumMember(Value = "SERVICE-UNAVAILABLE")]
        SERVICEUNAVAILABLE,
        [EnumMember(Value = "ERROR")]
        ERROR
    }
}
