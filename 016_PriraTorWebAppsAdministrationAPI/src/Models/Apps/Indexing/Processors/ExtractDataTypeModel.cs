/*
 * Shapes that HTML data extraction reads: key-value pairs or a table.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;
public enum ExtractDataTypeModel
{
    HtmlKeyValuePair,
    HtmlTable
}
