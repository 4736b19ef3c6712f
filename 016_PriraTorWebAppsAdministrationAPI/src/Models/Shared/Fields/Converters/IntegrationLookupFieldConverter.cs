/*
 * Converts lookup fields in both directions between the domain ConnectorLookupField and the API
 * IntegrationLookupField for AutoMapper. The domain's ConnectorSource and IntegrationAction become
 * the model's Integration.InstanceId and Integration.ActionId, and the domain field type becomes
 * Display.Type. Settings, validation, visibility and the type enum are translated by
 * context.Mapper, so those mappings must exist on the same mapper.
 */
using System;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Fields.Integration;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

public class IntegrationLookupFieldConverter : ITypeConverter<ConnectorLookupField, IntegrationLookupField>,
    ITypeConverter<IntegrationLookupField, ConnectorLookupField>
{
    /// <summary>
    /// Fills the destination model if AutoMapper passes one, otherwise a new one, and returns it.
    /// </summary>
    public IntegrationLookupField Convert(ConnectorLookupField field, IntegrationLookupField model,
        ResolutionContext context
    )
    {
        model = model ?? new IntegrationLookupField();
        model.Id = field.FieldName;
        model.FieldColumnSettings = field.FieldColumnSettings;
        model.Name = field.DisplayName;
        model.FieldValidationSettings = context.Mapper.Map<FieldValidationSettingsModel>(field.FieldValidationSettings);
        model.FieldVisibilitySettings =
            context.Mapper.Map<FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        // Integration and Display are replaced with new objects each time, even when the
        // destination model was reused.
        model.Integration = new IntegrationLookupConfiguration
        {
            ActionId = field.IntegrationAction,
            InstanceId = field.ConnectorSource,
            Settings = context.Mapper.Map<SettingValue[]>(field.Settings)
        };
        model.Display = new IntegrationLookupDisplay { Type = context.Mapper.Map<IntegrationLookupDisplayType>(field.Type) };
        model.Disabled = field.Disabled;
        model.Hidden = field.Hidden;
        model.LabelHidden = field.LabelHidden;
        model.InputPlaceholder = field.InputPlaceholder;
        model.CustomCss = field.CustomCss;
        model.SubHeader = field.SubHeader;
        model.HelpText = field.HelpText;
        model.HelpBubble = field.HelpBubble;
        model.ReuseValue = field.ReuseValue;
        return model;
    }

    /// <summary>
    /// Reverse mapping. It reads model.Integration and model.Display without null checks, so both
    /// must be present.
    /// </summary>
    public ConnectorLookupField Convert(IntegrationLookupField model, ConnectorLookupField field,
        ResolutionContext context
    )
    {
        // Reuses the destination field when one is given, so any property this method does not
        // assign keeps its previous value.
        field = field ?? new ConnectorLookupField();
        field.DisplayName = model.Name;
        field.FieldName = model.Id;
        field.FieldColumnSettings = model.FieldColumnSettings;
        field.FieldValidationSettings = context.Mapper.Map<FieldValidationSettings>(model.FieldValidationSettings);
        field.FieldVisibilitySettings = context.Mapper.Map<FieldVisibilitySettings>(model.FieldVisibilitySettings);
        field.ConnectorSource = model.Integration.InstanceId;
        field.IntegrationAction = model.Integration.ActionId;
        field.Settings = context.Mapper.Map<SavedSetting[]>(model.Integration.Settings);
        field.Disabled = model.Disabled;
        field.Hidden = model.Hidden;
        // The display type is turned back into ConnectorLookupFieldType by the mapper's enum
        // mapping.
        field.Type = context.Mapper.Map<ConnectorLookupFieldType>(model.Display.Type);
        field.LabelHidden = model.LabelHidden;
        field.InputPlaceholder = model.InputPlaceholder;
        field.CustomCss = model.CustomCss;
        field.SubHeader = model.SubHeader;
        field.HelpText = model.HelpText;
        field.HelpBubble = model.HelpBubble;
        field.ReuseValue = model.ReuseValue;
        return field;
    }
}
