namespace PriraTor.Configuration.Models;

/// <summary>
/// This class is used in conjunction with an IndexField to determine what type of data filed expects and if that data
/// should be validated.
/// </summary>
public class DateCellFormat : ICellFormat
{
    public static string DataTypeName { get; } = "Date";
    public string Name { get; } = DataTypeName;
    public CellFormatTypes DataType { get; } = CellFormatTypes.DateFormat;

    /// <summary>
    /// _validationRegex is declared below, but static fields initialise before any instance, so
    /// this value is always the full pattern.
    /// </summary>
    public string ValidationRegex { get; } = _validationRegex;

    // This regex should match dates of the form 30/03/2009 30-03-2009 30/3/2009 30-3-2009 30/3/09 30-3-09 30/03/09
    // 30-03-09 and more. Also matches month names, eg 30-Mar-2009, and American dates, eg 03/30/2009.
    private static readonly string _validationRegex = @"^"
        +   // Any number from 01 to 31 ...
            @"([12]\d|3[01]|0[1-9])"
        + // Any number from 01 to 12 ...
            @"(1[012]|0[1-9])"
        + // A four digit year, or a two digit year (optionally prepended with ')
            @"(\d{4}|'?\d{2})"
        + // OR ...
            @"$|^"
        +   // Any number from 01 to 12 ...
            @"(1[012]|0[1-9])"
        + // Any number from 01 to 31 ...
            @"([12]\d|3[01]|0[1-9])"
        + // A four digit year, or a two digit year (optionally prepended with ')
            @"(\d{4}|'?\d{2})"
        + // OR ...
            @"$|^"
        + // A number from 01 to 31...
            // Followed with an optional st nd rd th
            // Followed with an optional space / - \ . and more
            // Followed with a number from 01 to 12 or a month name
            // Followed with an optional space / - \ . and more
            // Followed with a four digit year, or a two digit year
            @"([12]\d|3[01]|0?[1-9]) ?(st|nd|rd|th)?( ?[-/\\\. ] ?)"
        + @"(1[012]|0?[1-9]|Jan[a-z]*|Feb[a-z]*|Mar[a-z]*|Apr[a-z]*|May|June?"
        + @"|July?|Aug[a-z]*|Sep[a-z]*|Oct[a-z]*|Nov[a-z]*|Dec[a-z]*)"
        + @"( ?[-/\\\., ] ?)"
        + @"(\d{4}|'?\d{2})$"
        + // OR ...
            @"|^"
        + // A number from 01 to 12 or a month name
            // Followed with an optional space / - \ . and more
            // Followed with a number from 01 to 31...
            // Followed with an optional st nd rd th
            // Followed with an optional space / - \ . and more
            // Followed with a four digit year, or a two digit year
            @"(1[012]|0?[1-9]|Jan[a-z]*|Feb[a-z]*|Mar[a-z]*|Apr[a-z]*|May|June?"
        + @"|July?|Aug[a-z]*|Sep[a-z]*|Oct[a-z]*|Nov[a-z]*|Dec[a-z]*)"
        + @"( ?[-/\\\., ] ?)"
        + @"([12]\d|3[01]|0?[1-9]),? ?(st|nd|rd|th)?( ?[-/\\\. ] ?)"
        + @"(\d{4}|'?\d{2})$";

    /// <summary>
    /// This instance is shared, which works because every property is read-only.
    /// </summary>
    public static DateCellFormat SharedInstance { get; } = new();

    /// <summary>
    /// This is never set, so dates are always treated as non-numeric.
    /// </summary>
    public bool IsNumeric { get; }
    public bool ValueEquals(ICellFormat cell_format) => CellFormatCoreComparer.ValuesAreEqual(this, cell_format);
}
