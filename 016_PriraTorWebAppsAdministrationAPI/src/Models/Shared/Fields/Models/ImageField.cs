
/*
 * Image field holding a UriData payload and its alternative text.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class ImageField : Field
{
    public new const string TypeId = "image";

    public UriData Data { get; set; }

    public string AltText { get; set; }
}
