using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO.Compression;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// This class has no data members, so ToJson gives only an empty object.
    /// </summary>
    [DataContract]
    public class MultiFeeCreateModel {
        /// <summary>
        /// Get the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Uses Newtonsoft with default settings and indentation, which makes the output
            // suitable for logs rather than compact transport.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

    }
}
