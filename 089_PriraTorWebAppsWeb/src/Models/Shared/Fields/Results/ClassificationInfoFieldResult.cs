/*
 * Holds a classification field's outcome: the chosen classification and up to three ranked
 * candidates, each paired with a score kept as text; unlike most results here, any caller can set
 * these.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results;

public sealed class ClassificationInfoFieldResult( ClassificationInfoField field ) : BaseFieldResult<ClassificationInfoField>( field )
{
    /// <inheritdoc cref="FieldTypes.ClassificationInfo" />
    public FieldTypes? Type => FieldTypes.ClassificationInfo;

    /// <summary>
    /// The chosen classification and its score, kept apart from the ranked list below.
    /// </summary>
    public string SelectedClassification { get; set; }
    public string SelectedClassificationScore { get; set; }
    
    /// <summary>
    /// The first, second and third candidates, each followed by its own score.
    /// </summary>
    public string PrimaryClassification { get; set; }
    public string PrimaryClassificationScore { get; set; }
    public string SecondaryClassification { get; set; }
    public string SecondaryClassificationScore { get; set; }
    public string TertiaryClassification { get; set; }
    public string TertiaryClassificationScore { get; set; }
}
