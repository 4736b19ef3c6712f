/*
 * Holds the customizable texts shown with a payment field, from the currency symbol to the card,
 * expiry, amount and completion labels. They are nine optional strings keyed by camelCase JSON
 * names.
 */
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
    /// Nothing is required. An absent key leaves null, a null property is dropped on serialization,
    /// and an empty string is written as is, so "" and unset stay distinguishable on the wire.
    /// </summary>
    public class PaymentLabelSet
    {
        /// <summary>
        /// The text for the currency symbol to use with the payment field
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("currencySymbol", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencySymbol { get; set; }

        /// <summary>
        /// Label text only; the amount itself is held elsewhere, for example in PaymentFieldModel's
        /// static amount.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("labelAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LabelAmount { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("labelCardName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LabelCardName { get; set; }

        /// <summary>
        /// These are captions, not card data. The class stores no card number, name or security
        /// code, only the words displayed beside those inputs.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("labelCardNumber", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LabelCardNumber { get; set; }

        /// <summary>
        /// 3 or 4 digit number on the back of the credit card provided for security purposes
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("labelCVN", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LabelCVN { get; set; }

        /// <summary>
        /// Month and year each get their own caption and JSON key.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("labelExpiryMonth", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LabelExpiryMonth { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("labelExpiryYear", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LabelExpiryYear { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("labelPaymentComplete", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LabelPaymentComplete { get; set; }

        /// <summary>
        /// The JSON key keeps the uppercase ID as labelTransactionID, just as LabelCVN maps to
        /// labelCVN. The attribute strings fix these keys regardless of property casing.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("labelTransactionID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LabelTransactionID { get; set; }
    }
}
