/*
 * Output item with two boolean switches and a file name; TypeId returns the fixed Name constant.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems;

public class MetadataOutputItem : OutputItem
{
    public override string TypeId => Name;

    public const string Name = "PriraTor.OutputItem.Metadata";

    public bool History { get; set; }

    public bool Info { get; set; }

    public string FileName { get; set; }
}
