/*
 * Holds two lengths in inches; DeepClone is a plain field copy, which is complete since both are
 * doubles.
 */
namespace PriraTor.Configuration.Models
{
    public class KfiPanelDimensions
    {
        public KfiPanelDimensions DeepClone()
        {
            return ( KfiPanelDimensions ) MemberwiseClone();
        }

        public double LengthInInches { get; set; }
        public double WindowLengthInInches { get; set; }
    }
}
