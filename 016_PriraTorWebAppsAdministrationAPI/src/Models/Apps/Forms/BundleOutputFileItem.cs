/*
 * Output item with no settings of its own, known only by its type id.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Forms;

public sealed class BundleOutputFileItem : OutputFileItem
{
    public override string TypeId => "PriraTor.OutputItem.Bundle";
}
