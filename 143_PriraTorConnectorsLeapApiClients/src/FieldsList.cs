using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using JsonSubTypes;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{ 
    /// <summary>
    /// This model describes a field in a table
    /// </summary>
    [DataContract]
    public class FieldsList
    {
        /// <summary>
        /// ID of Field
        /// </summary>
        /// <value>ID of Field</value>
        [DataMember(Name="id", EmitDefaultValue=false)]
        public string Id { get; set; }

        /// <summary>
        /// ID of table
        /// </summary>
        /// <value>ID of table</value>
        [DataMember(Name="tableId", EmitDefaultValue=false)]
        public string TableId { get; set; }

        /// <summary>
        /// Name of Field
        /// </summary>
        /// <value>Name of Field</value>
        [DataMember(Name="name", EmitDefaultValue=false)]
        public string Name { get; set; }

        /// <summary>
        /// Name of field used in react components
        /// </summary>
        /// <value>Name of field used in react components</value>
        [DataMember(Name="propertyName", EmitDefaultValue=false)]
        public string PropertyName { get; set; }

        /// <summary>
        /// Name of field to be added to document
        /// </summary>
        /// <value>Name of field to be added to document</value>
        [DataMember(Name="docName", EmitDefaultValue=false)]
        public string DocName { get; set; }

        /// <summary>
        /// Data Type of Field
        /// </summary>
        /// <value>Data Type of Field</value>
        [DataMember(Name="type", EmitDefaultValue=false)]
        public string Type { get; set; }

        /// <summary>
        /// Field ID for data type of field
        /// </summary>
        /// <value>Field ID for data type of field</value>
        [DataMember(Name="dataType", EmitDefaultValue=false)]
        public string DataType { get; set; }

        /// <summary>
        /// Format of Field when displayed
        /// </summary>
        /// <value>Format of Field when displayed</value>
        [DataMember(Name="format", EmitDefaultValue=false)]
        public string Format { get; set; }

        /// <summary>
        /// Priority when displaying
        /// </summary>
        /// <value>Priority when displaying</value>
        [DataMember(Name="sort", EmitDefaultValue=false)]
        public int? Sort { get; set; }

        /// <summary>
        /// Determines if field is to be displayed
        /// </summary>
        /// <value>Determines if field is to be displayed</value>
        [DataMember(Name="hidden", EmitDefaultValue=false)]
        public bool? Hidden { get; set; }

        /// <summary>
        /// Delete code used in delete filter
        /// </summary>
        /// <value>Delete code used in delete filter</value>
        [DataMember(Name="deleteCode", EmitDefaultValue=false)]
        public int? DeleteCode { get; set; }
    }
}
