using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// One term of an advanced card search. Both enums serialise as the EnumMember strings, not as
    /// their numbers, so the string values must match the server exactly. The numbers start at 1,
    /// so default(enum) matches no member.
    /// </summary>
    [DataContract]
    public class AdvancedCardSearch
    {

        /// <summary>
        /// Gets or Sets TermOption
        /// </summary>
        [DataMember(Name = "TermOption", EmitDefaultValue = false)]
        [JsonConverter(typeof(AliasedEnumConverter))]
        public TermOptionEnum? TermOption { get; set; }
        /// <summary>
        /// Defines TermOption
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TermOptionEnum
        {
            /// <summary>
            /// Enum AllowWildcard for value: AllowWildcard
            /// </summary>
            [EnumMember(Value = "AllowWildcard")]
            AllowWildcard = 1,
            /// <summary>
            /// Enum ExactMatch for value: ExactMatch
            /// </summary>
            [EnumMember(Value = "ExactMatch")]
            ExactMatch = 2,
            // The name the Leap connector (146) sends for a wildcard match; on the wire it is AllowWildcard's (see
            // AliasedEnumConverter).
            Contains = AllowWildcard,
        }

        /// <summary>
        /// Gets or Sets TermName
        /// </summary>
        [DataMember(Name = "TermName", EmitDefaultValue = false)]
        public TermNameEnum? TermName { get; set; }
        /// <summary>
        /// Defines TermName
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TermNameEnum
        {
            /// <summary>
            /// Enum Undefined for value: undefined
            /// </summary>
            [EnumMember(Value = "undefined")]
            Undefined = 1,
            /// <summary>
            /// Enum Shortname for value: shortname
            /// </summary>
            [EnumMember(Value = "shortname")]
            Shortname = 2,
            /// <summary>
            /// Enum Fullname for value: fullname
            /// </summary>
            [EnumMember(Value = "fullname")]
            Fullname = 3,
            /// <summary>
            /// Enum Address for value: address
            /// </summary>
            [EnumMember(Value = "address")]
            Address = 4,
            /// <summary>
            /// Enum Emailaddress for value: emailaddress
            /// </summary>
            [EnumMember(Value = "emailaddress")]
            Emailaddress = 5,
            /// <summary>
            /// Enum Contactnumbers for value: contactnumbers
            /// </summary>
            [EnumMember(Value = "contactnumbers")]
            Contactnumbers = 6,
            /// <summary>
            /// Enum Cardtype for value: cardtype
            /// </summary>
            [EnumMember(Value = "cardtype")]
            Cardtype = 7,
            /// <summary>
            /// Enum Cardroles for value: cardroles
            /// </summary>
            [EnumMember(Value = "cardroles")]
            Cardroles = 8,
            /// <summary>
            /// Enum Deletecode for value: deletecode
            /// </summary>
            [EnumMember(Value = "deletecode")]
            Deletecode = 9,
        }

        /// <summary>
        /// Gets or Sets TermValue
        /// </summary>
        [DataMember(Name = "TermValue", EmitDefaultValue = false)]
        public string TermValue { get; set; }

    }
}
