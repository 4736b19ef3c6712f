/*
 * Validation rule with only the base settings, matched by "required".
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;

public class RequiredFieldValidationModel : FieldValidationModel
{
    public new const string TypeId = "required";
}
