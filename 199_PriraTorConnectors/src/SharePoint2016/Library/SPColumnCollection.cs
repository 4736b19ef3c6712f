/*
 * Holds parsed SPColumn objects in list order and adds lookups over them: a copy that drops hidden
 * columns, and first-match searches by column ID or by decoded name.
 */
using System;
using System.Collections.ObjectModel;

using PriraTor.Connectors.SharePoint.Library;

namespace PriraTor.Connectors.SharePoint2016.Library
{
    /// 
    /// A collection of SPColumn type objects.
    /// 
    public class SPColumnCollection : Collection<SPColumn>
    {
        /// <summary>
        /// Nothing in this class changes it from true, so GetVisibleColumns leaves out every column
        /// whose IsHidden is true.
        /// </summary>
        private Boolean _hideHiddenItems = true;
        public SPColumnCollection() : base() { }
        public SPColumnCollection(SPColumn[] columns) : base(columns) { }

        public SPColumn[] GetVisibleColumns()
        {
            // Starts empty and grows by one slot per kept column, so collection order is kept and
            // an empty collection gives an empty array rather than null.
            SPColumn[] visibleColumns = new SPColumn[0];
            foreach (SPColumn col in this.Items)
            {
                if (!_hideHiddenItems || !col.IsHidden)
                {
                    Array.Resize(ref visibleColumns, visibleColumns.Length + 1);
                    visibleColumns[visibleColumns.GetUpperBound(0)] = col;
                }
            }
            return visibleColumns;
        }

        public SPColumn GetColumnByID(Guid column_id)
        {
            foreach (SPColumn col in this.Items)
            { 
                if (col.ID == column_id) return col; 
            }
            return null;
        }

        public SPColumn GetColumnByName(String name)
        {
            foreach (SPColumn col in this.Items)
            {
                // Case-sensitive match on the decoded Name across hidden columns too, unlike
                // SPContentType.GetColumnByName, which ignores case and searches visible columns
                // only.
                if (String.Compare(col.Name, name) == 0) return col;
            }
            return null;
        }
    }

}
