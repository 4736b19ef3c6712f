/*
 * Holds the settings common to every form field type in a data-contract model for the client. Each
 * subclass fixes its own serialized "type" value and copies its own settings after this
 * constructor has filled the shared ones from the Field. Because the subclass runs second, it may
 * overwrite any shared value set here, such as the validation settings. Validation and visibility
 * rules are filtered to the enabled ones here, so disabled rules are never serialized.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using PriraTor.WebApps.Administration.Fields;


namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

[DataContract]
public abstract class VueFieldModel
{
    /// <summary>
    /// Abstract so each subclass supplies a fixed serialized value, such as "grid" or "likert".
    /// </summary>
    [DataMember(Name = "type")]
    public abstract string Type { get; }

    [DataMember(Name = "id")] public string Id { get; set; }

    [DataMember(Name = "name")] public string Name { get; set; }

    [DataMember(Name = "hidden")] public bool Hidden { get; set; }

    [DataMember(Name = "labelHidden")] public bool LabelHidden { get; set; }

    [DataMember(Name = "inputPlaceholder")]
    public string InputPlaceholder { get; set; }

    [DataMember(Name = "customCss")] public string CustomCss { get; set; }

    [DataMember(Name = "subHeader")] public string SubHeader { get; set; }

    [DataMember(Name = "helpText")] public string HelpText { get; set; }

    [DataMember(Name = "helpBubble")] public string HelpBubble { get; set; }

    [DataMember(Name = "reuseValue")] public bool ReuseValue { get; set; }

    [DataMember(Name = "readOnly")] public bool ReadOnly { get; set; }

    /// <summary>
    /// Starts as an empty dictionary and is not filled by the constructor, so it serializes empty
    /// unless a caller adds entries.
    /// </summary>
    [DataMember(Name = "metadataAttributes")]
    public Dictionary<string, string> MetadataAttributes { get; set; } = new();

    [DataMember(Name = "fieldColumnSettings")]
    public FieldColumnSettings FieldColumnSettings { get; set; }

    [DataMember(Name = "fieldValidationSettings")]
    public FieldValidationSettings FieldValidationSettings { get; set; }

    /// <summary>
    /// Keyed by Guid, starts empty and is not filled by the constructor.
    /// </summary>
    [DataMember(Name = "fieldValidationRelatedFields")]
    public Dictionary<System.Guid, List<string>> FieldValidationRelatedFields { get; set; } = new();

    [DataMember(Name = "fieldVisibilitySettings")]
    public FieldVisibilitySettings FieldVisibilitySettings { get; set; }

    [DataMember(Name = "fieldVisibilityRelatedFields")]
    public Dictionary<System.Guid, List<string>> FieldVisibilityRelatedFields { get; set; } = new();

    protected VueFieldModel(Field field)
    {
        Id = field.FieldName;
        Name = field.DisplayName;
        LabelHidden = field.LabelHidden;
        InputPlaceholder = field.InputPlaceholder;
        CustomCss = field.CustomCss;
        Hidden = field.Hidden;
        HelpText = field.HelpText;
        HelpBubble = field.HelpBubble;
        ReuseValue = field.ReuseValue;
        SubHeader = field.SubHeader;
        ReadOnly = field.ReadOnly;
        FieldColumnSettings = field.FieldColumnSettings;

        // A new settings object is built instead of the Field's own. When the Field has no
        // validation settings, RunValidationOnLoad is false and the rule list is empty. Only rules
        // with Enabled true are copied, so three rules with one disabled give a list of two.
        FieldValidationSettings = new FieldValidationSettings
        {
            RunValidationOnLoad = field.FieldValidationSettings?.RunValidationOnLoad ?? default(bool),
            Rules = (from rule in field.FieldValidationSettings?.Rules ?? [] where rule.Enabled select rule).ToList()
        };
        
        // Visibility follows the same pattern: SubmitHiddenFieldValue is false when the Field has
        // no visibility settings, and disabled rules are dropped.
        FieldVisibilitySettings = new FieldVisibilitySettings
        {
            SubmitHiddenFieldValue = field.FieldVisibilitySettings?.SubmitHiddenFieldValue ?? default(bool),
            Rules = (from rule in field.FieldVisibilitySettings?.Rules ?? [] where rule.Enabled select rule).ToList()
        };
    }
}
