using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Error body returned by the accounting API. Null members are omitted when serialising because
    /// EmitDefaultValue is false.
    /// </summary>
    [DataContract]
    public class AccountingCoreErrorResponse : IErrorResponse
    {

        /// <summary>
        /// The unique code for the message being displayed
        /// </summary>
        /// <value>The unique code for the message being displayed</value>
        [DataMember(Name = "Code", EmitDefaultValue = false)]
        public int? Code { get; set; }

        /// <summary>
        /// The form field that caused the invalid operation error. Apply your own logic to present the message in relation to this form field if needed
        /// </summary>
        /// <value>The form field that caused the invalid operation error. Apply your own logic to present the message in relation to this form field if needed</value>
        [DataMember(Name = "PropertyName", EmitDefaultValue = false)]
        public string PropertyName { get; set; }

        /// <summary>
        /// The message content containing reason and description of the error that occured
        /// </summary>
        /// <value>The message content containing reason and description of the error that occured</value>
        [DataMember(Name = "Message", EmitDefaultValue = false)]
        public string Message { get; set; }

        /// <summary>
        /// A message title which can be used to prefix the main error message when displaying it
        /// </summary>
        /// <value>A message title which can be used to prefix the main error message when displaying it</value>
        [DataMember(Name = "MessageHeader", EmitDefaultValue = false)]
        public string MessageHeader { get; set; }

        /// <summary>
        /// The item number of the error. This is used for creating and updating WIPTransactions. When a line item number exists this should be used to display the message against a specific line item
        /// </summary>
        /// <value>The item number of the error. This is used for creating and updating WIPTransactions. When a line item number exists this should be used to display the message against a specific line item</value>
        [DataMember(Name = "LineItemNumber", EmitDefaultValue = false)]
        public int? LineItemNumber { get; set; }

    }
}
