namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Replaces IsDataSource on GridInputDocumentConfiguration with a more
    /// descriptive extension method for the enum. 
    /// </summary>
    public static class GridTypesExtensions
    {
        /// <summary>
        /// Whether or the enum represents a database.
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static bool IsDataSource(this GridTypes source)
        {
            // Every grid type other than these four, including the Ocr default, counts as not a
            // data source. So ColumnDisplayName ignores DisplayName for those types.
            return source == GridTypes.SQL || source == GridTypes.KfiConnector || 
                source == GridTypes.AlternativeConnector || source == GridTypes.XML;
        }
    }    
}
