/*
 * Validation rule keyed "rating" that holds a single Validator string.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;

public class RatingFieldValidationModel : FieldValidationModel
{
    public new const string TypeId = "rating";

        public string Validator { get; set; }
}
