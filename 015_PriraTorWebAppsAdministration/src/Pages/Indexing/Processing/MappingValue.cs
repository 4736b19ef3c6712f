/*
 * Pairs a Source string with the Target string it maps to.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class MappingValue
    {
        public string Source { get; set; }
        public string Target { get; set; }
    }
}
