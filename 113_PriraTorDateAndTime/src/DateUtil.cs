/*
 * Converts between date strings and DateTime values using the current culture. A user-style format
 * with upper-case letters, N for minutes and AM/PM markers is rewritten into a .NET custom pattern
 * by DateFormatToNative, and both the format-based parse and the auto-complete routine depend on
 * it. ConvertDateUnknownFormat splits free text into tokens with SplitDate and sorts them into
 * year, month name and undecided numbers. It then uses the order of year and day in the culture's
 * short date pattern to settle the rest. Month and weekday names are cached in static collections
 * filled on first use, and small helpers pick a likely file creation date and the earlier or later
 * of two dates.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.Primitives.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.DateAndTime
{
    /// <summary>
    /// Holds no state apart from the name caches, which are filled from whatever culture is current
    /// at their first use and are not rebuilt afterwards.
    /// </summary>
    public static class DateUtil
    {
        /// <summary>
        /// Matches AM/PM or AMPM in any letter case, so either one becomes the 'tt' designator.
        /// </summary>
        private static readonly Regex _amPmPattern =
            new Regex("AM/?PM", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// Upper-case M or MM counts as minutes when an hour letter comes before it with no month,
        /// minute, day or year letter in between, or when a seconds 's' follows it. For example,
        /// the MM in 'hh:MM:ss' becomes 'mm'. This runs after S has been lowered, so a lower-case
        /// 's' is enough for the lookahead.
        /// </summary>
        private static readonly Regex _upperMinutePattern =
            new Regex(@"(?<=[Hh][^Mmdy]*)MM?|MM?(?=[^Mmdys]*s)", RegexOptions.Compiled);
        /// <summary>
        /// Lower-case m runs count as the month when they are three or four letters long (the name
        /// forms), or when only characters such as '/', '-' or spaces separate them from a day or
        /// year letter. For example, 'dd/mm/yyyy' becomes 'dd/MM/yyyy'.
        /// </summary>
        private static readonly Regex _lowerMonthPattern =
            new Regex(@"mmmm?|(?<=[dy][^MmHhdys]*)mm?|mm?(?=[^MmHsdys]*[dy])", RegexOptions.Compiled);

        /// <summary>
        /// Captures the digit before an ordinal suffix, optionally followed by spaces, so replacing
        /// with $1 turns '3rd' into '3' and '21 st' into '21'.
        /// </summary>
        private static readonly Regex _daySuffixPattern = new Regex(@"(?:(\d)) *(st|nd|rd|th)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// Weekday names used by IsDayName, filled once from the culture current at the first call
        /// and compared ignoring case.
        /// </summary>
        private static readonly HashSet<string> _dayNames = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
        /// <summary>
        /// Month names mapped to month numbers for MonthNumber, filled in the same lazy way.
        /// </summary>
        private static readonly Dictionary<string, int> _monthNames = new Dictionary<string, int>(StringComparer.CurrentCultureIgnoreCase);

        /// <summary>
        /// Returns the index, from 0 to 2, of the year among the three date parts of the current
        /// short date pattern, found by comparing where the first y, m and d occur. The comparison
        /// ignores case, so 'M' counts as m. For 'dd/MM/yyyy' the y comes after both m and d and
        /// gives 2; for 'yyyy-MM-dd' it comes before both and gives 0.
        /// </summary>
        public static int GetYearPositionFromShortDateFormat()
        {
            var short_date_format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            if (short_date_format.IndexOf("y", StringComparison.InvariantCultureIgnoreCase) >
                short_date_format.IndexOf("m", StringComparison.InvariantCultureIgnoreCase))
            {
                return short_date_format.IndexOf("y", StringComparison.InvariantCultureIgnoreCase) >
                       short_date_format.IndexOf("d", StringComparison.InvariantCultureIgnoreCase)
                    ? 2
                    : 1;
            }

            return short_date_format.IndexOf("y", StringComparison.InvariantCultureIgnoreCase) >
                short_date_format.IndexOf("d", StringComparison.InvariantCultureIgnoreCase)
                    ? 1
                    : 0;
        }

        /// <summary>
        /// Uses the same ranking as the year method, applied to the first d: 'M/d/yyyy' puts d
        /// after m but before y, so it yields 1.
        /// </summary>
        public static int GetDayPositionFromShortDateFormat()
        {
            var short_date_format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            if (short_date_format.IndexOf("d", StringComparison.InvariantCultureIgnoreCase) >
                short_date_format.IndexOf("m", StringComparison.InvariantCultureIgnoreCase))
            {
                return short_date_format.IndexOf("d", StringComparison.InvariantCultureIgnoreCase) >
                       short_date_format.IndexOf("y", StringComparison.InvariantCultureIgnoreCase)
                    ? 2
                    : 1;
            }

            return short_date_format.IndexOf("d", StringComparison.InvariantCultureIgnoreCase) >
                short_date_format.IndexOf("y", StringComparison.InvariantCultureIgnoreCase)
                    ? 1
                    : 0;
        }

        /// <summary>
        /// Determines the creation date of a file.  Because different file systems
        /// handle file dates differently, sometimes the CreatedTime will contain a date that 
        /// did not seem to be logical.  This function compares the creation date with
        /// the modified time and uses the earliest one, unless it is before 1 Jan 1980.
        /// </summary>
        private static DateTime DetermineCreationDate(DateTime date_created, DateTime date_modified, ILogger logger)
        {
            try
            {
                var possible_date = DateMin(date_created, date_modified);

                // Example: created 1970 and last written 2005 gives a minimum before the 1980
                // cutoff, so 2005 is returned; created 2010 and written 2008 returns 2008.
                return possible_date < new DateTime(1980, 1, 1)
                           ? DateMax(date_created, date_modified)
                           : possible_date;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }

            return date_created;
        }

        public static DateTime GetFileCreationDate(FileInfo file, ILogger logger)
        {
            // FileInfo reports both times in local time, so the comparison is made in local time.
            return DetermineCreationDate(file.CreationTime, file.LastWriteTime, logger);
        }

        public static bool DateFromNativeFormat(string value, string format, out DateTime result)
        {
            // No DateTimeStyles flags are set, so leading or trailing whitespace or any deviation
            // from the pattern makes the parse return false instead of throwing.
            return DateTime.TryParseExact(
                        value, format, 
                        CultureInfo.CurrentCulture,
                        DateTimeStyles.None, 
                        out result);
        }

        public static bool DateMatchesFormat(this string value, string format)
        {
            // Throws away the parsed value; as an extension method it serves as a quick check that
            // a string fits a user-style format.
            return DateFromFormat(value, format, out _);
        }

        public static bool DateFromFormat(string value, string format, out DateTime result)
        {
            // The conversion can throw, for example on a null format, and any such exception
            // becomes a false result with a default date.
            try
            {
                format = DateFormatToNative(format);
                return DateTime.TryParseExact(
                    value, format, 
                    CultureInfo.CurrentCulture,
                    DateTimeStyles.None, 
                    out result);
            }
            catch (Exception)
            {
                result = default(DateTime);
                return false;
            }
        }

        /// <summary>
        /// Rewrites a format that uses upper-case letters, A/P or AM/PM markers and N for minutes
        /// into a .NET custom pattern. The order matters. The markers become 't' first so the next
        /// test can choose 12-hour 'h' or 24-hour 'H'. D, Y and S are lowered before the M handling
        /// because both M patterns look for d, y and s. Traced: 'DD/MM/YYYY HH:NN' gives
        /// 'dd/MM/yyyy HH:mm', and 'hh:MM:SS AM/PM' gives 'hh:mm:ss tt'.
        /// </summary>
        public static string DateFormatToNative(string format)
        {
            // Handle AM/PM designators: 'A/P' -> 't', 'AM/PM' -> 'tt'
            if (format.Contains("A", StringComparison.CurrentCultureIgnoreCase))
            {
                // Remove slash
                format = format.Replace("A/P", "t", StringComparison.CurrentCultureIgnoreCase);

                // Convert String value into single Time Designator for AM and PM
                format = _amPmPattern.Replace(format, "tt");
            }

            // Convert 24 hour format into native single character symbols
            if (format.Contains('t'))
                format = format.Replace('H', 'h');
            else
                format = format.Replace('h', 'H');

            // Convert day number into native single character symbols
            format = format.Replace('D', 'd');

            format = format.Replace('Y', 'y');

            format = format.Replace('S', 's');

            // A bare 'mm' has no neighbouring letters, so it matches neither pattern; that is why
            // the exact-string check below treats it as a month.
            if (format.Contains("M", StringComparison.CurrentCultureIgnoreCase))
            {
                // find positions of both month and minutes digits specified in an upper case way
                // Everything else in the format is lower case

                // Find minutes digits directly after a hour digits, or directly before secs digits
                format = _upperMinutePattern.Replace(format, m => new string('m', m.Length));

                // Find month digits directly above day and/or year digits, or above hour digits, with no secs digits between them
                format = _lowerMonthPattern.Replace(format, m => new string('M', m.Length));

                // If both changes were exact replacements, replace any solitary "mm" back to "MM"
                if (format == "mm")
                    format = "MM";
            }

            // Use lower case alternatives for minutes symbols
            format = format.Replace('n', 'm');

            // N and n are converted last so that the minute letters they become are not examined
            // again by the month patterns.
            return format.Replace('N', 'm');
        }

        /// <summary>
        /// Only two-character values are expanded, using the two-digit year window of the culture's
        /// calendar that TryParseExact applies to 'yy'. Anything else, including a four-digit year
        /// or a failed parse, is returned unchanged.
        /// </summary>
        private static string Get4DigitYear(string year_value)
        {
            return year_value.Length == 2 && DateFromNativeFormat("01/01/" + year_value, "dd\\/mm\\/yy", out DateTime year)
                       ? year.Year.ToString()
                       : year_value;
        }

        /// <summary>
        /// Splits text into runs of digits or letters. Any other character ends a token, and a
        /// switch between digit and letter starts a new one, so '12Jan2024' gives '12', 'Jan' and
        /// '2024'.
        /// </summary>
        private static List<string> SplitDate(string value)
        {
            var result = new List<string>();
            var was_digit = false;
            var was_separator = false;
            foreach(var c in value)
            {
                var is_digit = char.IsDigit(c);
                var is_number_component_char = is_digit || char.IsLetter(c);
                if (is_number_component_char)
                {
                    if (result.Count == 0 || was_separator)
                    {
                        result.Add(c.ToString());
                    }
                    else if (is_digit == was_digit)
                    {
                        result[result.Count - 1] = result.Last() + c;
                    }
                    else
                    {
                        result.Add(c.ToString());
                    }

                    // Handle 2001-01-01
                    if (was_digit && is_digit && result.Count == 2)
                    {
                        // Once the second token holds two consecutive digits, the next character
                        // starts a new token, so the second numeric part never goes past two
                        // digits: '1/1231' gives '1', '12' and '31'.
                        was_separator = true;
                    }
                    else
                        was_separator = false;

                    was_digit = is_digit;
                }
                else
                {
                    // A separator forces the next letter or digit into a new token and resets the
                    // digit tracking.
                    was_separator = true;
                    was_digit = false;
                }
            }

            // A lone number of 6 or 8 digits is cut into two digits, two digits and the rest:
            // '310124' gives '31', '01' and '24'.
            if (result.Count == 1)
            {
                if (result[0].Length == 6 || result[0].Length == 8)
                {
                    int val;
                    if (int.TryParse(result[0], result: out val))
                    {
                        result.Add(result[0].Substring(2, 2));
                        result.Add(result[0].Substring(4));
                        result[0] = result[0].Substring(0, 2);

                        if (result[2].Length == 4)
                        {
                            // When the last four digits are not a year between 1900 and a century
                            // from now but the first four are, the parts are regrouped year first.
                            // For example, '20240131' first splits into '20', '24', '0131'; 131 is
                            // out of range and 2024 is in range, so it becomes '2024', '01', '31'.
                            var max_year = DateTime.Now.Year + 100;

                            if (int.Parse(result[2]) < 1900 || int.Parse(result[2]) > max_year)
                            {
                                if (int.Parse((result[0] + result[1])) >= 1900 && int.Parse((result[0] + result[1])) <=
                                    max_year)
                                {
                                    result[0] = result[0] + result[1];
                                    result[1] = result[2].Substring(0, 2);
                                    result[2] = result[2].Substring(2);
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Weekday names are taken from January 1 to 7 of 2000, which cover each weekday once; the
        /// abbreviated form, its first three letters and the full name are all stored.
        /// </summary>
        private static bool IsDayName(string value)
        {
            if (_dayNames.Count == 0)
            {
                foreach (var day_number in Enumerable.Range(1, 7))
                {
                    var day_name = new DateTime(2000, 1, day_number).ToString("ddd");
                    _dayNames.Add(day_name);
                    if (day_name.Length > 3)
                        _dayNames.Add(day_name.Substring(0, 3));

                    day_name = new DateTime(2000, 1, day_number).ToString("dddd");
                    _dayNames.Add(day_name);
                }
            }

            return _dayNames.Any(day => day.Equals(value, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Maps the abbreviated, three-letter and full month names of the current culture to 1 to
        /// 12, or returns -1 for unknown text; a form that repeats an earlier key overwrites it.
        /// </summary>
        private static int MonthNumber(string value)
        {
            if (_monthNames.Count == 0)
            {
                foreach (var month_number in Enumerable.Range(1, 12))
                {
                    var dt = new DateTime(2000, month_number, 1);
                    var abbreviated_name = dt.ToString("MMM");
                    _monthNames[abbreviated_name] = month_number;
                    if (abbreviated_name.Length > 3)
                        _monthNames[abbreviated_name.Substring(0, 3)] = month_number;
                    var month_name = dt.ToString("MMMM");
                    _monthNames[month_name] = month_number;
                }
            }

            return _monthNames.TryGetValue(value, out var result) ? result : -1;
        }

        /// <summary>
        /// Wrapper that returns the validity flag and hands the date out through the out parameter.
        /// </summary>
        public static bool ConvertDateUnknownFormat(string value, out DateTime result, ILogger logger)
        {
            result = ConvertDateUnknownFormat(value, out bool is_valid, logger);
            return is_valid;
        }

        /// <summary>
        /// Parses a date of unknown layout from exactly three parts. Four-digit numbers are taken
        /// as the year and month names as the month. One- or two-digit numbers stay undecided,
        /// while numbers of other lengths or unknown words make the input invalid. On any failure
        /// is_valid is false and 1 January 1900 is returned.
        /// </summary>
        public static DateTime ConvertDateUnknownFormat(string value, out bool is_valid, ILogger logger)
        {
            is_valid = true;
            try
            {
                var year = -1;
                var month = -1;
                var day = -1;
                var year_position = -1;
                var month_position = -1;
                var day_position = -1;
                // Trimming and dropping ordinal suffixes come first: 'Monday 3rd March 2025'
                // becomes the tokens 'Monday', '3', 'March', '2025'.
                value = _daySuffixPattern.Replace(value.Trim(), "$1");
                var tokens = SplitDate(value);

                if (tokens.Count > 3)
                {
                    // With more than three tokens, weekday names are dropped and the first three
                    // that remain are kept, so the example above yields '3', 'March', '2025'. Any
                    // count other than three leaves year, month and day at -1, and the input
                    // fails.
                    tokens = tokens.Where(part => !IsDayName(part)).Take(3).ToList();
                }

                if (tokens.Count == 3)
                {
                    for (var i = 0; i < tokens.Count && is_valid; i++)
                    {
                        int tmp_value;
                        if (int.TryParse(tokens[i], out tmp_value))
                        {
                            switch (tokens[i].Length)
                            {
                                // One or two digits could be month or day, leave til last, if nothing else found.
                                case 1:
                                case 2:
                                    break;

                                // If it is four digits, assume year
                                case 4:
                                    year = int.Parse(tokens[i]);
                                    year_position = i;
                                    break;

                                default:
                                    is_valid = false;
                                    break;
                            }
                        }
                        else
                        {
                            month = MonthNumber(tokens[i]);
                            if (month > 0)
                            {
                                month_position = i;
                            }
                            else
                            {
                                is_valid = false;
                            }
                        }
                    }

                    // With no four-digit year, the culture's short date pattern decides where the
                    // year sits. If that clashes with a month-name position, the year moves to 1
                    // when the month is at 0 or 2, or to 2 when the month is at 1.
                    if (year_position < 0)
                    {
                        year_position = GetYearPositionFromShortDateFormat();
                        if(year_position == month_position)
                        {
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
                        }

                        // A two-digit year token is widened by Get4DigitYear, so the '24' in
                        // '13/05/24' becomes a full year.
                        if (!int.TryParse(Get4DigitYear(tokens[year_position]), out year))
                        {
                            year_position = -1;
                            is_valid = false;
                        }
                    }

                    if (year_position > -1)
                    {
                        // When a month name is known, the first remaining token is the day. When
                        // there are only numbers, a token counts as the day only if it is above 12
                        // and so cannot be a month. For '13/05/24' the day is 13 at position 0,
                        // and the month loop later takes 5.
                        for (var i = 0; i < tokens.Count && is_valid && day_position < 0; i++)
                        {
                            if (i != month_position && i != year_position)
                            {
                                if (month_position > -1)
                                {
                                    day = int.Parse(tokens[i]);
                                    day_position = i;
                                }
                                else
                                {
                                    if (int.Parse(tokens[i]) > 12)
                                    {
                                        day = int.Parse(tokens[i]);
                                        day_position = i;
                                    }
                                }
                            }
                        }

                        // day still not found, use short date format
                        if (day_position < 0 && month_position < 0)
                        {
                            day_position = GetDayPositionFromShortDateFormat();

                            // For '05/06/2024' under 'M/d/yyyy', neither number is above 12, so
                            // the pattern puts the day at 1 and the result is 6 May. A clash with
                            // the year moves the day to 2 when the year is at 0 or 1, or to 1 when
                            // the year is at 2.
                            if (day_position == year_position)
                            {
                                switch (year_position)
                                {
                                    case 0:
                                    case 1:
                                        day_position = 2;
                                        break;

                                    case 2:
                                        day_position = 1;
                                        break;
                                }
                            }

                            // or get day number from remaining value, if numeric
                            if (!int.TryParse(tokens[day_position], out day))
                            {
                                // Non-digit characters are stripped as a last attempt; if nothing
                                // numeric remains, the day is 0, which the DateTime constructor
                                // below rejects.
                                if (!int.TryParse(Regex.Replace(tokens[day_position], "[^0-9]", string.Empty), out day))
                                {
                                    day = 0;
                                }
                            }
                        }

                        if (day_position > -1 && month_position < 0)
                        {
                            // The one token not used for the day or the year becomes the month.
                            for (var i = 0; i < tokens.Count && is_valid && month_position < 0; i++)
                            {
                                if (i != day_position && i != year_position)
                                {
                                    month = int.Parse(tokens[i]);
                                    month_position = i;
                                }
                            }
                        }
                    }
                }

                // Any part still at -1, for example when the token count was not three, makes the
                // result invalid.
                if (year < 0 || month < 0 || day < 0)
                {
                    is_valid = false;
                }

                if (is_valid)
                {
                    // An impossible date such as 31 February makes the constructor throw; the
                    // exception is logged in the catch and the failure value is returned.
                    var calendar_date = new DateTime(year, month, day);
                    if (year == calendar_date.Year && month == calendar_date.Month && day == calendar_date.Day)
                    {
                        return calendar_date;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }

            is_valid = false;
            // 1 January 1900 is the failure value and always comes with is_valid set to false.
            return new DateTime(1900, 1, 1);
        }

        /// <summary>
        /// Completes a partly typed day and month into a full date in the given format, filling
        /// missing parts from today and always using the current year. The input must be empty, one
        /// or two digits with an optional trailing separator, two numbers joined by one separator,
        /// or four digits. Anything else returns false with an empty output.
        /// </summary>
        public static bool AutoCompleteDateString(string format, string value, out string output_value, ILogger logger)
        {
            try
            {
                if (Regex.IsMatch(
                    value, 
                    @"^[0-3]?\d\W?$|^[0-3]?\d\W[0-3]?\d$|^[0-3]\d[0-3]\d$|^$", 
                    RegexOptions.IgnoreCase))
                {
                    int date;
                    // The first one or two digits are read as the day. For empty input the replace
                    // leaves an empty string, the parse fails, and 0 means use today.
                    if (!int.TryParse(Regex.Replace(value, @"^([0-3]?\d)\W?.*$", "$1"), out date))
                    {
                        date = 0;
                    }
                    
                    int month;
                    // The second number, if any, is read as the month: '1231' gives day 12 and
                    // month 31, while '5' leaves the second group empty and so gives month 0.
                    if (!int.TryParse(Regex.Replace(value, @"^([0-3]?\d\W?)([0-3]?\d?)$", "$2"), out month))
                    {
                        month = 0;
                    }

                    // When the format puts the month before the day, swap the input order
                    if (month != 0 && date <= 12 && Regex.IsMatch(format, "^[^D]*M.*D", RegexOptions.IgnoreCase))
                    {
                        // In the '1231' example with 'MM/DD/YYYY', the values become month 12 and
                        // day 31; the swap is skipped when the first number is above 12, since
                        // that number can only be a day.
                        var tmp = month;
                        month = date;
                        date = tmp;
                    }
                    
                    var now = DateTime.Now;
                    if (date == 0)
                        date = now.Day;
                    
                    if (month == 0)
                        month = now.Month;

                    var year = now.Year;

                    // Parsing back through a fixed pattern with escaped slashes checks the
                    // combination, so a month of 13 or a 31 February fails here and the method
                    // returns false.
                    if (DateFromNativeFormat($"{year}/{month}/{date}", "yyyy\\/M\\/d", out var result))
                    {
                        // The user format is converted to .NET form and its slashes are escaped,
                        // so they print as '/' rather than as the culture's date separator.
                        output_value = result.ToString(EscapeDateSeparators(DateFormatToNative(format)));
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }

            output_value = string.Empty;

            return false;
        }

        // DateTime.ToString(string) interprets forward slashes as date separators, even when they are escaped with backslashes

        private static string EscapeDateSeparators(string format)
        {
            // The lookbehind skips any slash already preceded by a backslash, so 'dd/MM/yyyy'
            // becomes 'dd\/MM\/yyyy' and an escaped slash is not escaped twice.
            return Regex.Replace(format, @"(?<!\\)/", @"\/");
        }

        public static DateTime DateMax(DateTime date1, DateTime date2)
        {
            // When the values are equal, the second argument is returned; DateMin below behaves
            // the same way, and DetermineCreationDate relies on both.
            return date1 > date2 ? date1 : date2;
        }

        public static DateTime DateMin(DateTime date1, DateTime date2)
        {
            return date1 < date2 ? date1 : date2;
        }
    }
}
