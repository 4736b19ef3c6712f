/*
 * Logical join for field validation rules, with AND fixed at 0 and OR at 1.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;

public enum ComparisonLogicOperatorModel
{
    AND = 0,
    OR = 1
}
