/*
 * Enums for field visibility: the action (hide, show, none or toggle) and the logic operator, AND
 * or OR.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Validation.Fields;

namespace PriraTor.WebApps.Administration.Visibility.Fields
{
    public enum FieldVisiblityAction
    {
        Hide,
        Show,
        None,
        Toggle
    }

    public enum ComparisonLogicOperator
    {
        AND,
        OR
    }
}
