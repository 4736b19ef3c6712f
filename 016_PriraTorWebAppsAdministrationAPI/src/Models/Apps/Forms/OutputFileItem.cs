/*
 * Base for output items; each subclass supplies the type id that OutputFileItemConverter switches
 * on.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Forms;

public abstract class OutputFileItem
{
    public abstract string TypeId { get; }
}
