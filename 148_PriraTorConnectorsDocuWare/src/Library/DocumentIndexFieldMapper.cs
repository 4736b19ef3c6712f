/*
 * Converts cabinet field values into DocuWare DocumentIndexField objects. Map dispatches on the
 * runtime type of the value. Table values are built row by row, and every cell and every plain
 * value goes through MapPrimitive, which picks the typed Create overload from the field's Type. An
 * unsupported value shape or field type throws NotSupportedException.
 */
using DocuWare.Platform.ServerClient;
using PriraTor.Connectors.DocuWare.Library.Models;
using System;
using System.Linq;

namespace PriraTor.Connectors.DocuWare.Library
{
    internal class DocumentIndexFieldMapper
    {
        public DocumentIndexField Map(ICabinetFieldValue field)
        {
            return field switch
            {
                CabinetTableFieldValue table => MapTable(table),
                CabinetPrimitiveFieldValue primitive => MapPrimitive(primitive),
                _ => throw new NotSupportedException($"Cabinet field type '{field.GetType().Name}' is not supported")
            };
        }

        private static DocumentIndexField MapTable(CabinetTableFieldValue table)
        {
            var field = new DocumentIndexField { FieldName = table.FieldName };
            // Tags which choice Item holds, so the DocumentIndexFieldTable assigned below is read
            // as a table.
            field.ItemElementName = ItemChoiceType.Table;
            field.Item = new DocumentIndexFieldTable
            {
                Row = table.Rows.Select(MapRow).ToList()
            };
            return field;
        }

        private static DocumentIndexFieldTableRow MapRow(CabinetTableRowValue row)
        {
            return new DocumentIndexFieldTableRow()
            {
                ColumnValue = row.Columns.Select(MapPrimitive).ToList()
            };
        }

        private static DocumentIndexField MapPrimitive(CabinetPrimitiveFieldValue field)
        {
            // The casts unbox FieldValue rather than convert it, so a Numeric field holding a
            // boxed int or a string throws InvalidCastException.
            return field.Type switch
            {
                CabinetFieldTypes.DateTime => DocumentIndexField.Create(field.FieldName, (DateTime)field.FieldValue),
                CabinetFieldTypes.Numeric => DocumentIndexField.Create(field.FieldName, (decimal)field.FieldValue),
                CabinetFieldTypes.String => DocumentIndexField.Create(field.FieldName, (string)field.FieldValue),
                _ => throw new NotSupportedException($"Field value type '{field.Type}' is not supported")
            };
        }
    }
}
