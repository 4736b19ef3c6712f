/*
 * Holds a shared regex that finds an id.eq(...) clause, with or without quotes, and captures its
 * id value.
 */
using System.Text.RegularExpressions;


namespace PriraTor.Connectors.TalnoRel.Common
{
    public static class Constants
    {
        public static readonly Regex IdQueryPattern = new Regex("('|\")?id('|\")?.eq\\(('|\")?(?<id>[a-z0-9\\-]+)('|\")?\\)");
    }
}
