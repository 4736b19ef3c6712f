/*
 * Converts date fields between stored and API form as a two-way AutoMapper type converter. Plain
 * properties are copied by hand, with FieldName/Id and DisplayName/Name renamed. Validation and
 * visibility settings, the default type and the list of default modifications go through
 * context.Mapper, so maps for each of those types must be registered. Saving a model sets the
 * stored FieldType to DATE.
 */
using System.Collections.Generic;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;
using FieldTypes = PriraTor.WebApps.Administration.Fields.FieldTypes;
using DateFieldDefaultTypeModel = PriraTor.WebApps.Administration.Fields.DateFieldDefaultTypeModel;
using DateFieldDefaultModificationModel = PriraTor.WebApps.Administration.Fields.DateFieldDefaultModificationModel;
using F = PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

/// <summary>
/// Converter used to map prirator models to shared prirator models
/// </summary>
public class DateFieldConverter : ITypeConverter<DateField, F.DateField>,
    ITypeConverter<F.DateField, DateField>
{
    public DateField Convert(F.DateField field, DateField model, ResolutionContext context)
    {
        // An existing destination supplied by AutoMapper is updated in place; properties not set
        // below keep their values.
        model = model ?? new DateField();
        model.Disabled = field.Disabled;
        model.Id = field.FieldName;
        model.FieldColumnSettings = field.FieldColumnSettings;
        model.FieldValidationSettings =
            context.Mapper.Map<FieldValidationSettingsModel>(field.FieldValidationSettings);
        model.FieldVisibilitySettings =
            context.Mapper.Map<FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        model.Name = field.DisplayName;
        model.CustomCss = field.CustomCss;
        model.LabelHidden = field.LabelHidden;
        model.InputPlaceholder = field.InputPlaceholder;
        model.ShowInSummary = field.ShowInSummary;
        // Values and Default stay separate, with Values carrying FieldValue and Default carrying
        // DefaultValue, and the reverse method writes them back to the same pair.
        model.Values = field.FieldValue;
        model.Default = field.DefaultValue;
        model.ReadOnly = field.ReadOnly;
        model.Hidden = field.Hidden;
        model.Format = field.Format;
        model.AutoClose = field.AutoClose;
        model.DefaultToday = field.DefaultToday;
        model.UseAdvancedFormat = field.UseAdvancedFormat;
        model.SubHeader = field.SubHeader;
        model.HelpText = field.HelpText;
        model.HelpBubble = field.HelpBubble;
        model.ReuseValue = field.ReuseValue;
        // Here the stored types are the ones with the Model suffix, aliased above, and the API
        // types have none, the opposite naming of the settings types.
        model.DefaultType = context.Mapper.Map<DateFieldDefaultType>(field.DefaultType);
        // The whole list is mapped as a List, so each modification entry needs an element map
        // between the two modification types.
        model.DateDefaultModifications =
            context.Mapper.Map<List<DateFieldDefaultModification>>(field.DateDefaultModifications);
        model.FindValueOnFocus = field.FindValueOnFocus;
        return model;
    }

    public F.DateField Convert(DateField model, F.DateField field, ResolutionContext context)
    {
        field = field ?? new F.DateField();
        field.DisplayName = model.Name;
        field.FieldName = model.Id;
        field.FieldColumnSettings = model.FieldColumnSettings;
        field.FieldValidationSettings = context.Mapper.Map<Administration.Fields.FieldValidationSettings>(model.FieldValidationSettings);
        field.FieldVisibilitySettings = context.Mapper.Map<F.FieldVisibilitySettings>(model.FieldVisibilitySettings);
        field.Disabled = model.Disabled;
        field.Hidden = model.Hidden;
        field.FieldValue = model.Values;
        field.CustomCss = model.CustomCss;
        field.LabelHidden = model.LabelHidden;
        field.InputPlaceholder = model.InputPlaceholder;
        // ShowInSummary is copied from the model to the field; the other method reads
        // it back.
        field.ShowInSummary = model.ShowInSummary;
        field.DefaultValue = model.Default;
        field.ReadOnly = model.ReadOnly;
        field.Format = model.Format;
        // FieldType is set to DATE no matter what the model or the existing field held.
        field.FieldType = FieldTypes.DATE;
        field.AutoClose = model.AutoClose;
        field.DefaultToday = model.DefaultToday;
        field.UseAdvancedFormat = model.UseAdvancedFormat;
        field.SubHeader = model.SubHeader;
        field.HelpText = model.HelpText;
        field.HelpBubble = model.HelpBubble;
        field.ReuseValue = model.ReuseValue;
        // Reverse of the default-type mapping in the other method; DefaultToday above is copied on
        // its own and is not derived from this value.
        field.DefaultType = context.Mapper.Map<DateFieldDefaultTypeModel>(model.DefaultType);
        field.DateDefaultModifications =
            context.Mapper.Map<List<DateFieldDefaultModificationModel>>(model.DateDefaultModifications);
        field.FindValueOnFocus = model.FindValueOnFocus;
        return field;
    }
} 
