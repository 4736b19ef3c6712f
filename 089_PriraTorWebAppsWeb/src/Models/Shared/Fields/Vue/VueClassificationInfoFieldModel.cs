/*
 * Wraps a classification info field for the client, tags it with the type "classificationInfo" and
 * carries an optional existing classification value.
 */
using System.Runtime.Serialization;
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

[DataContract]
internal class VueClassificationInfoFieldModel : VueFieldModel
{
    [DataMember(Name = "type")] public override string Type { get; } = "classificationInfo";

    public VueClassificationInfoFieldModel(ClassificationInfoField field) : base(field)
    {
        // Assigns fresh validation settings after the base constructor runs, replacing whatever it
        // set.
        FieldValidationSettings = new FieldValidationSettings();
    }

    [DataMember(Name = "existingValue")]
    public VueClassificationInfoExistingFieldModel ExistingValue { get; set; }
}
