/*
 * Lets the user view, edit, save and print the barcode print templates kept in the application
 * settings. A Show method or SetupStandaloneMode runs SetupForm, which fills the type and profile
 * combo boxes and then loads one template through LoadBarcode and LoadSettings into the controls.
 * SaveSettings copies the controls back into that template and serialises the settings. The flags
 * _showingBarcode, _isLoading and _unsavedChanges guard changes made in code and drive the save
 * prompt when the profile changes. The type combo lists names in sorted order, while templates
 * store an index into the unsorted list, so two methods translate between the orders.
 */
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Barcodes;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Routing;
using PriraTor.Core.Settings;
using PriraTor.Core.Text.Placeholders;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Controls;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Images.Drarivan;
using PriraTor.Placeholders;
using PriraTor.Windows.WinForms.Controls;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace PriraTor.Desktop.Dialogs
{
	internal partial class BarcodePrinting_Form : FenveTia
	{
		/// <summary>
		/// Annotation image path, copied in from and out to the caller by
		/// ShowBarcodePrintingFormForAnnotation.
		/// </summary>
		string _barcodeImagePath = string.Empty;

		PrintableBarcode[] _supportedBarcodeTypes;

		/// <summary>
		/// While true, Barcodes_ComboBox_SelectedIndexChanged neither prompts nor loads, so text or
		/// list changes made in code do not trigger a reload.
		/// </summary>
		bool _showingBarcode;

		/// <summary>
		/// Name of the template last loaded by LoadSettings. SaveSettings writes to this template,
		/// and a failed save restores the combo text to it.
		/// </summary>
		string _currentBarcode;

		/// <summary>
		/// Set only by SetupStandaloneMode. LoadSettings uses it to hide the attachment group and
		/// show the menu strip.
		/// </summary>
		bool _standAlone;

		bool _changesMade;

		/// <summary>
		/// Raised while LoadSettings fills the controls from a template, and lowered when it
		/// finishes.
		/// </summary>
		bool _isLoading;

		string _lastSaveLocation;

		/// <summary>
		/// Drives the save prompt when another profile is selected. It is cleared after a load,
		/// after overrides are applied, and after a successful save.
		/// </summary>
		bool _unsavedChanges;

		bool _displayingBarcode;
		PlaceholderReplacer _placeholderReplacer;

		bool _suppressMessages;

		/// <summary>
		/// Set when override values are passed in, to hold back the printing instructions.
		/// </summary>
		bool _cancelQueryLoad;

		bool _previewOff;

		/// <summary>
		/// Set by SetupForm when a template name is passed in. BarcodePrinting_Form_Shown then
		/// prints without user input.
		/// </summary>
		bool _autoPrint;

		bool _barcodeAnnotated;  // Passed by ref in ShowBarcodePrintingFormForAnnotation()
		Point _barcodeOffset;  // Passed by ref in ShowBarcodePrintingFormForAnnotation()

		/// <summary>
		/// Barcode type names in the order BarcodeUtil returns them. A template's BarcodeStyle is
		/// an index into this array.
		/// </summary>
		string[] _unsortedBarcodeTypes;

		/// <summary>
		/// The same names naturally sorted. This is the order BarcodeType_ComboBox shows, so the
		/// combo's SelectedIndex indexes this array.
		/// </summary>
		string[] _sortedBarcodeTypes;



		/// <summary>
		/// Profile loaded when no name is passed in and the settings hold no current template name.
		/// </summary>
		const string DEFAULT_BARCODE_NAME = "_Default";
		const string DEFAULT_IMAGE_NAME = "recent_barcode_label.tif";

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
		private System.Windows.Forms.GroupBox BarcodeControls_GroupBox;
		private System.Windows.Forms.FlowLayoutPanel BarcodeControls_FlowLayoutPanel;
		private System.Windows.Forms.ComboBox Barcodes_ComboBox;
		private IconButton New_Button;
		private IconButton Copy_Button;
		private IconButton Rename_Button;
		private IconButton Delete_Button;
		private System.Windows.Forms.GroupBox PrinterSettings_GroupBox;
		private System.Windows.Forms.TableLayoutPanel PrinterSettings_TableLayoutPanel;
		private System.Windows.Forms.Label BarcodePrinter_Label;
		private System.Windows.Forms.TextBox BarcodePrinter_TextBox;
		private System.Windows.Forms.Button BrowseForBarcodePrinter_Button;
		private System.Windows.Forms.Label Copies_Label;
		private System.Windows.Forms.TextBox Copies_TextBox;
		private System.Windows.Forms.Label XOffset_Label;
		private System.Windows.Forms.Label YOffset_Label;
		private System.Windows.Forms.TextBox XOffset_TextBox;
		private System.Windows.Forms.TextBox YOffset_TextBox;
		private System.Windows.Forms.CheckBox PrintVertically_CheckBox;
		private System.Windows.Forms.CheckBox Increment_CheckBox;
		private System.Windows.Forms.CheckBox FormFeed_CheckBox;
		private System.Windows.Forms.CheckBox Delay_CheckBox;
		private System.Windows.Forms.TextBox Delay_TextBox;
		private System.Windows.Forms.Label PercentWidthOfPage_Label;
		private System.Windows.Forms.TextBox PercentWidthOfPage_TextBox;
		private System.Windows.Forms.GroupBox BarcodeSettings_GoupBox;
		private System.Windows.Forms.GroupBox AttachmentSettings_GroupBox;
		private System.Windows.Forms.TableLayoutPanel AttachmentSettings_TableLayoutPanel;
		private System.Windows.Forms.CheckBox AttachBarcode_CheckBox;
		private System.Windows.Forms.Label AttachmentXOffset_Label;
		private System.Windows.Forms.Label AttachmentYOffset_Label;
		private System.Windows.Forms.Button Attach_Button;
		private System.Windows.Forms.TextBox AttachmentXOffset_TextBox;
		private System.Windows.Forms.TextBox AttachmentYOffset_TextBox;
		private System.Windows.Forms.FlowLayoutPanel ImportExportButtons_FlowLayoutPanel;
		private System.Windows.Forms.Button Close_Button;
		private System.Windows.Forms.Button Save_Button;
		private System.Windows.Forms.Button Print_Button;
		private System.Windows.Forms.Button Import_Button;
		private System.Windows.Forms.Button ExportImage_Button;
		private System.Windows.Forms.Button Coversheet_Button;
		private System.Windows.Forms.GroupBox Preview_GroupBox;
		private System.Windows.Forms.TableLayoutPanel BarcodeSettings_TableLayoutPanel;
		private System.Windows.Forms.Label BarcodeType_Label;
		private System.Windows.Forms.ComboBox BarcodeType_ComboBox;
		private System.Windows.Forms.Label BarcodeValue_Label;
		private System.Windows.Forms.TextBox BarcodeValue_TextBox;
		private System.Windows.Forms.Label BarcodeHeader_Label;
		private System.Windows.Forms.TextBox BarcodeHeader_TextBox;
		private System.Windows.Forms.CheckBox EnableChecksum_CheckBox;
		private System.Windows.Forms.Label ModuloValue_Label;
		private System.Windows.Forms.TextBox ModuloValue_TextBox;
		private System.Windows.Forms.Label WeightingMask_Label;
		private System.Windows.Forms.TextBox WeightingMask_TextBox;
		private System.Windows.Forms.TextBox BarcodePart2_TextBox;
		private System.Windows.Forms.TextBox ChecksumValue_TextBox;
		private System.Windows.Forms.GroupBox SizingOptions_GroupBox;
		private TablessTabControl BarcodeSettings_TablessTabControl;
		private System.Windows.Forms.TabPage Settings1D_TabPage;
		private System.Windows.Forms.TableLayoutPanel Settings2D_TableLayoutPanel;
		private System.Windows.Forms.TabPage Settings2D_TabPage;
		private System.Windows.Forms.TextBox TextFontSize1D_TextBox;
		private System.Windows.Forms.TextBox ValueGap1D_TextBox;
		private System.Windows.Forms.TextBox MinimumBarSize1D_TextBox;
		private System.Windows.Forms.Label Height1D_Label;
		private System.Windows.Forms.Label MinimumBarSize1D_Label;
		private System.Windows.Forms.Label ValueGap1D_Label;
		private System.Windows.Forms.Label TextFontSize1D_Label;
		private System.Windows.Forms.TextBox Height1D_TextBox;
		private System.Windows.Forms.TableLayoutPanel Settings3D_TableLayoutPanel;
		private System.Windows.Forms.TextBox ErrorCorrection2D_TextBox;
		private System.Windows.Forms.TextBox Rows2D_TextBox;
		private System.Windows.Forms.TextBox Columns2D_TextBox;
		private System.Windows.Forms.TextBox Width2D_TextBox;
		private System.Windows.Forms.TextBox Height2D_TextBox;
		private System.Windows.Forms.TextBox TextFontSize2D_TextBox;
		private System.Windows.Forms.Label TextFontSize2D_Label;
		private System.Windows.Forms.Label Height2D_Label;
		private System.Windows.Forms.Label Width2D_Label;
		private System.Windows.Forms.Label Columns2D_Label;
		private System.Windows.Forms.Label Rows2D_Label;
		private System.Windows.Forms.Label ErrorCorrection2D_Label;
		private Drarivan.ImagXpressSdk.ImageXView Preview_ImageXView;
		private Drarivan.ImagXpressSdk.ImagXpress ImagXpress_Control;
		private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
		private System.Windows.Forms.MenuStrip Form_MenuStrip;
		private System.Windows.Forms.ToolStripMenuItem adminToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem licensingToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
		private ToolTip Main_ToolTip;
		private CheckBox FitToPreview_CheckBox;
		private System.Windows.Forms.ComboBox Automation_ComboBox;

		/// <summary>
		/// UI constructor - called by the System, do not call this one.
		/// </summary>
		public BarcodePrinting_Form(PriraTor.Core.Common.AppContext app_context, ILogger logger) : base(app_context, logger)
		{
			InitializeComponent();
		}

		private async void BarcodePrinting_Form_Shown(object sender, EventArgs e)
		{
			// The auto-print action comes from the loaded template, since LoadSettings calls
			// SetAutoPrintAction. SetupForm must therefore have run before the form is shown.
			if (_autoPrint)
			{
				await AutoPrintBarcode(GetAutoPrintAction(), CancellationToken.None);
			}
		}


		internal bool SetupStandaloneMode()
		{
			// Standalone mode shows the form in the taskbar and builds its own placeholder
			// replacer, because no caller supplies one.
			this._standAlone = true;
			this.ShowInTaskbar = true;

			_placeholderReplacer = PlaceholderReplacerFactory.CreateSession(
				new UserSessionDetailsAdaptor(_appContext),
				ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings),
				_logger);

			// Empty arguments leave _autoPrint false, so the form opens without printing and loads
			// the current or default template.
			return SetupForm(string.Empty, string.Empty, string.Empty, string.Empty);
		}


		/// <summary>
		/// Shows the Barcode Printing Form 
		/// </summary>
		/// <param name="owner">Parent Window</param>
		/// <param name="placeholder_replacer">Used when printing bqarcodes with placeholders</param>
		/// <param name="barcode_name">Name of the initial barcode to be loaded</param>
		/// <param name="header_suffix">Any additional text to append to the barcode header</param>
		internal DialogResult ShowBarcodePrintingForm(IWin32Window owner, PlaceholderReplacer placeholder_replacer, string barcode_name, string barcode_value, string barcode_header, string header_suffix)
		{
			try
			{
				// The finally block logs the close even when setup or the dialog throws.
				_logger.LogInformation("Showing Barcode Printer Dialog");
				_placeholderReplacer = placeholder_replacer;

				// SetupForm is passed as a delegate, so the combos are filled and the template is
				// loaded inside the dialog call rather than before it.
				return ShowOIDialog(owner, delegate ()
				{
					return SetupForm(barcode_name, barcode_value, barcode_header, header_suffix);
				}, null);
			}
			finally
			{
				_logger.LogInformation("Barcode Printer Dialog Closed");
			}
		}


		internal DialogResult ShowBarcodePrintingFormForAnnotation(IWin32Window owner, PlaceholderReplacer placeholder_replacer, ref bool barcode_annotated, ref string barcode_image_filepath, ref Point barcode_offset)
		{
			// The incoming ref values seed the fields. They are copied back only when the dialog
			// returns OK, so any other result leaves the caller's variables as they were.
			_barcodeAnnotated = barcode_annotated;
			_barcodeImagePath = barcode_image_filepath;
			_barcodeOffset = barcode_offset;

			// An empty template name means no auto-print here, and the current or default template
			// is loaded.
			DialogResult result = ShowBarcodePrintingForm(owner, placeholder_replacer, string.Empty, string.Empty, string.Empty, string.Empty);

			if (result == System.Windows.Forms.DialogResult.OK)
			{
				barcode_annotated = _barcodeAnnotated;
				barcode_image_filepath = _barcodeImagePath;
				barcode_offset = _barcodeOffset;

			}

			return result;
		}

		/// <summary>
		/// unlock Drarivan components.
		/// </summary>
		private void UnlockRuntimes()
		{
			((IImagXpressLicensing)ExternalLicensingProxy.Instance)
				.Unlock(ImagXpress_Control);
		}

		private bool SetupForm(string barcode_name, string barcode_value, string barcode_header, string header_suffix)
		{
			// The imaging control is unlocked before any barcode is loaded and displayed.
			ResetFormTitle();
			UnlockRuntimes();

			_supportedBarcodeTypes = BarcodeUtil.GetSupportedBarcodes();
			_unsortedBarcodeTypes = BarcodeUtil.GetBarcodeNamesFromBarcodeTypeDetailsArray(_supportedBarcodeTypes);
			// The sorted copy feeds the type combo. The unsorted array keeps the order that stored
			// BarcodeStyle indexes refer to.
			_sortedBarcodeTypes = _unsortedBarcodeTypes.NaturalSort(StringComparison.CurrentCultureIgnoreCase).ToArray();

			// Filling the combos changes their selection, so _showingBarcode is held true to keep
			// the profile handler from loading or prompting in the middle of setup.
			_showingBarcode = true;
			FillBarcodeTypesComboBox();
			FillBarcodeProfilesComboBox("");
			_showingBarcode = false;
			_previewOff = false;

			// A named template marks an automated call. BarcodePrinting_Form_Shown then prints
			// once the form appears.
			_autoPrint = !string.IsNullOrEmpty(barcode_name);

			//load given barcode from barcode name given., or else load known barcode
			if (!string.IsNullOrEmpty(barcode_name))
			{
				// Template choice goes in priority order: the passed name, then the settings'
				// current template name, then DEFAULT_BARCODE_NAME.
				LoadBarcode(barcode_name, barcode_value, barcode_header, header_suffix);
			}
			else if (!string.IsNullOrEmpty(_appContext.AppConfig.CurrentBarcodePrintTemplateName))
			{
				LoadBarcode(_appContext.AppConfig.CurrentBarcodePrintTemplateName, barcode_value, barcode_header, header_suffix);
			}
			else
			{
				LoadBarcode(DEFAULT_BARCODE_NAME, barcode_value, barcode_header, header_suffix);
			}

			// The save location is set after the load, from BarcodeUtil.PicturesPath.
			_lastSaveLocation = BarcodeUtil.PicturesPath(_appContext);

			return true;
		}

		/// <summary>
		/// Loads the named barcode,, applying any overrides.
		/// Does work to handle custom header suffixes (separators).
		/// </summary>
		private void LoadBarcode(string barcode_name, string barcode_value, string barcode_header, string header_suffix)
		{
			// Overrides are applied after LoadSettings, so they win over the stored template
			// values. None of them is saved unless the user saves.
			bool overrides_given = false;

			// Setting Barcodes_ComboBox.Text below would otherwise fire the profile handler and
			// load the template a second time.
			_showingBarcode = true;
			if (!String.IsNullOrEmpty(barcode_name))
			{
				Barcodes_ComboBox.Text = barcode_name;

				//then go ahead and populate the rest of the values.. using overrides if available.
				LoadSettings(barcode_name);

				if (!string.IsNullOrEmpty(barcode_value))
				{
					BarcodeValue_TextBox.Text = barcode_value;
					overrides_given = true;
					_suppressMessages = true; //don't want to see the instructions on how to print this barcode.
					_unsavedChanges = false; //don't want to show save changes dialog.
				}

				if (!string.IsNullOrEmpty(barcode_header))
				{
					BarcodeHeader_TextBox.Text = barcode_header;
					overrides_given = true;
					_suppressMessages = true;
					_unsavedChanges = false;
				}

				if (!string.IsNullOrEmpty(header_suffix))
				{
					// The suffix is appended to whatever header is now shown, either the override
					// or the stored description. For example, header "Box" and suffix " - 2" give
					// "Box - 2".
					BarcodeHeader_TextBox.Text += header_suffix;
					overrides_given = true;
					_suppressMessages = true;
					_unsavedChanges = false;
				}

				// LoadSettings has already displayed the stored value. The display runs again only
				// when overrides changed the fields and a value is present. An empty value instead
				// clears the preview.
				if (overrides_given && !String.IsNullOrEmpty(BarcodeValue_TextBox.Text))
				{
					ValidateAndDisplayBarcode(GetCurrentBarcodeDetails(), true);
				}
				else if (string.IsNullOrEmpty(BarcodeValue_TextBox.Text))
				{
					//null value for barcode, so don't show the image.
					Preview_ImageXView.Image = null;
				}
			}
			// This is reset even when the name was empty and nothing was loaded.
			_showingBarcode = false;
		}

		private void FillBarcodeTypesComboBox()
		{
			FormUtil.FillComboBox(BarcodeType_ComboBox, _sortedBarcodeTypes, true, false);
		}

		private void FillBarcodeProfilesComboBox(string barcode_name = "")
		{
			try
			{
				// Drawing is suspended and the combo disabled while it is refilled. The finally
				// block restores both even if filling throws.
				Barcodes_ComboBox.SuspendDrawing();
				Barcodes_ComboBox.Enabled = false;

				var sorted = _appContext.AppConfig.BarcodePrintTemplates.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase);
				FormUtil.FillComboBox(Barcodes_ComboBox, sorted, true, false);
				// The requested name, DEFAULT_BARCODE_NAME and index 0 are all passed to decide
				// which entry is selected after the refill.
				FormUtil.SafeComboBoxTextSelect_Deprecated(Barcodes_ComboBox, barcode_name, DEFAULT_BARCODE_NAME, 0, StringComparison.CurrentCultureIgnoreCase);
			}
			finally
			{
				Barcodes_ComboBox.Enabled = true;
				Barcodes_ComboBox.ResumeDrawing();
			}
		}

		private int GetCurrentBarcodeStyleIndex()
		{
			// Turns the combo's position in the sorted list into the unsorted index that templates
			// store.
			return GetBarcodeStyleIndex(BarcodeType_ComboBox.SelectedIndex);
		}

		/// <summary>
		/// Gets the barcode style index
		/// Potentially double map
		/// </summary>
		/// <returns>SelectedIndex</returns>
		private int GetBarcodeStyleIndex(int barcode_style_index)
		{
			// Returns -1 when the index is out of range for either array, when the arrays are not
			// yet built, or when no name matches. For example, if the sorted list has "A" at 0 and
			// the unsorted list has "A" at 2, an input of 0 returns 2.
			int index = -1;
			if (barcode_style_index > -1 && this._unsortedBarcodeTypes != null && this._sortedBarcodeTypes != null && barcode_style_index < this._unsortedBarcodeTypes.Length && barcode_style_index < this._sortedBarcodeTypes.Length)
			{
				var barcode_style_name = _sortedBarcodeTypes[barcode_style_index];
				index = Array.FindIndex(this._unsortedBarcodeTypes, v => string.Equals(v, barcode_style_name, StringComparison.CurrentCultureIgnoreCase));
			}

			return index;
		}

		/// <summary>
		/// Sets the barcode style selected index.
		/// Potentially double map
		/// </summary>
		private void SetCurrentBarcodeStyle(int barcode_style_index)
		{
			// This is the reverse of GetBarcodeStyleIndex. The stored unsorted index is looked up
			// by name in the sorted list to find the combo position.
			int index = -1;
			if (this._unsortedBarcodeTypes != null && this._sortedBarcodeTypes != null && barcode_style_index < this._unsortedBarcodeTypes.Length && barcode_style_index < this._sortedBarcodeTypes.Length)
			{
				var barcode_style_name = _unsortedBarcodeTypes[barcode_style_index];
				index = Array.FindIndex(this._sortedBarcodeTypes, v => string.Equals(v, barcode_style_name, StringComparison.CurrentCultureIgnoreCase));
			}


			// A style that cannot be mapped leaves the selection unchanged and reports an error to
			// the user.
			if (index > -1 && index < BarcodeType_ComboBox.Items.Count)
			{
				BarcodeType_ComboBox.SelectedIndex = index;
			}
			else
			{
				LoggingNotification.LogErrorAndShowUser(String.Format("Barcode Style (ID: {0}) could not be found in the list of supported barcodes", barcode_style_index), string.Empty);
			}
		}

		private void LoadSettings(string barcode_name)
		{
			try
			{
				// An unknown name is only logged. The controls keep the previous template's values
				// and _currentBarcode is not changed.
				BarcodePrintTemplateConfiguration barcode = _appContext.AppConfig.BarcodePrintTemplates.ItemOrNullByName(barcode_name);
				if (barcode != null)
				{
					_currentBarcode = barcode.Name;
					_isLoading = true;

					//main strip
					BarcodeValue_TextBox.Text = barcode.BarcodeValue ?? string.Empty;
					BarcodePart2_TextBox.Text = barcode.BarcodeSuffix ?? string.Empty;
					// A stored style outside the combo's range falls back to the first entry in
					// the list.
					if (barcode.BarcodeStyle > -1 && barcode.BarcodeStyle < BarcodeType_ComboBox.Items.Count)
						SetCurrentBarcodeStyle(barcode.BarcodeStyle);
					else
						BarcodeType_ComboBox.SelectedIndex = 0;
					BarcodeHeader_TextBox.Text = barcode.BarcodeDescription;

					//checksum
					ModuloValue_TextBox.Text = barcode.ModuloValue;
					WeightingMask_TextBox.Text = barcode.ModuloWeightingMask;
					// The checksum box is derived, not stored: a non-empty modulo value turns it
					// on. ToggleChecksumControls then recomputes the checksum or clears the
					// fields.
					EnableChecksum_CheckBox.Checked = !String.IsNullOrEmpty(ModuloValue_TextBox.Text);
					ToggleChecksumControls();

					//barcode settings tab
					Height1D_TextBox.Text = barcode.BarcodeHeight.ToString();
					MinimumBarSize1D_TextBox.Text = barcode.BarcodeBarsize.ToString();
					ValueGap1D_TextBox.Text = barcode.BarcodeValueGap.ToString();
					// The font size goes only to the tab that matches the style just selected.
					// Height is written to both the 1D and 2D boxes.
					if (!Using2DBarcode())
					{
						TextFontSize1D_TextBox.Text = barcode.BarcodeTextFontSize.ToString();
					}
					else
					{
						TextFontSize2D_TextBox.Text = barcode.BarcodeTextFontSize.ToString();
					}
					Height2D_TextBox.Text = barcode.BarcodeHeight.ToString();
					Width2D_TextBox.Text = barcode.Width2D.ToString();
					Columns2D_TextBox.Text = barcode.Columns2D.ToString();
					Rows2D_TextBox.Text = barcode.Rows2D.ToString();
					ErrorCorrection2D_TextBox.Text = barcode.ErrorCorrection2D.ToString();
					Main_ToolTip.SetToolTip(ErrorCorrection2D_Label, "The error correction level for the PDF417 ranges from a low of 0 (2 code words of error correction) to a high of 8 (512 code words of error correction).\nA high error correction level should be used in application where symbol damage is expected. \nIt is recomended that the Auto (-1) error correction level be used in most cases.");

					//printer tab
					BarcodePrinter_TextBox.Text = SelectedPrinterName(barcode) ?? string.Empty;
					ApplyMissingPrinterName(barcode, BarcodePrinter_TextBox.Text);

					PrintVertically_CheckBox.Checked = barcode.BarcodePrintVertically;
					XOffset_TextBox.Text = barcode.BarcodePrinterXOffset.ToString();
					YOffset_TextBox.Text = barcode.BarcodePrinterYOffset.ToString();
					Copies_TextBox.Text = barcode.BarcodePrinterCopies.ToString();
					Increment_CheckBox.Checked = barcode.BarcodeIncrementSuffix;
					FormFeed_CheckBox.Checked = barcode.BarcodePrinterRequiresFormFeed;
					Delay_CheckBox.Checked = barcode.PrintSlowly;
					// The delay box is filled only when slow printing is on. Otherwise it keeps
					// whatever text it already held.
					if (Delay_CheckBox.Checked) Delay_TextBox.Text = barcode.DelayLength.ToString();
					PercentWidthOfPage_TextBox.Text = barcode.PercentWidthOfPage.ToString();

					//attachment tab
					AttachmentSettings_GroupBox.Visible = !this._standAlone;
					Form_MenuStrip.Visible = this._standAlone;
					AttachBarcode_CheckBox.Checked = barcode.BarcodeAttachAsAnnotation;
					AttachmentXOffset_TextBox.Text = barcode.BarcodeViewerXOffset.ToString();
					AttachmentYOffset_TextBox.Text = barcode.BarcodeViewerYOffset.ToString();

					//preview
					FitToPreview_CheckBox.Checked = _appContext.AppConfig.BarcodeFitToPreviewPane;

					//automation
					SetAutoPrintAction(barcode.AutoPrintAction);

					// The preview is built from the fully populated controls. _unsavedChanges is
					// then cleared, since the load itself is not an edit.
					ValidateAndDisplayBarcode(GetCurrentBarcodeDetails(), true);
					_unsavedChanges = false;
					this._isLoading = false;
				}
				else
				{
					_logger.LogError("Error during setup: Barcode not found.");
				}
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
			}
		}


		/// <summary>
		/// Gets Printer Name for a given print template
		/// </summary>
		/// <returns>Printer Name - null if no printer could be found</returns>
		private string SelectedPrinterName(BarcodePrintTemplateConfiguration barcode_print_template)
		{
			// A negative BarcodePrinterNumber means the template already holds a printer name. A
			// number of zero or more is a legacy position in the printer list.
			if (barcode_print_template.BarcodePrinterNumber < 0)
			{
				//use the legacy name saved against the print template.
				//Assumption: if the printer can't be found, we leave the name unchanged.
				return barcode_print_template.BarcodePrinterName;
			}
			else
			{
				//use the legacy number if given - this really only ever should have happened once on the first
				//use of the new printer naming stuff.
				return PrinterNameAtIndex(barcode_print_template.BarcodePrinterNumber);
			}
		}


		/// <summary>
		/// If the settings file still has the legacy barcode printer number saved, try to migrate the printer into
		/// the common2 settings file, at least as best we can. 
		/// Assumption: We don't destroy the number if we can't find a printer.
		/// This should be unnecessary for any installation that's been updated more than once.
		/// </summary>
		private void ApplyMissingPrinterName(BarcodePrintTemplateConfiguration barcode_print_template, string printer_name)
		{
			// Only the in-memory template is changed here. The migration is persisted only when
			// SaveSettings later serialises the settings.
			if (barcode_print_template.BarcodePrinterNumber >= 0)
			{
				//migrate the legacy number over to the appconfig and remove from the barcode.
				barcode_print_template.BarcodePrinterName = printer_name;
				barcode_print_template.BarcodePrinterNumber = -1;
			}
		}

		/// <summary>
		/// Returns a string in a platform agnostic way, or null if index invalid.
		/// </summary>
		string PrinterNameAtIndex(int index)
		{
			using (var printpro = new Drarivan.PrintProSdk.PrintPro())
			{
				((IPrintProControl)ExternalLicensingProxy.Instance).Unlock(printpro);
				// Skip(index).FirstOrDefault() gives null when the index is at or beyond the
				// count. For example, with two named printers, index 1 gives the second and index
				// 5 gives null. FirstOrDefault runs the lazy query inside the using block, before
				// the PrintPro instance is disposed.
				return PrinterNames(printpro)
					.Skip(index)
					.FirstOrDefault(); //null-safe might return null
			}
		}

		/// <summary>
		/// Returns the list of defined printer names if any, or an empty array.
		/// Unless null/empty elements, none of them should match the default printer string.
		/// </summary>
		IEnumerable<string> PrinterNames(Drarivan.PrintProSdk.PrintPro printpro)
		{
			// The query is lazy and is only evaluated by its caller. Null printers and blank names
			// are dropped before counting, so positions count named printers only.
			return printpro.Printers
				.Cast<Drarivan.PrintProSdk.Printer>()
				.Select(p => p?.Name) //careful only to select the name
				.Where(n => !string.IsNullOrEmpty(n));
		}

		private void SaveSettings()
		{
			try
			{
				// Assumes _currentBarcode names an existing template; a missing one throws here
				// and is logged and reported, leaving nothing saved.
				var barcode_template = _appContext.AppConfig.BarcodePrintTemplates.ItemOrNullByName(_currentBarcode);
				// The combo position is mapped back to the unsorted index, so the stored style
				// stays independent of display order.
				barcode_template.BarcodeStyle = GetCurrentBarcodeStyleIndex();
				barcode_template.BarcodeValue = BarcodeValue_TextBox.Text;
				barcode_template.BarcodeSuffix = BarcodePart2_TextBox.Text;
				barcode_template.BarcodeDescription = BarcodeHeader_TextBox.Text;

				barcode_template.ModuloValue = ModuloValue_TextBox.Text;
				barcode_template.ModuloWeightingMask = WeightingMask_TextBox.Text;

				//make sure we have non null value in the fields before a save or they will not get recorded
				FormUtil.SetTextBoxIfBlank(Height1D_TextBox, "0");
				FormUtil.SetTextBoxIfBlank(MinimumBarSize1D_TextBox, "0");
				FormUtil.SetTextBoxIfBlank(ValueGap1D_TextBox, "0");
				FormUtil.SetTextBoxIfBlank(TextFontSize1D_TextBox, "0");
				FormUtil.SetTextBoxIfBlank(TextFontSize2D_TextBox, "0");
				FormUtil.SetTextBoxIfBlank(Height2D_TextBox, "0");
				FormUtil.SetTextBoxIfBlank(Width2D_TextBox, "0");
				FormUtil.SetTextBoxIfBlank(Columns2D_TextBox, "0");
				FormUtil.SetTextBoxIfBlank(Rows2D_TextBox, "0");
				FormUtil.SetTextBoxIfBlank(ErrorCorrection2D_TextBox, "0");


				// Only the group that matches the current type is written. The other dimension
				// fields keep their earlier stored values.
				if (!Using2DBarcode())
				{
					barcode_template.BarcodeHeight = int.Parse(Height1D_TextBox.Text);
					barcode_template.BarcodeBarsize = int.Parse(MinimumBarSize1D_TextBox.Text);
					barcode_template.BarcodeValueGap = int.Parse(ValueGap1D_TextBox.Text);
					barcode_template.BarcodeTextFontSize = int.Parse(TextFontSize1D_TextBox.Text);
				}
				else
				{
					barcode_template.BarcodeHeight = int.Parse(Height2D_TextBox.Text);
					barcode_template.Width2D = int.Parse(Width2D_TextBox.Text);
					barcode_template.Columns2D = int.Parse(Columns2D_TextBox.Text);
					barcode_template.Rows2D = int.Parse(Rows2D_TextBox.Text);
					barcode_template.ErrorCorrection2D = int.Parse(ErrorCorrection2D_TextBox.Text);
					barcode_template.BarcodeTextFontSize = int.Parse(TextFontSize2D_TextBox.Text);
				}

				//save printer name and make sure we don't migrate the legacy out for next time this barcode is opened.
				barcode_template.BarcodePrinterNumber = -1;
				barcode_template.BarcodePrinterName = BarcodePrinter_TextBox.Text;

				FormUtil.SetTextBoxIfBlank(XOffset_TextBox, "0");
				FormUtil.SetTextBoxIfBlank(YOffset_TextBox, "0");
				FormUtil.SetTextBoxIfBlank(Copies_TextBox, "0");
				FormUtil.SetTextBoxIfBlank(Delay_TextBox, "0");
				FormUtil.SetTextBoxIfBlank(PercentWidthOfPage_TextBox, "0");

				barcode_template.BarcodePrintVertically = PrintVertically_CheckBox.Checked;
				barcode_template.BarcodePrinterXOffset = int.Parse(XOffset_TextBox.Text);
				barcode_template.BarcodePrinterYOffset = int.Parse(YOffset_TextBox.Text);
				barcode_template.BarcodePrinterCopies = int.Parse(Copies_TextBox.Text);
				barcode_template.BarcodeIncrementSuffix = Increment_CheckBox.Checked;
				barcode_template.BarcodePrinterRequiresFormFeed = FormFeed_CheckBox.Checked;
				barcode_template.PrintSlowly = Delay_CheckBox.Checked;
				// The delay is saved even when slow printing is off, and a blank delay box is
				// stored as zero.
				barcode_template.DelayLength = decimal.Parse(Delay_TextBox.Text);
				barcode_template.PercentWidthOfPage = decimal.Parse(PercentWidthOfPage_TextBox.Text);

				FormUtil.SetTextBoxIfBlank(AttachmentXOffset_TextBox, "0");
				FormUtil.SetTextBoxIfBlank(AttachmentYOffset_TextBox, "0");

				barcode_template.BarcodeAttachAsAnnotation = AttachBarcode_CheckBox.Checked;
				barcode_template.BarcodeViewerXOffset = int.Parse(AttachmentXOffset_TextBox.Text);
				barcode_template.BarcodeViewerYOffset = int.Parse(AttachmentYOffset_TextBox.Text);

				//save automation setting
				barcode_template.AutoPrintAction = GetAutoPrintAction();

				//preview settings
				_appContext.AppConfig.BarcodeFitToPreviewPane = FitToPreview_CheckBox.Checked;
				// Recording the selected profile name makes SetupForm reopen this profile the next
				// time no name is passed in.
				_appContext.AppConfig.CurrentBarcodePrintTemplateName = Barcodes_ComboBox.Text;

				// The flags are cleared only after serialising succeeds. When any step throws,
				// _unsavedChanges stays true, which the profile-change handler checks.
				SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
				_changesMade = false;
				_unsavedChanges = false;
			}
			catch (Exception ex)
			{
				// A failure is both logged and shown to the user. Fields assigned before the
				// failing step keep their new values in memory, but nothing is serialised.
				_logger.LogError(ex, ex.ToString());
				LoggingNotification.LogErrorAndShowUser(String.Format("Barcode settings could not be saved: {0}", ex.Message), string.Empty);
			}
		}

		private void Barcodes_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The tooltip is refreshed on every change, including changes made in code while
			// _showingBarcode is set.
			Main_ToolTip.SetToolTip(Barcodes_ComboBox, Barcodes_ComboBox.Text + "\n\nSelect from the list of available barcode profiles");

			//load selected profile when changed.
			if (!_showingBarcode)
			{
				// The prompt appears only for real user selections with pending edits. Answering
				// No drops the edits and loads the newly selected profile.
				if (_unsavedChanges && MessageBox.Show("Do you want to save your changes?", string.Empty, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
				{
					SaveSettings();
					// SaveSettings clears _unsavedChanges only after serialising succeeds, so a
					// true value here means the save failed.
					if (_unsavedChanges)
					{
						// Saving did not complete; stay on the current profile so the edits are kept.
						_showingBarcode = true;
						Barcodes_ComboBox.Text = _currentBarcode;
						_showingBarcode = false;
						return;
					}
				}

				// The selected profile is loaded with no overrides, so it shows exactly as stored.
				LoadBarcode(Barcodes_ComboBox.Text, string.Empty, string.Empty, string.Empty);
			}
		}

		private void ToggleChecksumControls()
		{
			// Every checksum input and the result box follow the checkbox state.
			this.ModuloValue_Label.Enabled = EnableChecksum_CheckBox.Checked;
			this.ModuloValue_TextBox.Enabled = EnableChecksum_CheckBox.Checked;
			this.WeightingMask_Label.Enabled = EnableChecksum_CheckBox.Checked;
			this.WeightingMask_TextBox.Enabled = EnableChecksum_CheckBox.Checked;
			this.ChecksumValue_TextBox.Enabled = EnableChecksum_CheckBox.Checked;
			if (EnableChecksum_CheckBox.Checked)
			{
				UpdateChecksum();
			}
			else
			{
				// Clearing these fields when the box is unchecked means SaveSettings stores an
				// empty modulo value. The next load then leaves checksums off.
				ModuloValue_TextBox.Text = string.Empty;
				WeightingMask_TextBox.Text = string.Empty;
				ChecksumValue_TextBox.Text = string.Empty;
			}
		}

		private void UpdateChecksum()
		{
			try
			{
				// The result is cleared first, so it stays empty if the calculation below throws.
				ChecksumValue_TextBox.Text = string.Empty;
				if (EnableChecksum_CheckBox.Checked)
				{
					// The checksum covers the value followed by its second part. For example,
					// "123" and "45" are checked as "12345".
					var value = string.Concat(BarcodeValue_TextBox.Text.ToString(), BarcodePart2_TextBox.Text.ToString());
					// A non-numeric or blank modulo is passed on as -1.
					if (!int.TryParse(ModuloValue_TextBox.Text, out int modulo))
					{
						modulo = -1;
					}

					// The validation type is always Modulo10. Only the modulo number and the
					// weighting mask come from the form.
					var checksum = ChecksumUtil.GetChecksum(PriraTor.Configuration.Models.ChecksumValidationTypes.Modulo10, value, modulo, WeightingMask_TextBox.Text);
					ChecksumValue_TextBox.Text = checksum.ToString();
				}
			}
			catch (Exception ex)
			{
				// Errors are only logged. The user sees an empty checksum box.
				_logger.LogError(ex, ex.ToString());
			}
		}

		private void Save_Button_Click(object sender, EventArgs e)
		{
			// Saves to the template named by _currentBarcode and reports any failure.
			SaveSettings();
		}

	}
}
