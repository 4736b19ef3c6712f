/*
 * Fills the render profile's property grid from a RenderProfileConfiguration. LoadProfileSettings
 * clears the grid and adds one category named after the render type. It then adds a row for every
 * setting, each with its current value, its value from _defaultRenderProfileConfiguration and a
 * validation rule, and finally calls UpdateProperties. MappedText turns the stored values of the
 * mapped lookups into display text, falling back to the first choice.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class RenderProfile_Form
    {
        /// <summary>
        /// Every row goes under this one category id.
        /// </summary>
        private const string RENDER_CATEGORY_ID = "RenderProfile";

        /// <summary>
        /// Fills the grid with the profile's settings (every row, as SaveProfileSettings reads every row back), then
        /// shows only the rows of the profile's render type. The grid's change events are ignored while loading.
        /// </summary>
        private void LoadProfileSettings(RenderProfileConfiguration profile_settings)
        {
            // Reset in the finally block, so an exception while building rows does not leave the
            // flag set.
            _isLoading = true;
            try
            {
                // A fixed list is used when the constants supply no paper size options.
                var paper_sizes = ApplicationConstants.PAPER_SIZE_OPTIONS ?? new[]
                {
                    ApplicationConstants.PAPER_SIZE_A3, ApplicationConstants.PAPER_SIZE_A4, ApplicationConstants.PAPER_SIZE_A5,
                    ApplicationConstants.PAPER_SIZE_LETTER, ApplicationConstants.PAPER_SIZE_LEGAL, ApplicationConstants.PAPER_SIZE_LEDGER,
                    ApplicationConstants.PAPER_SIZE_CUSTOM,
                };
                // Falls back in the same way for the colour conversion choices.
                var colour_conversions = ApplicationConstants.IMPORT_COLOUR_OPTIONS ?? new[]
                {
                    ApplicationConstants.IMPORT_COLOUR_AUTO, ApplicationConstants.IMPORT_COLOUR_BW, ApplicationConstants.IMPORT_COLOUR_GRAY,
                    ApplicationConstants.IMPORT_COLOUR_24BIT,
                };
                // These hold the display texts for values stored through the mappers, and the
                // first entry of each list is the text shown for an unmapped value.
                var body_modes = new List<string> { "Ignore", "Append", "Prepend", "Append to Each Document", "Prepend to Each Document" };
                var separator_types = new List<string> { "As a Single Document", "As Separate Documents", "With Separator Pages" };
                // Every row takes its default value from here alongside the profile's current
                // value.
                var defaults = _defaultRenderProfileConfiguration;

                // Clearing first lets the method run again for another profile without duplicating
                // rows.
                MainPropertyGrid.Clear();
                // The caption is the render type's name followed by " render settings".
                MainPropertyGrid.AddCategory(RENDER_CATEGORY_ID, RenderTypeToName(profile_settings.RenderType) + " render settings");

                // Numbers are shown as text in the current culture and must parse as positive
                // whole numbers.
                MainPropertyGrid.AddTextProperty(RESOLUTION_PROPERTY_ID, RENDER_CATEGORY_ID, "The resolution (DPI) pages are rendered at.",
                    profile_settings.Resolution.ToString(), defaults.Resolution.ToString(), TextBoxValidations.PositiveInteger, "Resolution");
                // Lookup rows take the current choice, the full choice list and the default
                // choice.
                MainPropertyGrid.AddLookupProperty(PAGE_SIZE_PROPERTY_ID, RENDER_CATEGORY_ID, "The paper size pages are rendered on.",
                    profile_settings.PaperSize, paper_sizes.ToList(), defaults.PaperSize, true, "Page Size");
                // Custom paper sizes may be fractional, so these rows use the positive decimal
                // check.
                MainPropertyGrid.AddTextProperty(CUSTOM_PAPER_HEIGHT_PROPERTY_ID, RENDER_CATEGORY_ID, "The height of a custom paper size.",
                    profile_settings.CustomPaperHeight.ToString(), defaults.CustomPaperHeight.ToString(), TextBoxValidations.PositiveDecimalValidation, "Custom Paper Height");
                MainPropertyGrid.AddTextProperty(CUSTOM_PAPER_WIDTH_PROPERTY_ID, RENDER_CATEGORY_ID, "The width of a custom paper size.",
                    profile_settings.CustomPaperWidth.ToString(), defaults.CustomPaperWidth.ToString(), TextBoxValidations.PositiveDecimalValidation, "Custom Paper Width");
                // Check box rows take the current flag and the default flag.
                MainPropertyGrid.AddCheckBoxProperty(LANDSCAPE_PROPERTY_ID, RENDER_CATEGORY_ID, "Render pages in landscape.",
                    profile_settings.Landscape, defaults.Landscape, display_name: "Landscape");
                // The image limits share the display names Resolution Min and Resolution Max with
                // the PDF limits; their property ids keep the rows apart.
                MainPropertyGrid.AddTextProperty(IMAGE_MIN_RESOLUTION_PROPERTY_ID, RENDER_CATEGORY_ID, "The lowest resolution (DPI) an imported image keeps.",
                    profile_settings.ImageResolutionMin.ToString(), defaults.ImageResolutionMin.ToString(), TextBoxValidations.PositiveInteger, "Resolution Min");
                MainPropertyGrid.AddTextProperty(IMAGE_MAX_RESOLUTION_PROPERTY_ID, RENDER_CATEGORY_ID, "The highest resolution (DPI) an imported image keeps.",
                    profile_settings.ImageResolutionMax.ToString(), defaults.ImageResolutionMax.ToString(), TextBoxValidations.PositiveInteger, "Resolution Max");
                // The PDF import limits are checked as positive whole numbers, the same as the
                // image limits.
                MainPropertyGrid.AddTextProperty(PDF_MIN_RESOLUTION_PROPERTY_ID, RENDER_CATEGORY_ID, "The lowest resolution (DPI) an imported PDF is rendered at.",
                    profile_settings.PdfImportResolutionMin.ToString(), defaults.PdfImportResolutionMin.ToString(), TextBoxValidations.PositiveInteger, "Resolution Min");
                MainPropertyGrid.AddTextProperty(PDF_MAX_RESOLUTION_PROPERTY_ID, RENDER_CATEGORY_ID, "The highest resolution (DPI) an imported PDF is rendered at.",
                    profile_settings.PdfImportResolutionMax.ToString(), defaults.PdfImportResolutionMax.ToString(), TextBoxValidations.PositiveInteger, "Resolution Max");
                // The colour conversion choices come from the option list or its fallback.
                MainPropertyGrid.AddLookupProperty(COLOUR_CONVERSION_PROPERTY_ID, RENDER_CATEGORY_ID, "The colour an imported PDF is converted to.",
                    profile_settings.ImportPdfColourConversion, colour_conversions.ToList(), defaults.ImportPdfColourConversion, true, "Colour Conversion");
                MainPropertyGrid.AddCheckBoxProperty(INCLUDE_ZIP_SUMMARY_ID, RENDER_CATEGORY_ID, "Add a page listing the archive's contents.",
                    profile_settings.IncludeZipSummary, defaults.IncludeZipSummary, display_name: "Include Summary");
                // Both the current and the default body mode are mapped to display text, so an
                // unmapped stored value shows as Ignore.
                MainPropertyGrid.AddLookupProperty(INCLUDE_BODY_PROPERTY_ID, RENDER_CATEGORY_ID, "Where the email's body goes.",
                    MappedText(_includeBodyMapper, profile_settings.IncludeEmailBody, body_modes), body_modes, MappedText(_includeBodyMapper, defaults.IncludeEmailBody, body_modes), true, "Include Body");
                MainPropertyGrid.AddCheckBoxProperty(INCLUDE_HEADER_PROPERTY_ID, RENDER_CATEGORY_ID, "Include the email's header with its body.",
                    profile_settings.IncludeEmailHeader, defaults.IncludeEmailHeader, display_name: "Include Header");
                // An unmapped combine action shows as As a Single Document.
                MainPropertyGrid.AddLookupProperty(SEPARATOR_TYPE_PROPERTY_ID, RENDER_CATEGORY_ID, "How the attachments are separated.",
                    MappedText(_separatorTypesMapper, profile_settings.CombineAttachmentsAction, separator_types), separator_types,
                    MappedText(_separatorTypesMapper, defaults.CombineAttachmentsAction, separator_types), true, "Attachments");
                MainPropertyGrid.AddCheckBoxProperty(INCLUDE_IMAGES_PROPERTY_ID, RENDER_CATEGORY_ID, "Import the attached images.",
                    profile_settings.IncludeAttachedImages, defaults.IncludeAttachedImages, display_name: "Include Images");
                // Filters, names, commands and paths are free text and get no validation.
                MainPropertyGrid.AddTextProperty(IMAGE_ATTACHMENT_FILTER, RENDER_CATEGORY_ID, "The attached images imported (file name filter).",
                    profile_settings.ImageAttachmentFilter, defaults.ImageAttachmentFilter, TextBoxValidations.None, "Image Filter");
                MainPropertyGrid.AddCheckBoxProperty(INCLUDE_DOCUMENTS_PROPERTY_ID, RENDER_CATEGORY_ID, "Import the attached documents.",
                    profile_settings.IncludeAttachedDocuments, defaults.IncludeAttachedDocuments, display_name: "Include Documents");
                // A check box row, added with its current and default flags like the other
                // toggles.
                MainPropertyGrid.AddCheckBoxProperty(REMOVE_OFFICE_DOCUMENT_TRACKING_CHANGES, RENDER_CATEGORY_ID, "Remove tracked changes before rendering.",
                    profile_settings.RemoveOfficeDocumentTrackingChanges, defaults.RemoveOfficeDocumentTrackingChanges, display_name: "Remove Tracked Changes");
                MainPropertyGrid.AddTextProperty(DOCUMENT_ATTACHMENT_FILTER_ID, RENDER_CATEGORY_ID, "The attached documents imported (file name filter).",
                    profile_settings.DocumentAttachmentFilter, defaults.DocumentAttachmentFilter, TextBoxValidations.None, "Document Filter");
                MainPropertyGrid.AddTextProperty(DOCUMENT_ATTACHMENT_EXCLUSIONS_ID, RENDER_CATEGORY_ID, "The attachments left out (file name filter).",
                    profile_settings.DocumentAttachmentExclusions, defaults.DocumentAttachmentExclusions, TextBoxValidations.None, "Exclusions");
                // A free-text row, so any layout name typed is accepted.
                MainPropertyGrid.AddTextProperty(LAYOUT_NAME_PROPERTY_ID, RENDER_CATEGORY_ID, "The drawing layout rendered.",
                    profile_settings.DrawingLayoutName, defaults.DrawingLayoutName, TextBoxValidations.None, "Layout Name");
                MainPropertyGrid.AddTextProperty(FILE_NAME_FILTER_PROPERTY_ID, RENDER_CATEGORY_ID, "The files the custom renderer takes (file name filter).",
                    profile_settings.FileNameFilter, defaults.FileNameFilter, TextBoxValidations.None, "File Name Filter");
                MainPropertyGrid.AddTextProperty(RUN_COMMAND_PROPERTY_ID, RENDER_CATEGORY_ID, "The command that renders the file.",
                    profile_settings.RunCommand, defaults.RunCommand, TextBoxValidations.None, "Run Command");
                // This is the last row; each of these ids is what SaveProfileSettings reads back.
                MainPropertyGrid.AddTextProperty(OUTPUT_FILE_PATH_PROPERTY_ID, RENDER_CATEGORY_ID, "The file the command writes.",
                    profile_settings.OutputFilePath, defaults.OutputFilePath, TextBoxValidations.None, "Output File Path");

                // Runs only after every row exists, and still while _isLoading is set.
                UpdateProperties();
            }
            finally
            {
                // Cleared on both success and failure, so later grid edits are no longer treated
                // as loading.
                _isLoading = false;
            }
        }

        // A stored value the form has no text for shows as the first choice.
        private static string MappedText<T>(PriraTor.Collections.ValueMapper<T, string> mapper, T value, IList<string> choices)
            => mapper.Contains(value) ? mapper[value] : choices[0];
    }
}
