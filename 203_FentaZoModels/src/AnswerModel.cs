/*
 * Data model for one submitted answer to a form field, read and written as JSON through
 * Newtonsoft.Json attributes. One shape serves many field kinds: plain text in Value, grid-like
 * answers in MultiValues, uploads in Files, location data, signatures and payment details, all
 * keyed by FieldId and FieldType. FieldType goes through StringEnumConverter, so it travels as the
 * enum member's name rather than its number. Every property ignores nulls, so only the parts
 * relevant to a given answer appear in the output. FieldId, FieldType and LocationDetails use
 * DisallowNull; the rest use Default.
 */
namespace FentaZo.Models {
    using System;
    using System.Collections.Generic;
    
    /// <summary>
    /// No method here checks that the filled properties match FieldType; callers decide which
    /// members to set for each kind of input.
    /// </summary>
    public class AnswerModel {
        
        /// <summary>
        /// Optional string id; null is left out of the JSON.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("elementId", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ElementId { get; set; }
        
        /// <summary>
        /// The JSON key is "externalId", written by the attribute exactly as shown; other models
        /// use a differently cased key, so the spellings must not be swapped.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("externalId", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExternalId { get; set; }
        
        /// <summary>
        /// Unique identifier for the field
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("fieldId", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public long FieldId { get; set; }
        
        /// <summary>
        /// The input type of the field
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("fieldType", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverterAttribute(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EInputType FieldType { get; set; }
        
        /// <summary>
        /// Null omits the key, while an empty list is written as [], so "no files" can differ from
        /// "not a file answer".
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("files", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<FileAnswerModel> Files { get; set; }
        
        /// <summary>
        /// Formatted address, format: "address, postcode, city"
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("locationAddressFull", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LocationAddressFull { get; set; }
        
        /// <summary>
        /// DisallowNull lets the key be missing but not hold null; when it is missing, the property
        /// stays null and, being null, is not written back out.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("locationDetails", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public LocationDetailModel LocationDetails { get; set; }
        
        /// <summary>
        /// [Latitude, Longitude] as strings
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("locationLatLong", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LocationLatLong { get; set; }
        
        /// <summary>
        /// A list of string lists, so one answer can hold rows of values, e.g. [["a","b"],["c"]]
        /// gives two inner lists of two and one strings.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("multiValues", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<System.Collections.Generic.List<string>> MultiValues { get; set; }
        
        /// <summary>
        /// Nullable, so an answer with no payment omits the key instead of sending 0.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("paymentAmount", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> PaymentAmount { get; set; }
        
        /// <summary>
        /// The JSON key is bound to this exact spelling, so the property and key must change
        /// together.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("paymentAmountSurchage", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> PaymentAmountSurchage { get; set; }
        
        /// <summary>
        /// A plain string; null is not written.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("paymentGateway", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PaymentGateway { get; set; }
        
        /// <summary>
        /// Unique identifier returned from the payment provider
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("paymentTransactionId", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PaymentTransactionId { get; set; }
        
        /// <summary>
        /// Optional string, omitted from the JSON when null.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("signatoryName", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SignatoryName { get; set; }
        
        /// <summary>
        /// Single string value of the answer; when null, the key is left out of the output.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("value", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Value { get; set; }
    }
}
