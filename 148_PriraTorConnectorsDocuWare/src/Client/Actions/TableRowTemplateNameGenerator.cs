/*
 * Builds a row template name by appending "_ROW" to a table field name, so "Items" gives
 * "Items_ROW".
 */
namespace PriraTor.Connectors.DocuWare.Client.Actions
{
    internal class TableRowTemplateNameGenerator
    {
        private const string SUFFIX = "_ROW";
        
        public string Generate(string table_field_name)
        {
            return table_field_name + SUFFIX;
        }

    }
}
