/*
 * Holds one condition as three strings: an input, an operator and a target.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public class ConditionCheck
    {
        public string Input { get; set; }
        public string Operator { get; set; }
        public string Target { get; set; }
    }
}
