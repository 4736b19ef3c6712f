/*
 * Validation rule keyed "regex" that holds its pattern as a string.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;

public class RegexFieldValidationModel : FieldValidationModel
{
    public new const string TypeId = "regex";

    public string Regex { get; set; }


}
