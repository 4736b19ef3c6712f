/*
 * Carries a calculation's outcome: a success flag and the formatted result text.
 */
namespace PriraTor.Text
{
    public class CalculationResult
    {
        public bool Success { get; set; }
        public string Value { get; set; }
    }
}
