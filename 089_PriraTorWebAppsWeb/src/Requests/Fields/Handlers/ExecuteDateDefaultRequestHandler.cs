/*
 * Computes a date field's default from the submitted value of another date field on the same page.
 * Handle reads the source field id from the current field's DefaultValue and parses that field's
 * payload value using the source field's format, falling back to a general parse. It then passes
 * the date through each configured modification in turn, so each step starts from the previous
 * result. It returns a round-trip string, or null when the value is absent or cannot be parsed.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Web.Helpers.Fields;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Web.Requests.Fields.Handlers
{
    public class ExecuteDateDefaultRequestHandler : IRequestHandler<ExecuteDateDefaultRequest, string>
    {
        private readonly IFieldLocatorStrategy _fieldLocator;
        private readonly ILogger<ExecuteDateDefaultRequestHandler> _logger;

        public ExecuteDateDefaultRequestHandler(IFieldLocatorStrategy fieldLocator, ILogger<ExecuteDateDefaultRequestHandler> logger)
        {
            _fieldLocator = fieldLocator;
            _logger = logger;
        }

        public async Task<string> Handle(ExecuteDateDefaultRequest request, CancellationToken cancellationToken)
        {
            var currentField = _fieldLocator.GetField<Administration.Fields.DateField>(request.PageId, request.FieldId);
            var linkedField = _fieldLocator.GetField<Administration.Fields.DateField>(request.PageId, currentField.DefaultValue);
            // DefaultValue holds the source field's id. When the payload has no entry under that
            // key there is nothing to derive from, so the result is null rather than an error.
            if (!request.Payload.Fields.Where(y => y.Key == currentField.DefaultValue).Any())
                return null;
            var defaultValueFieldData = request.Payload.Fields.Where(y => y.Key == currentField.DefaultValue).FirstOrDefault()
                .Value;
            // Every lowercase m in the source format becomes M, so .NET reads it as month rather
            // than minute.
            var dateFormat = linkedField.Format.Replace('m', 'M');
            if (!DateTimeOffset.TryParseExact(defaultValueFieldData, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateDt))
            {
                // This fallback runs when the value does not match the format exactly, and it uses
                // the current culture instead of the invariant one.
                if (!DateTimeOffset.TryParse(defaultValueFieldData, out dateDt))
                {
                    _logger.LogError("Unable to parse field value with id: " + currentField.DefaultValue + " with value " + defaultValueFieldData);
                    return null;
                }
            }
            // Modifications apply in list order and compound: monthStart followed by a dayOffset
            // of 1 gives the second of the month.
            foreach(var defaultConfig in currentField.DateDefaultModifications)
            {
                dateDt = manipulateDateDefault(defaultConfig, dateDt);
            }

            return dateDt.ToString("O");
        }

        /// <summary>
        /// DefaultOffset shifts the anchor date in the unit the case names. An unrecognised
        /// DefaultType returns the input unchanged.
        /// </summary>
        private static DateTimeOffset manipulateDateDefault(Administration.Fields.DateFieldDefaultModificationModel defaultConfig, DateTimeOffset inputValue)
        {
            switch (defaultConfig.DefaultType)
            {
                case "dayOffset":
                    return inputValue.AddDays(defaultConfig.DefaultOffset);
                case "weekOffset":
                    return inputValue.AddDays(defaultConfig.DefaultOffset * 7 );
                case "weekStart":
                    // Adding 6 modulo 7 makes Monday 0 and Sunday 6, so this steps back to Monday.
                    // A Wednesday gives (3 + 6) % 7 = 2 days back. Time of day is kept here, while
                    // the month and year cases reset it to midnight.
                    var weekStart = inputValue.AddDays(-(((int)inputValue.DayOfWeek + 6) % 7));
                    return weekStart.AddDays(defaultConfig.DefaultOffset * 7);
                case "weekEnd":
                    // Steps forward to Sunday of the same Monday-based week. A Wednesday gives 6 -
                    // 2 = 4 days ahead.
                    var weekEnd = inputValue.AddDays(6 - ((int)inputValue.DayOfWeek + 6) % 7);
                    return weekEnd.AddDays(defaultConfig.DefaultOffset * 7 );
                case "monthOffset":
                    return inputValue.AddMonths(defaultConfig.DefaultOffset);
                case "monthStart":
                    var monthStart = new DateTimeOffset(inputValue.Year, inputValue.Month, 1, 0, 0, 0, inputValue.Offset);
                    return monthStart.AddMonths(defaultConfig.DefaultOffset);
                case "monthEnd":
                    // Takes the first of the following month and subtracts one day, which handles
                    // month lengths and leap years. With offset 1, a January input goes to March
                    // 1st and then back to the last day of February.
                    var monthEnd = new DateTimeOffset(inputValue.Year, inputValue.Month, 1, 0, 0, 0, inputValue.Offset);
                    monthEnd = monthEnd.AddMonths(1 + defaultConfig.DefaultOffset);
                    monthEnd = monthEnd.AddDays(-1);
                    return monthEnd;
                case "yearOffset":
                    return inputValue.AddYears(defaultConfig.DefaultOffset);
                case "yearStart":
                    var yearStart = new DateTimeOffset(inputValue.Year, 1, 1, 0, 0, 0, inputValue.Offset);
                    return yearStart.AddYears(defaultConfig.DefaultOffset);
                case "yearEnd":
                    // January 1st of next year minus one day is the last day of the input's year,
                    // and DefaultOffset then moves that by whole years.
                    var yearEnd = new DateTimeOffset(inputValue.Year, 1, 1, 0, 0, 0, inputValue.Offset);
                    yearEnd = yearEnd.AddYears(1);
                    yearEnd = yearEnd.AddDays(-1);
                    return yearEnd.AddYears(defaultConfig.DefaultOffset);

                default: 
                    return inputValue;
                    
            }
        }
    }
}
