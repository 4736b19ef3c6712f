/*
 * Serializable holder for an existing classification result: a selected classification plus
 * primary, secondary and tertiary ones, each paired with its own score.
 */
using System.Runtime.Serialization;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

[DataContract]
public class VueClassificationInfoExistingFieldModel
{
    [DataMember(Name = "selectedClassification")]
    public string SelectedClassification { get; set; }

    /// <summary>
    /// Scores are carried as strings, so no numeric parsing or range check happens here, and
    /// whatever text is assigned is serialized as it is.
    /// </summary>
    [DataMember(Name = "selectedClassificationScore")]
    public string SelectedClassificationScore { get; set; }

    [DataMember(Name = "primaryClassification")]
    public string PrimaryClassification { get; set; }

    [DataMember(Name = "primaryClassificationScore")]
    public string PrimaryClassificationScore { get; set; }

    [DataMember(Name = "secondaryClassification")]
    public string SecondaryClassification { get; set; }

    [DataMember(Name = "secondaryClassificationScore")]
    public string SecondaryClassificationScore { get; set; }

    [DataMember(Name = "tertiaryClassification")]
    public string TertiaryClassification { get; set; }

    [DataMember(Name = "tertiaryClassificationScore")]
    public string TertiaryClassificationScore { get; set; }
}
