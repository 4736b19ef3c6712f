/*
 * Holds the default category that the output form reads and edits.
 */
namespace PriraTor.Connectors.Therefore.Common
{
    public class OutputFormSettings
    {
        public string DefaultCategory { get; set; }
    }
}
