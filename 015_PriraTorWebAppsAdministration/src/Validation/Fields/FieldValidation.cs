/*
 * Defines the common base of field validation rules; subclasses differ by a fixed TypeId string
 * and their own settings. The XmlInclude list tells XmlSerializer which derived types may appear
 * where a FieldValidation is declared, so a new rule type has to be listed there before it can be
 * serialized through the base.
 */
using System;
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Validation.Fields
{
    [XmlInclude(typeof(RegexFieldValidation))]
    [XmlInclude(typeof(RequiredFieldValidation))]
    [XmlInclude(typeof(CustomFieldValidation))]
    [XmlInclude(typeof(AttachmentMinFieldValidation))]
    [XmlInclude(typeof(AttachmentMaxFieldValidation))]
    [XmlInclude(typeof(NumericMinFieldValidation))]
    [XmlInclude(typeof(NumericMaxFieldValidation))]
    [XmlInclude(typeof(NumericMinDecimalsFieldValidation))]
    [XmlInclude(typeof(NumericMaxDecimalsFieldValidation))]
    [XmlInclude(typeof(DateFutureFieldValidation))]
    [XmlInclude(typeof(DatePastFieldValidation))]
    [XmlInclude(typeof(DateMinFieldValidation))]
    [XmlInclude(typeof(DateMaxFieldValidation))]
    [XmlInclude(typeof(QueryFieldValidation))]
    [XmlInclude(typeof(ConnectorFieldValidation))]
    [XmlInclude(typeof(DateFormatFieldValidation))]
    [XmlInclude(typeof(ComparisonFieldValidation))]
    [XmlInclude(typeof(ConfidenceFieldValidation))]
    [XmlInclude(typeof(LikertFieldValidation))]
    [XmlInclude(typeof(RatingFieldValidation))]
    public abstract class FieldValidation
    {

        /// <summary>
        /// Each new instance gets a fresh Guid, which deserialization or a caller can then
        /// overwrite.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();

        /// <summary>
        /// XmlSerializer does not write this getter-only property; the concrete type is recorded
        /// through the XmlInclude-based type attribute instead.
        /// </summary>
        public abstract string TypeId { get; }

        public string Name { get; set; }

        public bool Enabled { get; set; }

        public string ValidationMessage { get; set; }

    }
}
