/*
 * Recognises a date written in an unknown layout and turns it into a DateOnly filter value.
 * Execute hands a string to TryConvertDateUnknownFormat. That method strips ordinal suffixes and
 * splits the text into letter and digit runs with SplitDate. It then places year, month and day:
 * four-digit numbers and month names fix their own slots, and remaining ambiguity is settled from
 * the current culture's short date pattern. Input that is not a string primitive, or text that
 * cannot be read, is returned as it came.
 */
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Util.Filter.Data;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Filter.Methods;

public class AsVariableDateMethod : IFilterMethod
{
    private readonly ILog _logger = LogProvider.For<AsVariableDateMethod>();

    /// <summary>
    /// Matches a digit followed by optional spaces and an ordinal suffix in any case; replacing the
    /// match with the captured digit turns "21st" into "21" and "3 rd" into "3".
    /// </summary>
    private static readonly Regex _daySuffixPattern = new("(?:(\\d)) *(st|nd|rd|th)", RegexOptions.Compiled | RegexOptions.IgnoreCase);

    /// <summary>
    /// Filled on first use with the current culture's twelve abbreviated month names followed by
    /// the twelve full names, and MonthNumber depends on that order. Being static and filled only
    /// while empty, it keeps the culture of the first call.
    /// </summary>
    private static readonly List<string> _monthNames = new();
    /// <summary>
    /// Filled on first use by IsDayName with seven abbreviated weekday names followed by seven full
    /// ones, under the culture current at that call.
    /// </summary>
    private static readonly List<string> _dayNames = new();

    public string Name => "asVariableDate";

    public Task<IFilterData?> Execute(IFilterData? input = null, params IFilterData?[] args)
    {
        if (input is IFilterPrimitive<string> value && TryConvertDateUnknownFormat(value.Value, out var date))
        {
            return Task.FromResult((IFilterData?)new FilterPrimitive<DateOnly>("date", date.Value));
        }

        return Task.FromResult(input);
    }

    /// <summary>
    /// Returns 0, 1 or 2 as the year's slot among the three fields of the culture's short date
    /// pattern, found by comparing where the first 'y', 'm' and 'd' appear, ignoring case. For
    /// "M/d/yyyy" the y comes after both m and d, giving 2; for "yyyy-MM-dd" it precedes both,
    /// giving 0.
    /// </summary>
    private static int GetYearPositionFromShortDateFormat()
    {
        var shortDatePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
        if (shortDatePattern.IndexOf("y", StringComparison.InvariantCultureIgnoreCase) >
            shortDatePattern.IndexOf("m", StringComparison.InvariantCultureIgnoreCase))
            if (shortDatePattern.IndexOf("y", StringComparison.InvariantCultureIgnoreCase) >
                shortDatePattern.IndexOf("d", StringComparison.InvariantCultureIgnoreCase))
                return 2;
            else
                return 1;

        if (shortDatePattern.IndexOf("y", StringComparison.InvariantCultureIgnoreCase) >
            shortDatePattern.IndexOf("d", StringComparison.InvariantCultureIgnoreCase))
            return 1;
        return 0;
    }

    /// <summary>
    /// Same comparison for the day field: "M/d/yyyy" puts d after m but before y, giving 1, while
    /// "dd.MM.yyyy" puts d first, giving 0.
    /// </summary>
    private static int GetDayPositionFromShortDateFormat()
    {
        var shortDatePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
        if (shortDatePattern.IndexOf("d", StringComparison.InvariantCultureIgnoreCase) >
            shortDatePattern.IndexOf("m", StringComparison.InvariantCultureIgnoreCase))
            if (shortDatePattern.IndexOf("d", StringComparison.InvariantCultureIgnoreCase) >
                shortDatePattern.IndexOf("y", StringComparison.InvariantCultureIgnoreCase))
                return 2;
            else
                return 1;

        if (shortDatePattern.IndexOf("d", StringComparison.InvariantCultureIgnoreCase) >
            shortDatePattern.IndexOf("y", StringComparison.InvariantCultureIgnoreCase))
            return 1;
        return 0;
    }

    /// <summary>
    /// Exact parse against the current culture; a mismatch returns false instead of throwing.
    /// </summary>
    private static bool DateFromNativeFormat(string value, string format, out DateOnly result) =>
        DateOnly.TryParseExact(value, format, CultureInfo.CurrentCulture, DateTimeStyles.None, out result);

    /// <summary>
    /// Expands a two-character year through the calendar's two-digit-year rule by parsing it inside
    /// a fixed dummy date; with a cutoff of 2049, "24" becomes "2024" and "75" becomes "1975". Any
    /// other length, or a failed parse, comes back unchanged so the caller's int.TryParse decides.
    /// </summary>
    private static string Get4DigitYear(string year_value)
    {
        if (year_value.Length == 2)
        {
            var test_date = "01/01/" + year_value;
            const string format = "dd'/'MM'/'yy";
            if (DateFromNativeFormat(test_date, format, out var date))
                return date.Year.ToString();
        }

        return year_value;
    }

