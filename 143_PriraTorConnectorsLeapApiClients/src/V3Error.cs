/*
 * Data contract for an error using camelCase keys: a string code, a name, a message and an
 * optional decimal status code.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class V3Error
    {
        [DataMember(Name = "code", EmitDefaultValue = false)]
        public string Code { get; set; }
        
        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }
        
        [DataMember(Name = "message", EmitDefaultValue = false)]
        public string Message { get; set; }
        
        /// <summary>
        /// Held as decimal?, so a status such as 404 arrives as 404m and needs a cast to use as an
        /// int.
        /// </summary>
        [DataMember(Name = "statusCode", EmitDefaultValue = false)]
        public decimal? StatusCode { get; set; }
    }
}
