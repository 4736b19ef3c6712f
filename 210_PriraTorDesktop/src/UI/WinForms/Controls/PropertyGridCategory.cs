/*
 * Marks a row as a category header with a label editor. The collection uses IsCategory to decide
 * where child rows are inserted.
 */
using PriraTor.Core.Common;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.UI.WinForms.Controls
{
    internal class PropertyGridCategory : PropertyGridPropertyBase
    {
        public PropertyGridCategory(string id, string parent_id)
            : base(id, parent_id)
        {
            IsCategory = true;
            Editor = PropertyEditors.Label;
        }
    }
}
