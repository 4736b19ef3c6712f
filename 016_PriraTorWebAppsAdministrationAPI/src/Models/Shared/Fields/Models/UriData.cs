namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

/// <summary>
/// The picture of an image field as sent by the client; the field converters don't map it (the image is
/// stored apart from the field), so it carries no members yet.
/// </summary>
public class UriData
{
}
