/*
 * Username and password pair nested in CreateTrustPayment as SecurityOverride; each string is
 * omitted from the output when null.
 */
using System.Runtime.Serialization;
using PriraTor.Connectors.Leap.ApiClients.Request;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class CreateTrustPaymentSecurityOverride
    {
        [DataMember(Name = "Username", EmitDefaultValue = false)]
        public string Username { get; set; }

        [DataMember(Name = "Password", EmitDefaultValue = false)]
        public string Password { get; set; }
    }
}
