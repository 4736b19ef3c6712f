/*
 * Holds the settings for validating a found value: its data type, optional date and numeric
 * bounds, a custom regex, a business number type, required substrings, and confidence, length and
 * height limits. Because it is a struct of public fields, each copy can be changed independently.
 */
using PriraTor.Configuration.Models;


namespace PriraTor.Discovery;

public struct ValidationOptions
{
    public TargetWordDataTypes DataType;
    public DateTime? DateRangeMinimum;
    public DateTime? DateRangeMaximum;
    public decimal? NumericRangeMinimum;
    public decimal? NumericRangeMaximum;
    public string? CustomRegex;
    public BusinessNumberValidationTypes BusinessNumberType;
    public string[]? MustContain;
    public int MinimumConfidence;
    public int MinimumLength;
    public int MaximumLength;
    public int MinimumHeight;
    public int MaximumHeight;
}
