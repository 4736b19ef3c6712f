/*
 * Plain models for a category field's metadata and for a value assigned to a field, with the table
 * caption and row number that place it inside a table field.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.Therefore.Library.Models
{
    public class CategoryField
    {
        public object Source { get; set; }
        public ICategoryClient Parent { get; set; }
        public int ParentTableFieldNumber { get; set; }
        public string Caption { get; set; }
        public int FieldNo { get; set; }
        public string ColumnName { get; set; }
        public CategoryFieldTypes FieldType { get; set; }
        public bool Mandatory { get; set; }
        public int MaxLength { get; set; }

        public List<Keyword> GetKeywords()
        {
            // Returns null when no parent client is set; otherwise the parent loads this field's
            // active keywords, which requires Source to hold the COM field object.
            return Parent?.GetKeywords(this);
        }
    }

    public class CategoryFieldValue
    {
        public string TableCaption { get; set; }
        public int RowNumber { get; set; }
        public CategoryFieldRef FieldRef { get; set; }
        public CategoryFieldTypes FieldType { get; set; }
        public object FieldValue { get; set; }
    }
}
