/*
 * Links one item property to a table column, with a data type and constraint text.
 */
using System;
using System.Text.Json.Serialization;

namespace PriraTor.RestSync.ImportExport.Models;

public class ItemPropertyColumnMapping
{
    public Guid Id { get; set; }
    public string ItemProperty { get; set; }
    public string ColumnName { get; set; }
    public string DataType { get; set; }
    public string Constraints { get; set; }
}
