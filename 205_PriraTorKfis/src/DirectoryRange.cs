namespace PriraTor.Kfis
{
    /// <summary>
    /// A range used when selecting the target folder
    /// </summary>
    public class DirectoryRange
    {
        /// <summary>
        /// The minimum file number to be selected within the range
        /// </summary>
        public int Minimum { get; }

        /// <summary>
        /// The maximum file number to be selected within the range
        /// </summary>
        public int Maximum { get; }

        /// <summary>
        /// Returns true if the given value is within the min and max values.
        /// Min and max values are included.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool IsWithin(int value)
        {
            // Both bounds are inclusive, so 1-1000 accepts 1 and 1000. When Minimum is greater
            // than Maximum no value matches.
            return value >= Minimum && value <= Maximum;
        }

        public DirectoryRange(int minimum, int maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"{Minimum}-{Maximum}";
        }

        /// <summary>
        /// Parses a directory range in the format 1-1000
        /// </summary>
        /// <param name="input_value"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        public static bool TryParse(string input_value, out DirectoryRange range)
        {
            // A minus sign is treated as the separator, so negative bounds cannot be written.
            // Empty parts are dropped before counting.
            var parts = input_value.Split('-', StringSplitOptions.RemoveEmptyEntries);

            // Exactly two numeric parts are required, so "1-1000-2000" or "abc-5" fail.
            // int.TryParse accepts surrounding whitespace, so " 1 - 1000 " still parses.
            if (parts.Length == 2 && int.TryParse(parts[0], out var minimum) && int.TryParse(parts[1], out var maximum))
            {
                range = new DirectoryRange(minimum, maximum);

                return true;
            }

            range = null;

            return false;
        }

        /// <summary>
        /// Tries to parse a series of ranges such as 1-1000;1001-2000;2001-3000
        /// Ignores values that are not valid ranges.
        /// </summary>
        /// <param name="input_value"></param>
        /// <returns></returns>
        public static IEnumerable<DirectoryRange> ParseAll(string input_value)
        {
            // Blank or malformed entries, such as after a trailing ';', are skipped, so the result
            // can be empty. Parsing is lazy and runs each time the result is enumerated.
            foreach (var range_string in input_value.Split(';', StringSplitOptions.None))
            {
                if (TryParse(range_string, out var range))
                {
                    yield return range;
                }
            }
        }

        /// <summary>
        /// Selects the first directory range in the given collection that matches the given value.
        /// </summary>
        /// <param name="ranges"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DirectoryRange SelectRange(IEnumerable<DirectoryRange> ranges, int value)
        {
            // The first match wins, so overlapping ranges resolve by list order. Returns null when
            // no range contains the value.
            foreach (var range in ranges)
            {
                if (value >= range.Minimum && value <= range.Maximum)
                {
                    return range;
                }
            }

            return null;
        }
    }
}
