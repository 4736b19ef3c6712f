/*
 * Grid-selection field model serialized with type "grid-selection". It carries the field's current
 * value as ExistingValue, a boolean default and the select-all header flag.
 */
using System.Runtime.Serialization;
using PriraTor.WebApps.Administration.Fields;



namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

 [DataContract]
    internal class VueGridSelectionFieldModel : VueFieldModel
    {
        [DataMember(Name = "type")]
        public override string Type { get; } = "grid-selection";

        [DataMember(Name = "existingValue")]
        public string ExistingValue { get; set; }
        [DataMember(Name = "defaultValue")]
        public bool DefaultValue { get; set; }
        [DataMember(Name = "showSelectAllHeader")]
        public bool ShowSelectAllHeader { get; set; }

        public VueGridSelectionFieldModel(GridSelectionField field) : base(field)
        {
            CustomCss = field.CustomCss;
            ExistingValue = field.FieldValue;
            ShowSelectAllHeader = field.ShowSelectAllHeader;
            DefaultValue = field.DefaultValue;
            // Replaces the enabled validation rules the base constructor copied with a newly
            // constructed default settings object.
            FieldValidationSettings = new FieldValidationSettings();

        }
    }
