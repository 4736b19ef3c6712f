namespace FentaZo.Models
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.ComponentModel.DataAnnotations;
    using global::System.Linq;
    using global::System.Net;
    using global::System.Net.Http;
    using global::System.Net.Http.Headers;
    using global::System.Reflection;
    using global::System.Runtime.Serialization;
    using global::System.Security.Cryptography.X509Certificates;
    using global::System.Text;
    using global::System.Text.RegularExpressions;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using global::Newtonsoft.Json;
    using global::Newtonsoft.Json.Converters;
    using global::Newtonsoft.Json.Linq;
    using KeyAttribute = global::Newtonsoft.Json.JsonPropertyAttribute;


    /// <summary>
    /// Payment field settings layered on Anonymous12. Every member is optional.
    /// </summary>
    public class PaymentFieldModel : Anonymous12
    {
        /// <summary>
        /// The calculation field to be to displayed alongside the total amount and to be used in logic
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("payCalculationFieldId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PayCalculationFieldId { get; set; }

        /// <summary>
        /// Id of payment gateway to use for credit card payments
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("payCreditCardGatewayId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PayCreditCardGatewayId { get; set; }

        /// <summary>
        /// Array of payment gateway Ids to use for cardless payments
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("payRedirectGatewayIds", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<int> PayRedirectGatewayIds { get; set; }

        /// <summary>
        /// The static amount value to be paid
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("payStaticAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PayStaticAmount { get; set; }

        /// <summary>
        /// The percentage of any surcharge applied by a payment service
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("paySurchargePercentage", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? PaySurchargePercentage { get; set; }
    }
}
