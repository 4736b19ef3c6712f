/*
 * Builds the client model for a date field: it fills in a display format, computes a default value
 * from the field's default type and a chain of date modifications, and adjusts the field's
 * validation rules. The constructor's order matters. The format is settled on the field first
 * because the default value is formatted with it. Min and max rules then get concrete round-trip
 * bounds, and a format rule is appended last. Default values start from the local current time,
 * while rule bounds use UTC.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Validation.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

[DataContract]
internal class VueDateFieldModel : VueFieldModel
{
    [DataMember(Name = "type")] public override string Type { get; } = "custom";

    public VueDateFieldModel(DateField field) : base(field)
    {
        // The fallback format is written back onto the field passed in, so calculateDefaultValue
        // below reads the filled-in format.
        field.Format = string.IsNullOrEmpty(field.Format) ? "dd/mm/yyyy" : field.Format;
        DefaultValue = calculateDefaultValue(field);
        Format = field.Format;
        CustomCss = field.CustomCss;
        Values = field.FieldValue;
        AutoClose = field.AutoClose;
        DefaultToday = field.DefaultToday;
        UseAdvancedFormat = field.UseAdvancedFormat;
        FindValueOnFocus = field.FindValueOnFocus;

        // Bounds are resolved before the format rule is added, so the loop never sees that rule.
        parseValidationRunes();
        injectFormatValidation();
    }

    /// <summary>
    /// The added rule carries the same format the model exposes.
    /// </summary>
    private void injectFormatValidation()
    {
        FieldValidationSettings.Rules.Add(new DateFormatFieldValidation {DateFormat = Format});
    }

    private void parseValidationRunes()
    {
        // Only min and max rules are changed, in place; any other rule is skipped.
        foreach (var behaviour in FieldValidationSettings.Rules)
        {
            switch (behaviour)
            {
                case DateMinFieldValidation d:
                    d.StartDate = calculateStartDate(d);
                    break;
                case DateMaxFieldValidation d:
                    d.EndDate = calculateEndDate(d);
                    break;
                default:
                    continue;
            }
        }
    }

    /// <summary>
    /// Returns a formatted default or null. Lowercase m is turned into M before formatting because
    /// in .NET format strings m means minutes and M means months, so "dd/mm/yyyy" becomes
    /// "dd/MM/yyyy".
    /// </summary>
    private string calculateDefaultValue(DateField dateField)
    {
        DateTimeOffset baseDate = DateTimeOffset.Now;
        switch (dateField.DefaultType)
        {
            case DateFieldDefaultTypeModel.SpecifyDate:
                // A specified date must be written as dd/MM/yyyy and is read as UTC. If parsing
                // fails, the current local time stays as the base.
                if (DateTimeOffset.TryParseExact(dateField.DefaultValue, "dd/MM/yyyy",
                        CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal,
                        out var value))
                {
                    baseDate = value.ToUniversalTime();
                }

                // Modifications apply in list order, each to the result of the previous one.
                foreach (var configuration in dateField.DateDefaultModifications)
                {
                    baseDate = manipulateDateDefault(configuration, baseDate);
                }

                return baseDate.ToString(dateField.Format.Replace('m', 'M'));
            case DateFieldDefaultTypeModel.Today:
                foreach (var configuration in dateField.DateDefaultModifications)
                {
                    baseDate = manipulateDateDefault(configuration, baseDate);
                }

                return baseDate.ToString(dateField.Format.Replace('m', 'M'));
            case DateFieldDefaultTypeModel.FieldValue:
                // No value is computed here; the stored default is passed through as
                // defaultValueFieldId instead.
                defaultValueFieldId = dateField.DefaultValue;
                return null;
            case DateFieldDefaultTypeModel.None:
            default:
                return null;
        }
    }

    /// <summary>
    /// An unknown modification type returns the input unchanged. Negative offsets move backwards.
    /// </summary>
    private static DateTimeOffset manipulateDateDefault(DateFieldDefaultModificationModel defaultConfig, DateTimeOffset inputValue)
    {
        switch (defaultConfig.DefaultType)
        {
            case "dayOffset":
                return inputValue.AddDays(defaultConfig.DefaultOffset);
            case "weekOffset":
                return inputValue.AddDays(defaultConfig.DefaultOffset * 7);
            case "weekStart":
            {
                // Moves back to Monday; for Sunday (DayOfWeek 0) this goes back six days, so the
                // result is the Monday of the same week.
                var d = inputValue.AddDays(-(((int) inputValue.DayOfWeek + 6) % 7));
                // After snapping to Monday, the offset moves in whole weeks, so offset 1 from a
                // Wednesday gives the following week's Monday.
                return d.AddDays(defaultConfig.DefaultOffset * 7);
            }
            case "weekEnd":
            {
                // Moves forward to Sunday; a Sunday stays where it is.
                var d = inputValue.AddDays((7 - (int) inputValue.DayOfWeek) % 7);
                return d.AddDays(defaultConfig.DefaultOffset * 7);
            }
            case "monthOffset":
                return inputValue.AddMonths(defaultConfig.DefaultOffset);
            case "monthStart":
            {
                // Keeps the time zone offset, resets the time to midnight on day 1, and then moves
                // by whole months.
                var d = new DateTimeOffset(inputValue.Year, inputValue.Month, 1, 0, 0, 0, inputValue.Offset);
                return d.AddMonths(defaultConfig.DefaultOffset);
            }
            case "monthEnd":
            {
                var d = new DateTimeOffset(inputValue.Year, inputValue.Month, 1, 0, 0, 0, inputValue.Offset);
                d = d.AddMonths(defaultConfig.DefaultOffset + 1);
                d = d.AddDays(-1);
                // The month offset comes before the end is found, so from the 30th of April plus
                // one month gives the 31st of May.
                return d;
            }
            case "yearOffset":
                return inputValue.AddYears(defaultConfig.DefaultOffset);
            case "yearStart":
            {
                var d = new DateTimeOffset(inputValue.Year, 1, 1, 0, 0, 0, inputValue.Offset);
                return d.AddYears(defaultConfig.DefaultOffset);
            }
            case "yearEnd":
            {
                // The year end is 31 December at midnight, reached by going to the next 1 January
                // and back one day; the offset then moves whole years.
                var d = new DateTimeOffset(inputValue.Year, 1, 1, 0, 0, 0, inputValue.Offset);
                d = d.AddYears(1);
                d = d.AddDays(-1);
                return d.AddYears(defaultConfig.DefaultOffset);
            }
            default:
                return inputValue;
        }
    }

    /// <summary>
    /// Resolution order: a future rule sets the bound to now, a parsable fixed date overrides that
    /// and returns at once, and a parsable day offset from now overrides again. Without any of
    /// these the bound is an empty string. For example, offset "7" gives now plus seven days in UTC
    /// round-trip format.
    /// </summary>
    private string calculateStartDate(DateMinFieldValidation dateMinValidation)
    {
        var startDateValue = "";
        if (FieldValidationSettings.Rules.Any(y => y is DateFutureFieldValidation))
        {
            startDateValue = DateTimeOffset.UtcNow.ToString("O");
        }

        // DateTimeOffset.TryParse without a culture argument uses the current culture, so which
        // date texts are accepted depends on that culture.
        if (dateMinValidation.MinValueLimiter == DateValueLimiter.Date &&
            !string.IsNullOrEmpty(dateMinValidation.StartDate) &&
            DateTimeOffset.TryParse(dateMinValidation.StartDate, out var parsedDate1))
        {
            var utcTime = parsedDate1.ToUniversalTime();
            return utcTime.ToString("O");
        }

        if (dateMinValidation.MinValueLimiter == DateValueLimiter.Offset &&
            int.TryParse(dateMinValidation.StartDateOffset, out var parsedOffset1))
        {
            var calcDate = DateTimeOffset.UtcNow;
            calcDate = calcDate.AddDays(parsedOffset1);
            startDateValue = calcDate.ToString("O");
        }

        return startDateValue;
    }

    /// <summary>
    /// Mirrors calculateStartDate: a past rule sets the bound to now, a parsable fixed end date
    /// wins outright, and a parsable day offset replaces the past-rule value.
    /// </summary>
    private string calculateEndDate(DateMaxFieldValidation dateMaxValidation)
    {
        var endDateValue = "";
        if (FieldValidationSettings.Rules.Any(y => y is DatePastFieldValidation))
        {
            endDateValue = DateTimeOffset.UtcNow.ToString("O");
        }

        if (dateMaxValidation.MaxValueLimiter == DateValueLimiter.Date &&
            !string.IsNullOrEmpty(dateMaxValidation.EndDate) &&
            DateTimeOffset.TryParse(dateMaxValidation.EndDate, out var parsedDate1))
        {
            var utcTime = parsedDate1.ToUniversalTime();
            return utcTime.ToString("O");
        }

        // A non-numeric offset is ignored, which leaves either now or an empty string.
        if (dateMaxValidation.MaxValueLimiter == DateValueLimiter.Offset &&
            int.TryParse(dateMaxValidation.EndDateOffset, out var parsedOffset1))
        {
            var calcDate = DateTimeOffset.UtcNow;
            calcDate = calcDate.AddDays(parsedOffset1);
            endDateValue = calcDate.ToString("O");
        }

        return endDateValue;
    }

    [DataMember(Name = "customCss")]
    public string CustomCss { get; set; }

    [DataMember(Name = "existingValue")] public string ExistingValue { get; set; }

    [DataMember(Name = "values")] public string Values { get; set; }

    [DataMember(Name = "defaultValue")] public string DefaultValue { get; set; }

    /// <summary>
    /// Never empty after construction, because the constructor falls back to dd/mm/yyyy.
    /// </summary>
    [DataMember(Name = "format")] public string Format { get; set; }

    [DataMember(Name = "autoClose")] public bool AutoClose { get; set; }

    [DataMember(Name = "defaultToday")] public bool DefaultToday { get; set; }

    /// <summary>
    /// Set only for the FieldValue default type; otherwise it stays null.
    /// </summary>
    [DataMember(Name = "defaultValueFieldId")]
    public string defaultValueFieldId { get; set; }

    [DataMember(Name = "useAdvancedFormat")]
    public bool UseAdvancedFormat { get; set; }

    [DataMember(Name = "findValueOnFocus")]
    public bool FindValueOnFocus { get; set; }
}
