/*
 * Content field model serialized with type "html", sending the field's Value and its IsHtml flag.
 */
using System.Runtime.Serialization;
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

 [DataContract]
    internal class VueHtmlFieldModel : VueFieldModel
    {
        [DataMember(Name = "type")]
        public override string Type { get; } = "html";

        [DataMember(Name = "infoType")]
        public string InfoType { get; private set; }
        [DataMember(Name = "value")]
        public string Value { get; set; }
        [DataMember(Name = "isHtml")]
        public bool IsHtml { get; private set; }

        public VueHtmlFieldModel(HtmlField field)  : base(field)
        {
            IsHtml = field.IsHtml;
            Value = field.Value;
            // Discards the validation settings the base built and sends a default-constructed
            // object instead.
            FieldValidationSettings = new FieldValidationSettings();
        }
    }
