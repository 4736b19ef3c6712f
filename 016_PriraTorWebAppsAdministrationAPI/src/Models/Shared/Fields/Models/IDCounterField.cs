/*
 * Field that names an ID counter and holds a value as a string; the counter name starts empty
 * rather than null.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class IDCounterField : Field
{
    public new const string TypeId = "idCounter";

    public string IDCounterName { get; set; } = "";

    public string Value { get; set; }
}
