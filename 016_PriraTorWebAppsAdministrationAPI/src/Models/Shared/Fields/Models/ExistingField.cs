namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class ExistingField : Field
{
    public new const string TypeId = "existing";

    /// <summary>
    /// If not blank extra css classes
    /// </summary>
    public string CustomCss { get; set; }
}
