/*
 * Data contract with no members of its own; ToJson renders the instance as indented JSON.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class AncestorList
    {

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

    }
}