    /// <summary>
    /// Breaks the text into runs of letters or digits; any other character ends the current run,
    /// and so does a switch between letters and digits. A digit run in the second part is cut after
    /// two digits, so "Jan1524" gives Jan, 15 and 24.
    /// </summary>
    private static List<string> SplitDate(string value)
    {
        var stringList = new List<string>();
        var startNewPart = false;
        var lastWasDigit = false;
        foreach (var ch in value)
        {
            bool isDigit = char.IsDigit(ch);
            bool isLetter = char.IsLetter(ch);
            if (isDigit || isLetter)
            {
                if (stringList.Count == 0 || startNewPart)
                    stringList.Add(ch.ToString());
                else if (isDigit != lastWasDigit)
                    stringList.Add(ch.ToString());
                else
                    stringList[stringList.Count - 1] = stringList.Last() + ch;
                // This is the two-digit cut for the second part: "12/2024" splits into 12, 20 and
                // 24 because the character after "20" is forced into a new part.
                if (lastWasDigit && isDigit && stringList.Count == 2)
                    startNewPart = true;
                else
                    startNewPart = false;
                lastWasDigit = isDigit;
            }
            else
            {
                // Separators are never kept; clearing lastWasDigit means the next digit always
                // opens a fresh part.
                startNewPart = true;
                lastWasDigit = false;
            }
        }

        // A lone 6- or 8-digit number is cut into 2, 2 and the remaining digits, so "150324"
        // becomes 15, 03 and 24.
        if (stringList.Count == 1)
        {
            if (stringList[0].Length == 6 || stringList[0].Length == 8)
            {
                if (int.TryParse(stringList[0], out var result))
                {
                    stringList.Add(stringList[0].Substring(2, 2));
                    stringList.Add(stringList[0].Substring(4));
                    stringList[0] = stringList[0].Substring(0, 2);
                    // If the four-digit last piece lies outside 1900 to 100 years past the current
                    // year, while the first two pieces together lie inside that range, the number
                    // is regrouped year-first: "20240315" first splits into 20, 24 and 0315, then
                    // becomes 2024, 03 and 15.
                    if (stringList[2].Length == 4)
                    {
                        var maxValue = DateTime.Now.Year + 100;
                        if (int.Parse(stringList[2]) < 1900 || int.Parse(stringList[2]) > maxValue)
                            if (int.Parse(stringList[0] + stringList[1]) >= 1900 &&
                                int.Parse(stringList[0] + stringList[1]) <= maxValue)
                            {
                                stringList[0] = stringList[0] + stringList[1];
                                stringList[1] = stringList[2].Substring(0, 2);
                                stringList[2] = stringList[2].Substring(2);
                            }
                    }
                }
            }
        }

        return stringList;
    }

    /// <summary>
    /// Matches the culture's abbreviated and full weekday names, ignoring case; 1 to 7 January 2000
    /// are seven consecutive days, so each weekday appears once in each form.
    /// </summary>
    private static bool IsDayName(string value)
    {
        if (_dayNames.Count == 0)
        {
            _dayNames.AddRange(System.Linq.Enumerable.Range(1, 7).Select(d => new DateOnly(2000, 01, d).ToString("ddd")));
            _dayNames.AddRange(System.Linq.Enumerable.Range(1, 7).Select(d => new DateOnly(2000, 01, d).ToString("dddd")));
        }
        return _dayNames.Any(day => day.Equals(value, StringComparison.CurrentCultureIgnoreCase));
    }

    /// <summary>
    /// Returns 1 to 12 for a month name in abbreviated or full form, or -1 when nothing matches.
    /// Indexes 0 to 11 hold abbreviations and 12 to 23 full names, so "Sep" at 8 and "September" at
    /// 20 both give 9. A name that is the same in both forms is found among the abbreviations
    /// first.
    /// </summary>
    private static int MonthNumber(string value)
    {
        if (_monthNames.Count == 0)
        {
            _monthNames.AddRange(System.Linq.Enumerable.Range(1, 12).Select(m => new DateOnly(2000, m, 1).ToString("MMM")));
            _monthNames.AddRange(System.Linq.Enumerable.Range(1, 12).Select(m => new DateOnly(2000, m, 1).ToString("MMMM")));
        }

        var idx = _monthNames.FindIndex(month => month.Equals(value, StringComparison.CurrentCultureIgnoreCase));
        if (idx > 11)
            return idx - 11;
        if (idx >= 0)
            return idx + 1;
        return idx;
    }

