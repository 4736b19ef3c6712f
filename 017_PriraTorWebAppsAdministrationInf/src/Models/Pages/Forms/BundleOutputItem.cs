/*
 * Output item with no settings of its own; only its fixed TypeId distinguishes it.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems;

public class BundleOutputItem : OutputItem
{
    public override string TypeId => Name;

    public const string Name = "PriraTor.OutputItem.Bundle";
}
