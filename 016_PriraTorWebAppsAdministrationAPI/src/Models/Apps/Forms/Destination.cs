namespace PriraTor.WebApps.Administration.API.Models.Apps.Forms;

/// <summary>
/// Base of form output destinations; TypeId is the discriminator of each destination type.
/// </summary>
public abstract class Destination
{
    public abstract string TypeId { get; }
}