    /// <summary>
    /// Returns true only when all three fields are positive and form a real date. Any exception,
    /// including DateOnly rejecting 31 February or a month of 13, is logged and turned into false.
    /// </summary>
    private bool TryConvertDateUnknownFormat(string value, [MaybeNullWhen(false)] out DateOnly? date)
    {
        date = null;
        try
        {
            int year = -1;
            int month = -1;
            int day = -1;

            int year_position = -1;
            int month_position = -1;
            int day_position = -1;

            // Suffixes go before splitting so "21st" yields one numeric part instead of a number
            // and a word.
            value = _daySuffixPattern.Replace(value.Trim(), "$1");

            var dateParts = SplitDate(value);
            // Extra parts can come from a weekday, as in "Monday 5 March 2024"; weekday names are
            // dropped and only the first three remaining parts are kept.
            if (dateParts.Count > 3)
            {
                dateParts = dateParts.Where(part => !IsDayName(part)).Take(3).ToList();
            }

            // Any count other than three leaves the fields at -1 and ends in false.
            if (dateParts.Count == 3)
            {
                for (var i = 0; i < dateParts.Count; i++)
                {
                    if (int.TryParse(dateParts[i], out var result))
                    {
                        // One- or two-digit numbers stay ambiguous for now, a four-digit number is
                        // the year, and any other length rejects the whole text.
                        switch (dateParts[i].Length)
                        {
                            case 1:
                            case 2:
                                continue;
                            case 4:
                                year = int.Parse(dateParts[i]);
                                year_position = i;
                                continue;
                            default:
                                return false;
                        }
                    }

                    // A non-numeric part must be a month name; any other word rejects the text.
                    month = MonthNumber(dateParts[i]);
                    if (month > 0)
                        month_position = i;
                    else
                        return false;
                }

                // If the year is still unknown, then guess.
                if (year_position < 0)
                {
                    // If the culture's year slot already holds a month name, the year moves to a
                    // free slot. For "15 Mar 24" under "M/d/yyyy", slot 2 is free and "24" is read
                    // as 2024.
                    year_position = GetYearPositionFromShortDateFormat();
                    if (year_position == month_position)
                        switch (month_position)
                        {
                            case 0:
                            case 2:
                                year_position = 1;
                                break;
                            case 1:
                                year_position = 2;
                                break;
                        }

                    if (!int.TryParse(Get4DigitYear(dateParts[year_position]), out year))
                    {
                        year_position = -1;
                        return false;
                    }
                }

                // If we know the year position then try to figure out day from remaining positions.
                if (year_position > -1)
                {
                    // With a named month, the one remaining slot is the day. Otherwise only a
                    // value above 12 is taken as a day, since it cannot be a month: "25/03/2024"
                    // takes 25 at slot 0.
                    for (var i = 0; i < dateParts.Count && day_position < 0; i++)
                        if (i != month_position && i != year_position)
                        {
                            if (month_position > -1)
                            {
                                day = int.Parse(dateParts[i]);
                                day_position = i;
                            }
                            else if (int.Parse(dateParts[i]) > 12)
                            {
                                day = int.Parse(dateParts[i]);
                                day_position = i;
                            }
                        }

                    // If we've still not managed to find the day then use our knowledge of the default culture to try and figure it out
                    if (day_position < 0 && month_position < 0)
                    {
                        // Both remaining numbers are 12 or below, so the culture decides:
                        // "03/04/2024" under "M/d/yyyy" gives the day slot 1, read as 4 March. A
                        // day slot that falls on the year moves to slot 2, or to slot 1 when the
                        // year is last.
                        day_position = GetDayPositionFromShortDateFormat();
                        if (day_position == year_position)
                            switch (year_position)
                            {
                                case 0:
                                    day_position = 2;
                                    break;
                                case 1:
                                    day_position = 2;
                                    break;
                                case 2:
                                    day_position = 1;
                                    break;
                            }

                        // The fallback keeps only the digits of the part; if that still fails, a
                        // day of 0 makes the final check reject the text.
                        if (!int.TryParse(dateParts[day_position], out day) &&
                            !int.TryParse(Regex.Replace(dateParts[day_position], "[^0-9]", ""), out day))
                        {
                            day = 0;
                        }
                    }

                    // The slot that is neither day nor year becomes the month number; a value
                    // above 12 passes here but makes the DateOnly constructor throw, which ends in
                    // false.
                    if (day_position > -1 && month_position < 0)
                        for (var i = 0; i < dateParts.Count && month_position < 0; i++)
                            if (i != day_position && i != year_position)
                            {
                                month = int.Parse(dateParts[i]);
                                month_position = i;
                            }
                }
            }

            if (year > 0 && month > 0 && day > 0)
            {
                date = new DateOnly(year, month, day);
                return true;
            }
            return false;
        }
        catch (Exception ex)
        {
            // The full exception text is logged at error level; Execute then passes its input
            // through unchanged.
            _logger.Error(ex, ex.ToString());
            return false;
        }
    }
}
