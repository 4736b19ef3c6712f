/*
 * Converts between grid file formats and their display names, updates output controls when the
 * format or row aggregation changes, builds an integration context for this window, and disposes
 * designer components. Both conversions fall back to CSV for unrecognised input.
 */
using System;
using PriraTor.Configuration.Models;
using PriraTor.Core.Integrations;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;
using PriraTor.Desktop.UI.WinForms;

namespace PriraTor.Desktop.LineItems.UI.WinForms
{
    internal partial class GridColumns_Form : FenveTia, IGridColumnsEditorPresenter
    {
        private static string GridFileFormatToName(GridFileFormats file_format)
        {
            switch (file_format)
            {
                case GridFileFormats.CSV:
                    return CSV_FILE;
                case GridFileFormats.XML:
                    return XML_FILE;
                // Formats other than CSV and XML are shown as CSV.
                default:
                    return CSV_FILE;
            }
        }

        private static GridFileFormats GridFileFormatFromName(string format_name)
        {
            switch (format_name)
            {
                case CSV_FILE:
                    return GridFileFormats.CSV;
                case XML_FILE:
                    return GridFileFormats.XML;
                // Unknown names, including null, fall to default and give CSV.
                default:
                    return GridFileFormats.CSV;
            }
        }

        private void GridOutputFormat_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped while an item is loading. Outside loading, output controls are enabled only
            // when at least one output document exists.
            if (!_loadingItem)
            {
                EnableOutputControls(_outputDocuments.Count > 0);
            }
        }

        private void AggregateRows_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SetOutputAggregatePropertiesVisible();
        }

        /// <summary>
        /// Each call builds a new context that wraps this form as its window.
        /// </summary>
        public IntegrationContext CreateIntegrationContext() =>
            new IntegrationContext(_appContext,
                new WrappedWindowReference(this),
                _itemProgressFactory,
                _placeholderReplacer,
                false);

        protected override void Dispose(bool disposing)
        {
            // Components are released only when disposing is true, not on a finalizer pass.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
