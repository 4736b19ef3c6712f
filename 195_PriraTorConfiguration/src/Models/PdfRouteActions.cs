/*
 * Holds the rule names to apply for four PDF outcomes, each empty by default; since every member
 * is a string, MemberwiseClone already yields an independent copy.
 */
namespace PriraTor.Configuration.Models
{
    public class PdfRouteActions
    {
        public PdfRouteActions DeepClone()
        {
            PdfRouteActions clone = (PdfRouteActions)MemberwiseClone();            

            return clone;
        }


        public string RuleWhenRequiresOcr { get; set; } = string.Empty;
        public string RuleWhenAlreadyHasText { get; set; } = string.Empty;
        public string RuleWhenPasswordProtected { get; set; } = string.Empty;
        public string RuleWhenHasError { get; set; } = string.Empty;
    }
}
