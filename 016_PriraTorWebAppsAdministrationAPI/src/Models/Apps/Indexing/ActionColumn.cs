/*
 * Custom column whose Type is "action", carrying an optional Action string.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing;

public class ActionColumn : CustomColumn
{
    public string? Action { get; set; }
    public override string Type => "action";
}
