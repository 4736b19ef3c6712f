/*
 * ID-counter field model serialized with type "idCounter", carrying the counter name from the
 * field.
 */
using System.Runtime.Serialization;
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

[DataContract]
internal class VueIDCounterFieldModel : VueFieldModel
{
    [DataMember(Name = "type")]
    public override string Type { get; } = "idCounter";

    [DataMember(Name = "idCounterName")]
    public string IDCounterName { get; private set; }

    [DataMember(Name = "value")]
    public string Value { get; set; }

    public VueIDCounterFieldModel(IDCounterField field) : base(field)
    {
        IDCounterName = field.IDCounterName;
        // Forced to true whatever ReadOnly value the base constructor copied from the field.
        ReadOnly = true;
    }
}
