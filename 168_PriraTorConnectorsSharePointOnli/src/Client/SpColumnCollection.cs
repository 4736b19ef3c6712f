using System.Collections.ObjectModel;
using System.Linq;

namespace PriraTor.Connectors.SharePointOnline.Client;

/// <summary>
/// The columns of a content type (written for the build in the form of the SharePoint 2016 library's column
/// collection: SpContentType fills it and reads its visible columns).
/// </summary>
public class SpColumnCollection : Collection<SpColumn>
{
    public SpColumnCollection()
    {
    }

    public SpColumnCollection(IList<SpColumn> columns) : base(columns)
    {
    }

    public SpColumn[] GetVisibleColumns() => Items.Where(column => !column.IsHidden).ToArray();
}
