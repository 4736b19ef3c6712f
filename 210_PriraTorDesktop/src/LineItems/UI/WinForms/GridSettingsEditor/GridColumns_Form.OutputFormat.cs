/*
 * Handles the output-format settings of a grid column editor form: choosing a folder for separate
 * grid output files, converting grid file formats to and from the names shown in a combo box,
 * enabling output controls when the format changes, and building an integration context for the
 * form. The format change handler checks the loading flag, so changes made while an item is
 * loading leave the controls as they are.
 */
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.LineItems;
using PriraTor.LineItems.Grids;
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;
using PriraTor.Windows.Native;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Windows;
using PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;

namespace PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;

    partial class GridColumns_Form : FenveTia, IGridColumnsEditorPresenter
    {
        readonly PlaceholderReplacer _placeholderReplacer;

        /// <summary>
        /// While true, the format combo change handler does nothing.
        /// </summary>
        bool _loadingItem;
        private readonly IItemProgressFactory _itemProgressFactory;

        const string CSV_FILE = "CSV";
        const string XML_FILE = "XML";


        System.Windows.Forms.TextBox GridSeparateOutputPath_TextBox;

        List<GridOutputDocumentViewModel> _outputDocuments = new();

        void GridSeparateOutputPathBrowse_Button_Click(object sender, EventArgs e)
        {
            try
            {
                var path = "";
                
                // The text box is only updated when the dialog returns true, so cancelling keeps
                // the existing path.
                if (OIFileDialog.BrowseForFolder(this, "Select grid file output directory", "", out path))
                {
                    GridSeparateOutputPath_TextBox.Text = path;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Unknown values fall back to CSV both ways, so a name such as "JSON" maps to
        /// GridFileFormats.CSV, which maps back to "CSV".
        /// </summary>
        static string GridFileFormatToName(GridFileFormats file_format)
        {
            return file_format switch
            {
                GridFileFormats.CSV => CSV_FILE,
                GridFileFormats.XML => XML_FILE,
                _ => CSV_FILE,
            };
        }

        static GridFileFormats GridFileFormatFromName(string format_name)
        {
            return format_name switch
            {
                CSV_FILE => GridFileFormats.CSV,
                XML_FILE => GridFileFormats.XML,
                _ => GridFileFormats.CSV,
            };
        }

        void GridOutputFormat_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_loadingItem)
            {
                // The controls are enabled only when at least one output document exists, whatever
                // format is picked.
                EnableOutputControls(_outputDocuments.Count > 0);
            }
        }

        void AggregateRows_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SetOutputAggregatePropertiesVisible();
        }

        /// <summary>
        /// Each call builds a new context, wrapping this form as its window reference.
        /// </summary>
        public IntegrationContext CreateIntegrationContext() =>
            new IntegrationContext(_appContext, new WrappedWindowReference(this), _itemProgressFactory,
                _placeholderReplacer, false);


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Components are only disposed on an explicit dispose, but the base class is
                // always called.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

    }
