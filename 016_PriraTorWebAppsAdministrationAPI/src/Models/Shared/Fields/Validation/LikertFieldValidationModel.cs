/*
 * Validation rule holding a single Validator string, with the TypeId constant "Likert".
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;

public class LikertFieldValidationModel : FieldValidationModel
{
    public const string TypeId = "Likert";

    public string Validator { get; set; }
}
