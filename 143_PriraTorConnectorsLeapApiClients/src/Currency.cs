/*
 * Describes a currency: its numeric id, code, symbol, the words used for the unit and its
 * fraction, and whether it is the default; null members are omitted.
 */
using System.Runtime.Serialization;
using PriraTor.Connectors.Leap.ApiClients.Request;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class Currency
    {
        [DataMember(Name = "currencyId", EmitDefaultValue = false)]
        public int? CurrencyId { get; set; }

        [DataMember(Name = "code", EmitDefaultValue = false)]
        public string Code { get; set; }

        [DataMember(Name = "symbol", EmitDefaultValue = false)]
        public string Symbol { get; set; }

        [DataMember(Name = "word", EmitDefaultValue = false)]
        public string Word { get; set; }

        [DataMember(Name = "fractionalWord", EmitDefaultValue = false)]
        public string FractionalWord { get; set; }

        /// <summary>
        /// IsDefault set to false is sent; only null is left out.
        /// </summary>
        [DataMember(Name = "isDefault", EmitDefaultValue = false)]
        public bool? IsDefault { get; set; }
    }
}
