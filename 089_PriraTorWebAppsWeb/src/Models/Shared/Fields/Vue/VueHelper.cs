/*
 * Turns administration field definitions into Vue front-end field models and fills those models
 * from stored item metadata. AddFieldsToDictionary sends each field through For, which picks a
 * model type by the field's runtime type and yields null for unsupported ones. It then adds grid
 * columns to the same flat list with grid-prefixed ids. ApplyMetadata is a separate static step,
 * applied to one model and its matched metadata entry, that sets current and default values per
 * model type and converts date formats. The class keeps no state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Administration = PriraTor.WebApps.Administration;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Fields.Integration;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

public class VueHelper
{
    public IEnumerable<VueFieldModel> AddFieldsToDictionary(
        IEnumerable<Administration.Fields.Field> fields,
        IEnumerable<ItemMetaDataField>? metadata = null)
    {
        // Unsupported field types come back null from For and are dropped here, so the result can
        // be shorter than the input. Grids stay in the list as grid models, and their columns are
        // added after all top-level fields.
        var converted = fields
            .Select(field => For(field))
            .Where(m => m != null)
            .ToList();

        // process grids - flattened - generate column name as Grid1Name.ColumnName - should be unique
        var grids = fields.Where(f => f is GridField).ToList();
        foreach (var field in grids)
        {
            var grid = field as GridField;
            // Columns go through the same For mapping as top-level fields, so unsupported column
            // types are dropped too.
            var gridCols = grid.Columns
                .Select(field => For(field))
                .Where(m => m != null)
                .ToList();
            // For a grid named Grid1 with a column whose id is Amount, the column is added as
            // Grid1.Amount.
            foreach (var col in gridCols)
            {
                col.Id = field.FieldName + "." + col.Id; // adding Grid1Name to header field name to ensure ID found on front end is unique for grids containing same name columns
                converted.Add(col);
            }
        }

        return converted;
    }

    /// <summary>
    /// Cases are tested top to bottom and only the first matching model type runs; models of any
    /// other type are left untouched.
    /// </summary>
    public static void ApplyMetadata(VueFieldModel f, ItemMetaDataField matched)
    {
        switch (f)
        {
            case VueUserInfoFieldModel vueUserInfo:
                vueUserInfo.Value = matched.FieldValue;
                break;
            // apply integration existing values so they can be bound to the lookup controls
            case VueIntegrationFindFieldModel vueIntegrationLookup:
                vueIntegrationLookup.ExistingValue.Value = matched.ConnectorExistingValueId;
                vueIntegrationLookup.ExistingValue.Display = matched.ConnectorExistingValueName;
                break;
            case VueIntegrationLookupFieldModel vueIntegrationLookup:
                // Without a connector id the model keeps whatever existing value it already had.
                if (!String.IsNullOrEmpty(matched.ConnectorExistingValueId))
                {
                    vueIntegrationLookup.ExistingValue = new VueIntegrationLookupExistingFieldModel
                    {
                        Key = matched.ConnectorExistingValueId,
                        Value = matched.ConnectorExistingValueName
                    };
                }

                break;
            case VueLookupFieldModel vueLookupField:
                vueLookupField.ExistingValue = matched.SelectedValue;
                break;
            case VueCustomFieldModel vueCustomField:
                vueCustomField.DefaultValue = matched.DefaultValue;
                vueCustomField.ExistingValue = matched.SelectedValue;
                break;
            case VueDateFieldModel vueDateField:
                vueDateField.Format = String.IsNullOrEmpty(vueDateField.Format) ? "dd/mm/yyyy" : vueDateField.Format;
                // The stored format uses lower-case m for months, which .NET reads as minutes, so
                // every m becomes M: dd/mm/yyyy turns into dd/MM/yyyy.
                var formatForDatepickerDisplay = vueDateField.Format.Replace('m', 'M');
                var formattedDefaultValue = "";
                var nowAsIso = DateTimeOffset.UtcNow.ToString("O");
                // attempt to convert actual default value to ISO compat format, if fails - revert to blank
                if (!String.IsNullOrEmpty(matched.DefaultValue))
                {
                    // The default is always parsed as dd/MM/yyyy with the invariant culture,
                    // whatever Format says. On success it becomes round-trip ISO text at midnight
                    // with the local time zone offset.
                    formattedDefaultValue =
                        DateTimeOffset.TryParseExact(matched.DefaultValue, "dd/MM/yyyy", CultureInfo.InvariantCulture,
                            DateTimeStyles.None,
                            out var dateInfo)
                            ? dateInfo.ToString("O")
                            : formattedDefaultValue;
                }

                // DefaultToday overrides any stored default with the current UTC time, which
                // carries a +00:00 offset.
                vueDateField.DefaultValue = vueDateField.DefaultToday ? nowAsIso : formattedDefaultValue;
                // attempt to convert selected value to ISO compat format, if fails - revert to actual value - datepicker won't display it due to invalid format
                if (!String.IsNullOrEmpty(matched.SelectedValue) && DateTimeOffset.TryParse(matched.SelectedValue, out var existingDateInfo))
                {
                    vueDateField.ExistingValue = existingDateInfo.ToString(formatForDatepickerDisplay);
                }
                else
                {
                    vueDateField.ExistingValue = matched.SelectedValue;
                }
                break;
        }
    }

    /// <summary>
    /// Returns null for any field type without a case. The first matching type pattern wins, so a
    /// field type that derives from another listed type needs its case above the base type's case
    /// to get its own model.
    /// </summary>
    public VueFieldModel? For(Administration.Fields.Field field)
    {
        VueFieldModel? fieldModel = default;
        switch (field)
        {
            case LookupField lookupField:
                fieldModel = new VueLookupFieldModel(lookupField);
                break;
            case IntegrationFindField integrationFindField:
                fieldModel = new VueIntegrationFindFieldModel(integrationFindField);
                break;
            case CustomField customField:
                fieldModel = new VueCustomFieldModel(customField);
                break;
            case ExistingField existingField:
                // Existing fields have no model of their own, so they are rendered as custom
                // fields built from a copy of their shared settings.
                var existingFieldToTreatAsCustom = mapExisting(existingField);
                fieldModel = new VueCustomFieldModel(existingFieldToTreatAsCustom);
                break;
            case ConnectorLookupField connectorLookupField:
                fieldModel = new VueIntegrationLookupFieldModel(connectorLookupField);
                break;
            case DateField dateField:
                fieldModel = new VueDateFieldModel(dateField);
                break;
            case PaymentField paymentField:
                fieldModel = new VuePaymentFieldModel(paymentField);
                break;
            case ImageField imageField:
                fieldModel = new VueImageFieldModel(imageField);
                break;
            case UserInfoField userInfoField:
                fieldModel = new VueUserInfoFieldModel(userInfoField);
                break;
            case NumericField numericField:
                fieldModel = new VueNumericFieldModel(numericField);
                break;
            case BarcodeScanField barcodeScanField:
                fieldModel = new VueBarcodeScanFieldModel(barcodeScanField);
                break;
                case TimeField timeField:
                fieldModel = new VueTimeFieldModel(timeField);
                break;
            case UploadField uploadField:
                fieldModel = new VueUploadFieldModel(uploadField);
                break;
            case ExternalApiField externalApiField:
                fieldModel = new VueExternalAPIFieldModel(externalApiField);
                break;
            case AttachmentViewerField attachmentViewerField:
                fieldModel = new VueAttachmentViewerFieldModel(attachmentViewerField);
                break;
                case GridField gridField:
                fieldModel = new VueGridFieldModel(gridField);
                break;
            case LookupGridField lookupGridField:
                fieldModel = new VueLookupGridFieldModel(lookupGridField);
                break;

            // we don't support the rest
            default:
                return fieldModel;
        }

        return fieldModel;
    }

    /// <summary>
    /// Copies only six display and state settings; every other CustomField property keeps its
    /// default value.
    /// </summary>
    private CustomField mapExisting(ExistingField existing) => new CustomField{
        FieldName = existing.FieldName,
        DisplayName = existing.DisplayName,
        Disabled = existing.Disabled,
        ReadOnly = existing.ReadOnly,
        CustomCss = existing.CustomCss,
        ShowInSummary = existing.ShowInSummary,
    };
}
