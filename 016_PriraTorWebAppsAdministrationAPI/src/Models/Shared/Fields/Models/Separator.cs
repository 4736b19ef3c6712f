/*
 * Separator field with an optional icon and optional information text.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class Separator : Field
{
    public new const string TypeId = "separator";

    public string? Icon { get; set; }
    public string? InformationText { get; set; }
}
