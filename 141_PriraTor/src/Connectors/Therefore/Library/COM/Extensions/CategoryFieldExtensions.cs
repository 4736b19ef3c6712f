/*
 * Converts an API category field into the connector's CategoryField model. It copies the caption,
 * column name, field number, mandatory flag, length and owning table number, and maps the API
 * field type to a CategoryFieldTypes value through a local function. The optional parent is stored
 * as given and stays null when it is omitted.
 */
using System;
using PriraTor.Connectors.Therefore.Library.Models;
using Therefore.API;

namespace PriraTor.Connectors.Therefore.Library.COM.Extensions
{
    public static class CategoryFieldExtensions
    {
        public static CategoryField MakeCategoryField(this TheCategoryField field, ICategoryClient parent = null)
        {
            // GetFieldType is a local function declared after the return, so it can run inside
            // this initialiser and read the captured field.
            return new CategoryField()
            {
                Source = field,
                Parent = parent,
                FieldType = GetFieldType(),
                Caption = field.Caption,
                ColumnName = field.ColName,
                FieldNo = field.FieldNo,
                Mandatory = field.Mandatory,
                MaxLength = field.Length,
                ParentTableFieldNumber = field.BelongsToTable
            };

            CategoryFieldTypes GetFieldType()
            {
                switch (field.FieldType)
                {
                    case TheCategoryFieldType.CustomField:
                        // The single-keyword flag is checked first, so a field with both flags set
                        // maps to SingleKeyword, and a custom field with neither flag maps to
                        // Custom.
                        if (field.IsSingleKeyword)
                        {
                            return CategoryFieldTypes.SingleKeyword;
                        }
                        if (field.IsMultipleKeyword)
                        {
                            return CategoryFieldTypes.MultipleKeyword;
                        }
                        return CategoryFieldTypes.Custom;
                    case TheCategoryFieldType.DateField:
                        return CategoryFieldTypes.Date;
                    case TheCategoryFieldType.IntField:
                        return CategoryFieldTypes.Integer;
                    case TheCategoryFieldType.LabelField:
                        return CategoryFieldTypes.Label;
                    case TheCategoryFieldType.LogicalField:
                        return CategoryFieldTypes.Boolean;
                    case TheCategoryFieldType.MoneyField:
                        return CategoryFieldTypes.Currency;
                    case TheCategoryFieldType.NumericCounter:
                        return CategoryFieldTypes.NumericCounter;
                    case TheCategoryFieldType.StringField:
                        return CategoryFieldTypes.String;
                    case TheCategoryFieldType.TableField:
                        return CategoryFieldTypes.Table;
                    case TheCategoryFieldType.TextCounter:
                        return CategoryFieldTypes.TextCounter;
                    // Any field type not listed above also maps to Custom, so the conversion never
                    // throws on an unknown type.
                    default:
                        return CategoryFieldTypes.Custom;
                }
            }
        }

    }
}
