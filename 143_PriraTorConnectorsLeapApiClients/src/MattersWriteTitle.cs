using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO.Compression;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Title formatting options. _Client serialises as "client". Per the member comments, the
    /// suffix flags take effect only when the matching prefix flag is true. All the flags are
    /// nullable, so null is omitted and false is sent.
    /// </summary>
    [DataContract]
    public class MattersWriteTitle {
        /// <summary>
        /// The formatted client value
        /// </summary>
        /// <value>The formatted client value</value>
        [DataMember(Name="client", EmitDefaultValue=false)]
        public string _Client { get; set; }

        /// <summary>
        /// The formatted other value
        /// </summary>
        /// <value>The formatted other value</value>
        [DataMember(Name="other", EmitDefaultValue=false)]
        public string Other { get; set; }

        /// <summary>
        /// If set to true the client string will be the same as shown on the title tab
        /// </summary>
        /// <value>If set to true the client string will be the same as shown on the title tab</value>
        [DataMember(Name="clientDefault", EmitDefaultValue=false)]
        public bool? ClientDefault { get; set; }

        /// <summary>
        /// If set to true the client string will prepend the prefix
        /// </summary>
        /// <value>If set to true the client string will prepend the prefix</value>
        [DataMember(Name="clientPrefix", EmitDefaultValue=false)]
        public bool? ClientPrefix { get; set; }

        /// <summary>
        /// If clientPrefix is set true, the client string will append the suffix (between client and prefix)
        /// </summary>
        /// <value>If clientPrefix is set true, the client string will append the suffix (between client and prefix)</value>
        [DataMember(Name="clientSuffix", EmitDefaultValue=false)]
        public bool? ClientSuffix { get; set; }

        /// <summary>
        /// If set true the other string will be the same as shown on the title tab
        /// </summary>
        /// <value>If set true the other string will be the same as shown on the title tab</value>
        [DataMember(Name="otherDefault", EmitDefaultValue=false)]
        public bool? OtherDefault { get; set; }

        /// <summary>
        /// If set to true the other string will append the prefix
        /// </summary>
        /// <value>If set to true the other string will append the prefix</value>
        [DataMember(Name="otherPrefix", EmitDefaultValue=false)]
        public bool? OtherPrefix { get; set; }

        /// <summary>
        /// If otherPrefix is set to true, the other string will append the suffix (between other and prefix)
        /// </summary>
        /// <value>If otherPrefix is set to true, the other string will append the suffix (between other and prefix)</value>
        [DataMember(Name="otherSuffix", EmitDefaultValue=false)]
        public bool? OtherSuffix { get; set; }
    }
}
