using System;

namespace PriraTor.Configuration.Models;

/// <summary>
/// This class is used in conjunction with an IndexField to determine what type of data filed expects and if that data
/// should be validated.
/// </summary>
public class CurrencyCellFormat : ICellFormat
{
    public static string DataTypeName { get; } = "Currency";
    public string Name { get; } = DataTypeName;
    public CellFormatTypes DataType { get; } = CellFormatTypes.CurrencyFormat;
    public bool IsNumeric { get; } = true;

    /// <summary>
    /// Zero is allowed and selects the whole-units pattern. Negative values throw.
    /// </summary>
    public CurrencyCellFormat(int decimal_places)
    {
        if (decimal_places < 0)
            throw new ArgumentException("decimal_places must be zero or greater", nameof(decimal_places));

        // The pattern accepts either comma thousands with a dot decimal or dot thousands with a
        // comma decimal, with an optional dollar or pound sign. With 2 places, "$1,234.56" and
        // "1.234,56" both match, but "1,234.5" does not.
        ValidationRegex = decimal_places > 0
            ?
            // Properly formatted US or European currency with exactly the specified number of decimal places
            $@"^\(?([$£] *)?\d+(,\d\d\d)*\.\d{{{decimal_places}}}\)$|^\(?([$£] *)?\d+(\.\d\d\d)*,\d{{{
                decimal_places
            }}}\)$|^[+-]?([$£] *)?\d+(,\d\d\d)*\.\d{{{decimal_places}}}$|^[+-]?([$£] *)?\d+(\.\d\d\d)*,\d{{{
                decimal_places
            }}}$"
            : // Dollars and cents with US or European separators, or dollars only with US or European separators
            @"^\(?([$£] *)?\d+(,\d\d\d)*\)$|^\(?([$£] *)?\d+(\.\d\d\d)*\)$|^[+-]?([$£] *)?\d+(,\d\d\d)*$|^[+-]?([$£] *)?\d+(\.\d\d\d)*$";

        DecimalPlaces = decimal_places;
    }

    public string ValidationRegex { get; }
    public int DecimalPlaces { get; }

    public bool ValueEquals(ICellFormat cell_format)
    {
        // The type and DecimalPlaces checks matter because the regex alone already encodes the
        // number of places. Two currency formats with the same places are therefore equal.
        return CellFormatCoreComparer.ValuesAreEqual(this, cell_format)
            && cell_format is CurrencyCellFormat cf
            && DecimalPlaces == cf.DecimalPlaces;
    }

    /// <summary>
    /// Any format that is not currency, including null, yields 2.
    /// </summary>
    public static int ExtractDecimalPlacesOrDefault(ICellFormat cell_format)
    {
        const int default_places = 2;

        return cell_format is not CurrencyCellFormat ccf ? default_places : ccf.DecimalPlaces;
    }
}
