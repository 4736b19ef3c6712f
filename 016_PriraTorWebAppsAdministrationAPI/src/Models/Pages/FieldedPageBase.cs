/*
 * A page with fields, an empty Field array by default and a column count defaulting to 4.
 */
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

namespace PriraTor.WebApps.Administration.API.Models.Pages
{
    public class FieldedPageBase : PageBase
    {
        public Field[] Fields { get; set; } = new Field[0];

        public int ColumnCount { get; set; } = 4;
    }
}
