using System.Text.RegularExpressions;

namespace PriraTor.Server.Coordinator
{
    /// <summary>
    /// The Coordinator supports multiple instances being run on the
    /// same machine. This query determines which instance number to
    /// use for the current Coordinator service, and in turn this
    /// affects the DB name (if not set in the database.config file
    /// already) and the ports used (if not overridden in the config
    /// file already). 
    /// </summary>
    internal class InstanceNumberQuery
    {
        private readonly ArgumentStringQuery _argumentStringQuery;
        private int? _instanceNumber;

        public InstanceNumberQuery(ArgumentStringQuery argument_string_query)
        {
            _argumentStringQuery = argument_string_query;
        }

        public int Query()
        {
            return _instanceNumber ??= GetInstanceNumber();
        }

        private int GetInstanceNumber()
        {
            // Needs "-Instance" followed by at least one space and digits, for example "-instance
            // 3" gives 3; the match ignores case.
            var match = Regex.Match(_argumentStringQuery.Query(), @"-Instance +(\d+)", RegexOptions.IgnoreCase);
            var value = 0;
            if (match.Success)
            {
                // An overflowing number leaves value at 0, which then falls back to 1.
                int.TryParse(match.Groups[1].Value, out value);
            }

            // Zero, negative or missing values all become instance 1, so instance numbers always
            // start at 1.
            return value >= 1 ? value : 1;
        }
    }
}
