/*
 * Adds nothing to ItemDateConstraintModel; its own type gets its own AutoMapper map.
 */
namespace PriraTor.WebApps.Administration.API.Models.Reporting.Configuration.Contraints;

public class InQueueSinceConstraintModel : ItemDateConstraintModel
{
}
