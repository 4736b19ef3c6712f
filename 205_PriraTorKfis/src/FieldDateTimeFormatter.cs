/*
 * Holds the date format names that fields accept, the special VARIABLE name and the .NET pattern
 * used for it, plus a helper that formats the current clock time.
 */
namespace PriraTor.Kfis
{
    public static class FieldDateTimeFormatter
    {
        /// <summary>
        /// Entries use uppercase tokens such as DD, MMM and YYYY rather than .NET format strings,
        /// and the last entry is the VARIABLE name.
        /// </summary>
        public static readonly string[] SUPPORTED_DATE_FORMATS = new[]
       {
            "DDMMYY"
            , "MMDDYY"
            , "YYMMDD"
            , "YYDDMM"
            , "DD-MM-YY"
            , "MM-DD-YY"
            , "YY-MM-DD"
            , "YY-DD-MM"
            , "DD/MM/YY"
            , "MM/DD/YY"
            , "YY/MM/DD"
            , "YY/DD/MM"
            , "DDMMYYYY"
            , "MMDDYYYY"
            , "YYYYMMDD"
            , "YYYYDDMM"
            , "DD-MM-YYYY"
            , "DD-MMM-YY"
            , "MM-DD-YYYY"
            , "YYYY-MM-DD"
            , "YYYY-DD-MM"
            , "DD/MM/YYYY"
            , "MM/DD/YYYY"
            , "YYYY/MM/DD"
            , "YYYY/DD/MM"
            , "DDMMMYY"
            , "DDMMMYYYY"
            , "DD.MM.YY"
            , "DD.MM.YYYY"
            , "MM.DD.YY"
            , "MM.DD.YYYY"
            , "YY.DD.MM"
            , "YY.MM.DD"
            , "YYYY.DD.MM"
            , "YYYY.MM.DD"
            , "DD MMM YY"
            , "DD MMM YYYY"
            , "DDMM"
            , "DD"
            , "DDD"
            , "DDDD"
            , "MM"
            , "MMM"
            , "MMMM"
            , "YYYY"
            , "VARIABLE"
        };

        public static readonly string VARIABLE_DATE_NAME = "VARIABLE";
        public static readonly string VARIABLE_DATE_FORMAT = "dd MMM yyyy";

        /// <summary>
        /// Matches VARIABLE case-insensitively, so "variable" also counts; a null format returns
        /// false.
        /// </summary>
        public static bool IsVariableFormat(string date_format)
        {
            return string.Equals(date_format, VARIABLE_DATE_NAME, StringComparison.InvariantCultureIgnoreCase);
        }

        public static string FormatCurrentTime()
        {
            // Local time as 24-hour hours and minutes, e.g. 14:05; the quoted colon is always a
            // literal colon, whatever the culture.
            return DateTime.Now.ToString("HH':'mm");
        }
    }
}
