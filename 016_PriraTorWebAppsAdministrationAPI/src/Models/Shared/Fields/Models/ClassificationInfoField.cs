/*
 * Field subtype with no settings of its own, matched by the "classificationInfo" type value.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class ClassificationInfoField : Field
{
    public new const string TypeId = "classificationInfo";
}
