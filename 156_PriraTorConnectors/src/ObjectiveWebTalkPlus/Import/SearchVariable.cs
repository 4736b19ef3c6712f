/*
 * Holds a named search value that can be serialised as a data contract and shifted by a relative
 * date offset. ApplyModifier picks the before-search or after-search modifier text. For Date and
 * DateTime variables only, ApplyDateModifier parses Value, shifts it by the offset, and writes it
 * back if it stays within the optional Minimum and Maximum. Other value types and empty modifiers
 * leave Value untouched.
 */
using PriraTor.ObjectiveEcmApi.Query;
using Microsoft.Extensions.Logging;
using System.Globalization;
using System.Runtime.Serialization;
using PriraTor.Connectors.Sdk.Client;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Import
{
    [DataContract]
    public class SearchVariable
    {
        private const string DATE_FORMAT = "yyyy-MM-dd";
        /// <summary>
        /// zzz writes the local UTC offset, such as +01:00. Parsing converts a value that carries
        /// an offset to local time, so the written offset can differ from the one read.
        /// </summary>
        private const string DATE_TIME_FORMAT = "yyyy-MM-ddTHH:mm:sszzz";

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public ValueTypes ValueType { get; set; }

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public string Minimum { get; set; }

        [DataMember]
        public string Maximum { get; set; }

        [DataMember]
        public string BeforeSearchModifier { get; set; }

        [DataMember]
        public string AfterSearchModifier { get; set; }

        [DataMember]
        public bool SaveOnCompletion { get; set; }

        public void ApplyModifier(IContext context, ModifierTypes type)
        {
            // Any ModifierTypes value other than the two handled here does nothing.
            switch (type)
            {
                case ModifierTypes.BeforeSearch:
                    ApplyModifierToValue(context, BeforeSearchModifier);
                    break;
                case ModifierTypes.AfterSearch:
                    ApplyModifierToValue(context, AfterSearchModifier);
                    break;
            }
        }

        private void ApplyModifierToValue(IContext context, string modifier)
        {
            if (!string.IsNullOrEmpty(modifier))
            {
                switch (ValueType)
                {
                    case ValueTypes.Date:
                        ApplyDateModifier(context, modifier, DATE_FORMAT);
                        break;
                    case ValueTypes.DateTime:
                        ApplyDateModifier(context, modifier, DATE_TIME_FORMAT);
                        break;
                }
            }
        }

        private void ApplyDateModifier(IContext context, string modifier, string date_format)
        {
            // The pattern needs a leading sign, then optional day, hour and minute counts in that
            // order with upper-case letters. Only the start is anchored, so trailing text is
            // ignored. "-1D2H" gives a span of one day and two hours, which is subtracted; "+1d"
            // matches the sign alone and yields a zero span; "1D" fails and leaves Value
            // unchanged.
            Match match = Regex.Match(modifier, @"^(?<sign>[+-])((?<days>\d+)D)?((?<hours>\d+)H)?((?<minutes>\d+)M)?");
            if (match.Success)
            {
                string sign = match.Groups["sign"].Value;
                TimeSpan span = new TimeSpan();
                if (match.Groups["days"].Success)
                {
                    // A digit run too large for int makes int.Parse throw OverflowException.
                    int days = int.Parse(match.Groups["days"].Value);
                    span = span.Add(TimeSpan.FromDays(days));
                }
                if (match.Groups["hours"].Success)
                {
                    int hours = int.Parse(match.Groups["hours"].Value);
                    span = span.Add(TimeSpan.FromHours(hours));
                }
                if (match.Groups["minutes"].Success)
                {
                    int minutes = int.Parse(match.Groups["minutes"].Value);
                    span = span.Add(TimeSpan.FromMinutes(minutes));
                }
                // Value must match the format exactly or ParseExact throws FormatException. For a
                // Date variable, hours and minutes still shift the time but are dropped when
                // formatted, so "+30H" moves the value to the next day.
                DateTime date = DateTime.ParseExact(Value, date_format, CultureInfo.InvariantCulture);
                switch (sign)
                {
                    case "+":
                        context.Logger.LogDebug($"Adding timespan '{span}' to variable '{Name}'");
                        date = date.Add(span);
                        break;
                    case "-":
                        context.Logger.LogDebug($"Subtracting timespan '{span}' to variable '{Name}'");
                        date = date.Subtract(span);
                        break;
                }

                // The bounds have placeholders replaced and are parsed with the same format. A
                // result outside them is rejected and Value keeps its old value; it is not clamped
                // to the bound.
                if (!string.IsNullOrEmpty(Minimum))
                {
                    DateTime min = DateTime.ParseExact(context.ReplacePlaceholders(Minimum ?? string.Empty, null, null), date_format, CultureInfo.InvariantCulture);
                    if (date < min)
                    {
                        context.Logger.LogDebug($"Cannot apply new value '{date.ToString(date_format)}', it is less than the minimum value '{Minimum}'");
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(Maximum))
                {
                    DateTime max = DateTime.ParseExact(context.ReplacePlaceholders(Maximum ?? string.Empty, null, null), date_format, CultureInfo.InvariantCulture);
                    if (date > max)
                    {
                        context.Logger.LogDebug($"Cannot apply new value '{date.ToString(date_format)}', it is greater than the maximum value '{Maximum}'");
                        return;
                    }
                }

                Value = date.ToString(date_format);
                context.Logger.LogInformation($"Variable '{Name}' = '{Value}'");
            }
        }

        public SearchVariable Clone()
        {
            // A shallow copy is enough because every member is a string, enum or bool, so changing
            // the copy's Value leaves the original alone.
            return (SearchVariable)MemberwiseClone();
        }
    }
}
