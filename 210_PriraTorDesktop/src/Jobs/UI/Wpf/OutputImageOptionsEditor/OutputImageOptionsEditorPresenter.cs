/*
 * Edits a job's output image options in a dialog. When view-model events are attached, it copies
 * values from the JobConfiguration into the view model. The user changes them through commands and
 * property-change rules, and on OK the presenter validates folders and font settings before
 * writing the values back onto the same job object. The view model is a staging area, but the job
 * is also changed directly in two places: the redaction-log flag during load, and the
 * redaction-profile callback. OnViewModelPropertyChanged keeps dependent flags in step, and
 * _updatingOutputOptions guards the output-type options against re-entrant updates. Folder, font
 * and redaction dialogs are owned by the handle from GetWindowHandle.
 */
using System.ComponentModel;

using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Placeholders;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Pdf;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.Testing;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Desktop.UI.Wpf.SearchAndRedact;
using PriraTor.Placeholders;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;

using Microsoft.Extensions.Logging;

using PriraTor.Windows;
using PriraTor.Windows.Native;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs.UI.Wpf.OutputImageOptionsEditor
{
    /// <summary>
    /// The generic arguments bind the presenter to its view model and WPF view. The constructor
    /// only stores dependencies, and all view-model setup happens in the override hooks below.
    /// </summary>
    class OutputImageOptionsEditorPresenter : PresenterWindow<OutputImageOptionsEditorViewModel, OutputImageOptionsEditorView>
	{
		private readonly AppContext _appContext;
		/// <summary>
		/// Supplied by the caller and used to expand placeholders in folder paths taken from the
		/// dialog. The browse and folder-check helpers also build a job-specific replacer through
		/// JobUtil, used for the default output directory.
		/// </summary>
		private readonly PlaceholderReplacer _placeholderReplacer;

		/// <summary>
		/// The job being edited. SaveSettings writes into this same instance, so the caller sees
		/// the changes through its own reference rather than through a return value.
		/// </summary>
		private readonly JobConfiguration _job;
		/// <summary>
		/// Passed to the placeholder converter factory. Comment texts are converted with a
		/// long-format converter on load and with a short-format converter on save.
		/// </summary>
		private readonly KfiConfiguration _currentKFI;
		/// <summary>
		/// Decides which format tabs are visible and whether multi-page output and the OCR tab are
		/// offered.
		/// </summary>
		private readonly OutputFileTypes _fileType;
		private readonly ILogger _logger;

		/// <summary>
		/// Re-entrancy guard for the output-type group. While true, change notifications for
		/// OutputType and the three output booleans are ignored, so updating one from the others
		/// cannot start another round of updates.
		/// </summary>
		private bool _updatingOutputOptions = false;

		/// <summary>
		/// Set to true by CloseWindow, which is reached both from the OK path after a successful
		/// save and from the Cancel command.
		/// </summary>
		public bool Result { get; set; }

		public OutputImageOptionsEditorPresenter(AppContext app_context, IWin32Window owner, PlaceholderReplacer placeholder_replacer, JobConfiguration job, KfiConfiguration current_kfi, OutputFileTypes file_type, IWindowPositioner window_positioner, ILogger logger) : base(window_positioner)
		{
			_job = job;
			_currentKFI = current_kfi;
			_fileType = file_type;
			_logger = logger;
			_appContext = app_context;
			_placeholderReplacer = placeholder_replacer;
		}

		protected override void OnInitialise()
		{
			// Each command wraps a lambda that calls a presenter method, so the handler runs
			// against the presenter's current view model and job.
			ViewModel = new OutputImageOptionsEditorViewModel
			{
				Title = "Output Image Options",
				OkCommand = Register(new DelegateCommand(() => SubmitWindow())),
				CancelCommand = Register(new DelegateCommand(() => CloseWindow())),
				CommitDocumentPathBrowseCommand = Register(new DelegateCommand(() => SelectCommitPath())),
				FontSelectionCommand = Register(new DelegateCommand(() => SelectFont())),
				OutputCopyPathBrowseCommand = Register(new DelegateCommand(() => SelectOutputPath())),
				RedactionsCommand = Register((new DelegateCommand(() => ShowRedactions())))
			};
		}

		protected override void OnAttachViewEvents()
		{
			View.AttachLoggerKeyBindings(_logger);
			View.AttachAnyTestingEvents();
		}

		protected override void OnAttachViewModelEvents()
		{
			// LoadSettings must run before SelectDefaultTab, because the tab choice reads the Pdf,
			// Ocr and Tiff visibility flags that LoadSettings sets.
			LoadSettings(_fileType);
			SelectDefaultTab();
		}

		/// <summary>
		/// Closes the window only when SaveSettings returns true. A validation failure keeps the
		/// dialog open, and so does any exception, which is logged before false is returned.
		/// </summary>
		private bool SubmitWindow()
		{
			try
			{
				if (SaveSettings())
				{
					return CloseWindow();
				}
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}

			return false;
		}

		/// <summary>
		/// Returns true once the view has been asked to close. If closing throws, the error is
		/// logged and false is returned, but Result has already been set.
		/// </summary>
		private bool CloseWindow()
		{
			try
			{
				Result = true;

				View.Close();

				return true;
			}
			catch(Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}

			return false;
		}

		private void SelectOutputPath()
		{
			// The fallback start folder is the job's default output directory, expanded by
			// JobDefaultValues and then by job placeholders. FolderDialog uses it only when
			// OutputCopyPath is empty.
			var placeholder_replacer = JobUtil.JobPlaceholderReplacer(_job, _appContext, _logger);
		   string path = placeholder_replacer.Replace(new JobDefaultValues(_appContext).ExpandOutputDirectoryOrDefault(_job.DefOutputDirectory));

			ViewModel.OutputCopyPath = FolderDialog(ViewModel.OutputCopyPath, path, "Browse For Original Folder");
		}

		private void SelectCommitPath()
		{
			// Uses the same fallback as SelectOutputPath: the job's expanded default output
			// directory.
			var placeholder_replacer = JobUtil.JobPlaceholderReplacer(_job, _appContext, _logger);
            string path = placeholder_replacer.Replace(new JobDefaultValues(_appContext).ExpandOutputDirectoryOrDefault(_job.DefOutputDirectory));

			ViewModel.CommitDocumentPath = FolderDialog(ViewModel.CommitDocumentPath, path, "Browse For Commit Folder");
		}

        /// <summary>
        /// Starts the folder browser at current_value, or at secondary_path when current_value is
        /// null or empty, after one more pass through _placeholderReplacer. Returns the chosen
        /// folder, or current_value unchanged when the user cancels or anything throws. For
        /// example, an empty current value with a default folder of C:\Out opens the browser at
        /// C:\Out.
        /// </summary>
        private string FolderDialog(string current_value, string secondary_path, string dialog_caption)
        {
			try
			{
				var initial_directory_path = !string.IsNullOrEmpty(current_value) ? current_value : secondary_path;

				initial_directory_path = _placeholderReplacer.Replace(initial_directory_path);

                if (OIFileDialog.BrowseForFolder(GetWindowHandle(), dialog_caption, initial_directory_path, out var selected_path))
				{
					return selected_path;
				}
			}
			catch (Exception ex)
			{
                _logger.LogError("{ex}", ex);
            }

			return current_value;
		}

		private void ShowRedactions()
		{
			// The dialog receives deep clones of the job's search profiles, so edits made inside
			// it reach the job only through the save callback. A null list on the job is treated
			// as empty.
			var jobSearchProfiles = (_job.RedactWordSearches ?? new List<RedactWordSearchConfiguration>()).Select(profile => profile.DeepClone()).ToList();

			_logger.LogInformation("Showing SearchAndRedactView");

            SearchAndRedactView.ShowAdminDialog(jobSearchProfiles, search_profiles =>
            {
				_logger.LogInformation("Saving search and redact profiles changes to Job");

				// The callback replaces the job's list at once, whether or not this options window
				// is later saved or cancelled.
				_job.RedactWordSearches = search_profiles;
            }, _appContext, GetWindowHandle(), RedactTriggers.None, _logger);
        }

		/// <summary>
		/// Seeds the font dialog from the Font, FontSize and FontFace strings and writes the choice
		/// back in the same three-string form. float.Parse needs FontSize to be numeric text in the
		/// current culture. For example, Arial, 10 and Bold Italic open the dialog at 10pt bold
		/// italic Arial; picking 12pt italic then writes 12 and Italic.
		/// </summary>
		private void SelectFont()
		{
			using var font_dialog = new FontDialog();
			
			FontStyle font_style;

			// FontFace text maps to a FontStyle. Bold Italic combines both flags, and any other
			// unrecognised text falls back to Regular.
			switch (ViewModel.FontFace)
			{
				case "Bold Italic":
					font_style = FontStyle.Bold;
					font_style |= FontStyle.Italic;
					break;

				case "Bold":
					font_style = FontStyle.Bold;
					break;

				case "Italic":
					font_style = FontStyle.Italic;
					break;

				default:
					font_style = FontStyle.Regular;
					break;
			}

			font_dialog.Font = new Font(ViewModel.Font, float.Parse(ViewModel.FontSize), font_style);

			// Any result other than Cancel counts as acceptance. On Cancel the three strings stay
			// as they were.
			if (font_dialog.ShowDialog() != DialogResult.Cancel)
			{
				ViewModel.Font = font_dialog.Font.Name;
				ViewModel.FontSize = font_dialog.Font.Size.ToString();

				font_style = font_dialog.Font.Style;

				_logger.LogInformation(font_style.ToString());

				// Only Bold and Italic decide FontFace, so an underline or strikeout chosen in the
				// dialog is not kept.
				if (font_dialog.Font.Bold && font_dialog.Font.Italic)
				{
					ViewModel.FontFace = "Bold Italic";
				}
				else if (font_dialog.Font.Bold)
				{
					ViewModel.FontFace = "Bold";
				}
				else if (font_dialog.Font.Italic)
				{
					ViewModel.FontFace = "Italic";
				}
				else
				{
					ViewModel.FontFace = "Regular";
				}

			}
		}

		/// <summary>
		/// Applies dependency rules after each view-model property change: EDRMS barcode flags, the
		/// output-type group, OCR tab visibility and the cascading-job document limit. Property
		/// names that do not match a case are ignored.
		/// </summary>
		protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The copy path is editable only for the two output types that write a copy. Every
			// other type, None included, disables it.
			void UpdateOutputPathEnabled(OutputImageOptionsEditorViewModel vm)
			{
				switch (vm.OutputType)
				{
					case OutputTypeOptions.OutputACopyOfTheDocumentTo:
					case OutputTypeOptions.OutputACopyOfTheOriginalImportedDocument:
						vm.OutputCopyPathEnabled = true;
						break;

					default:
						vm.OutputCopyPathEnabled = false;
						break;
				}
			}


			// Toggle RetainTheOriginalDocumentsFilename based on selected output type
			void UpdateRetainOriginalFilenameEnabled(OutputImageOptionsEditorViewModel vm)
			{
				// Types other than the two original-document options clear the checkbox value as
				// well as its enabled state, so a disabled box does not keep a true value.
				switch (vm.OutputType)
				{
					case OutputTypeOptions.OutputACopyOfTheOriginalImportedDocument:
					case OutputTypeOptions.OutputTheOriginalImportedDocumentOnly:
						vm.RetainTheOriginalDocumentsFilenameEnabled = true;
						break;

					default:
						vm.RetainTheOriginalDocumentsFilename = false;
						vm.RetainTheOriginalDocumentsFilenameEnabled = false;
						break;
				}
			}

			// Turns the single OutputType value into the three mutually exclusive booleans. None,
			// or any value not listed, clears all three.
			void UpdateOutputOptions(OutputImageOptionsEditorViewModel vm)
			{
				switch (vm.OutputType)
				{
					case OutputTypeOptions.OutputACopyOfTheDocumentTo:
						vm.OutputACopyOfTheDocumentTo = true;
						vm.OutputACopyOfTheOriginalImportedDocument = false;
						vm.OutputTheOriginalImportedDocumentOnly = false;
						break;

					case OutputTypeOptions.OutputACopyOfTheOriginalImportedDocument:
						vm.OutputACopyOfTheDocumentTo = false;
						vm.OutputACopyOfTheOriginalImportedDocument = true;
						vm.OutputTheOriginalImportedDocumentOnly = false;
						break;

					case OutputTypeOptions.OutputTheOriginalImportedDocumentOnly:
						vm.OutputACopyOfTheDocumentTo = false;
						vm.OutputACopyOfTheOriginalImportedDocument = false;
						vm.OutputTheOriginalImportedDocumentOnly = true;
						break;

					default:
						vm.OutputACopyOfTheDocumentTo = false;
						vm.OutputACopyOfTheOriginalImportedDocument = false;
						vm.OutputTheOriginalImportedDocumentOnly = false;
						break;
				}
			}

			base.OnViewModelPropertyChanged(sender, e);

			switch (e.PropertyName)
			{
				// edrms stuff
				case nameof(ViewModel.DisplayEDRMSRecordNumberMessage):
					// Turning the EDRMS record number message off also unticks printing those
					// numbers as barcodes.
					if (!ViewModel.DisplayEDRMSRecordNumberMessage)
					{
						ViewModel.PrintEDRMSRecordNumbersAsBarcodes = false;
					}

					break;

				case nameof(ViewModel.PrintEDRMSRecordNumbersAsBarcodes):
					// Mirrors the checkbox into its own enabled flag. LoadSettings seeds the flag
					// separately, from the message option and the licence.
					ViewModel.PrintEDRMSRecordNumbersAsBarcodesEnabled = ViewModel.PrintEDRMSRecordNumbersAsBarcodes;

					break;

				// Output section
				case nameof(ViewModel.OutputType):
				case nameof(ViewModel.OutputACopyOfTheDocumentTo):
				case nameof(ViewModel.OutputACopyOfTheOriginalImportedDocument):
				case nameof(ViewModel.OutputTheOriginalImportedDocumentOnly):
					// Example: ticking OutputACopyOfTheDocumentTo reaches this point with the
					// guard false. The inner case clears the guard and sets OutputType, whose own
					// notification re-enters here, sets the guard, and lets UpdateOutputOptions
					// rewrite all three booleans. Notifications raised for those booleans are
					// skipped while the guard is set, and the guard is cleared at the end.
					if (_updatingOutputOptions)
					{
						break;
					}

					_updatingOutputOptions = true;

					switch (e.PropertyName)
					{
						case nameof(ViewModel.OutputType):
							UpdateOutputOptions(ViewModel);
							UpdateRetainOriginalFilenameEnabled(ViewModel);
							UpdateOutputPathEnabled(ViewModel);

							_updatingOutputOptions = false;
							break;

						case nameof(ViewModel.OutputACopyOfTheDocumentTo):
							// The guard is cleared before OutputType is assigned, so that the
							// assignment's own notification is handled by the OutputType branch.
							// Unticking the box maps to None, which clears all three options.
							_updatingOutputOptions = false;

							ViewModel.OutputType = ViewModel.OutputACopyOfTheDocumentTo
								? OutputTypeOptions.OutputACopyOfTheDocumentTo
								: OutputTypeOptions.None;

							break;

						case nameof(ViewModel.OutputACopyOfTheOriginalImportedDocument):
							_updatingOutputOptions = false;

							ViewModel.OutputType = ViewModel.OutputACopyOfTheOriginalImportedDocument
								? OutputTypeOptions.OutputACopyOfTheOriginalImportedDocument
								: OutputTypeOptions.None;

							break;

						case nameof(ViewModel.OutputTheOriginalImportedDocumentOnly):
							_updatingOutputOptions = false;

							ViewModel.OutputType = ViewModel.OutputTheOriginalImportedDocumentOnly
								? OutputTypeOptions.OutputTheOriginalImportedDocumentOnly
								: OutputTypeOptions.None;

							break;
					}

					break;

				// OCR section
				case nameof(ViewModel.TextSearchable):
					// TextSearchable drives the OCR tab only while the PDF tab is shown, just as
					// CreateSeparateOutputTextfilebyOCR does only for the TIFF tab. This matches
					// CheckOcrVisibility.
					if (!ViewModel.PdfTabVisible) break;

					ViewModel.OcrTabVisible = ViewModel.TextSearchable;

					// Moving searchability away from the value stored on the job turns automatic
					// OCR zone selection on. Moving it back does not turn zone selection off
					// again.
					if (ViewModel.TextSearchable != _job.UseTextSearchablePdf)
					{
						ViewModel.AutomaticallySelectOCRZone = true;
					}

					break;

				case nameof(ViewModel.CreateSeparateOutputTextfilebyOCR):
					if (!ViewModel.TiffTabVisible) break;

					ViewModel.OcrTabVisible = ViewModel.CreateSeparateOutputTextfilebyOCR;

					break;

				// Cascade Job section
				case nameof(ViewModel.SelectedCascadingJob):
					// The document limit applies only when a real job is selected, not the (None)
					// sentinel.
					ViewModel.DocumentLimitEnabled = ViewModel.SelectedCascadingJob != "(None)";

					break;
			}
		}

		/// <summary>
		/// Copies every setting from the job into the view model, after filling the barcode and
		/// cascading-job choice lists. Licence flags force some options off, and stored values that
		/// are not among the allowed choices fall back to a default. Markup comment texts pass
		/// through the long-format placeholder converter.
		/// </summary>
		private void LoadSettings(OutputFileTypes file_type)
		{
			var converter = PlaceholderConverterFactory.CreateLongFormatConverter(_currentKFI, _logger);

			ViewModel.FileType = file_type;

			// Print Options
			ViewModel.Barcodes = _appContext.AppConfig.BarcodePrintTemplates.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase).ToList();

			// Cascaded Job Options

			var cascaded_jobs = _appContext.AppConfig.Jobs.Names.Except([_job.Name]).NaturalSort(StringComparison.CurrentCultureIgnoreCase);

			// The list always starts with the (None) sentinel, followed by every other job's name
			// in natural order (Job2 before Job10). The current job is excluded, so it cannot be
			// picked as its own cascade target.
			ViewModel.CascadingJobs.Clear();
			ViewModel.CascadingJobs.Add("(None)");
			ViewModel.CascadingJobs.AddRange(cascaded_jobs);

			// PDF Options
			ViewModel.PdfTabVisible = ViewModel.FileType == OutputFileTypes.PDF;
			ViewModel.TextSearchable = _job.UseTextSearchablePdf;
			ViewModel.PdfFormat = PdfFormatNames.FromEnum(_job.PdfFormat);
			ViewModel.FastOpen = _job.FastOpenPdf;
			ViewModel.InsertSettingsInPdfKeywords = _job.SaveScanEnhanceSettingsInPdfKeywords;
			ViewModel.PassThroughOriginalPdfPages = _job.PassThruPdfPages;
			// Metadata pass-through is shown as on only when page pass-through is also on.
			// SaveSettings applies the same rule in reverse.
			ViewModel.IncludeOriginalPdfDocumentMetadata = _job.PassThruPdfPages && _job.PassThruPdfDocumentMetadata;
			ViewModel.Protected = _job.UsePdfProtection;
			// The stored passwords are cast to string for editing. SaveSettings wraps the edited
			// text in new SecretSetting values.
			ViewModel.OwnerPassword = (string)_job.PdfOwnerPassword;
			ViewModel.UserPassword = (string)_job.PdfUserPassword;
			ViewModel.JpegQuality = _job.PdfJpegQuality;

			// Tiff Options
			ViewModel.OcrTabVisible = CheckOcrVisibility();

			ViewModel.CorrectOcrText = _job.CorrectPdfOcrText;

			ViewModel.AutomaticallySelectOCRZone = _job.AutoZone;

			ViewModel.FirstPageToOcr = _job.OcrStartPage;
			ViewModel.LastPageToOcr = _job.OcrEndPage;

			// A stored page size that is not one of PageSizeOptions falls back to the first option
			// in that list.
			ViewModel.MaximumOcrPageSize = ViewModel.PageSizeOptions.Contains(_job.OcrPageSizeLessThan) ? _job.OcrPageSizeLessThan : ViewModel.PageSizeOptions.First();
			ViewModel.TiffTabVisible = ViewModel.FileType == OutputFileTypes.TIF;

			ViewModel.UseUncompressedColourPages = _job.UseUncompressedColourTIFS;

			ViewModel.MaintainCreatedDateOfImportedFile = _job.MaintainCreatedDate;
			ViewModel.CreateSeparateOutputTextfilebyOCR = _job.CreateOcrTextfile;

			ViewModel.PrintEDRMSRecordNumbersAsBarcodesEnabled = ViewModel.DisplayEDRMSRecordNumberMessage && !_appContext.License.IsLite;

			// General Options
			ViewModel.MultiOptionEnabled = CheckMultiEnabled();
			// The job stores a single MultiPage flag, which is shown as the Multi or Single page
			// option.
			ViewModel.PageOption = _job.MultiPage ? PageOptions.Multi : PageOptions.Single;

			ViewModel.PageNumberFormat = _job.PageNumberFormat;

			ViewModel.SaveImageTwice = _job.SaveImageTwice;
			ViewModel.UseLosslessCompressionOnImages = _job.UseLosslessCompression;

			ViewModel.JPEGLuminanceFactor = _job.JpegLuminance;
			ViewModel.JPEGChrominanceFactor = _job.JpegChrominance;

			ViewModel.DisplayOutputDocumentCountAtJobCompletion = _job.DisplayOutputDocumentCountAtJobCompletion;

			ViewModel.PrintEDRMSRecordNumbersAsBarcodes = _job.PrintERDMSRecordNumbersAsBarcodes;
			ViewModel.Append = _job.AppendToEdrmsBarcodeHeader;
			ViewModel.Header = _job.EdrmsBarcodeAppendedHeader;
			ViewModel.SelectedMessageBarcode = _job.EdrmsBarcodePrintTemplate.Name;
			ViewModel.DisplayTheFilePropertiesDialogAfterSavingADocument = _job.FilePropertiesDialog;
			ViewModel.PromptToSaveFurtherCopies = _job.DisplaySaveDuplicatePrompt;
			// A Lite licence forces the message off and disables the checkbox, whatever the job
			// holds.
			ViewModel.DisplayEDRMSRecordNumberMessage = _job.DisplayEdrmsRecordNumberMessage && !_appContext.License.IsLite;
			ViewModel.DisplayEDRMSRecordNumberMessageEnabled = !_appContext.License.IsLite;
			ViewModel.OptionalPrefix = _job.EdrmsReturnedDocIdPrefix;

			// Output section
			ViewModel.OutputCopyPath = (string)_job.OutputOriginalFolder;
			ViewModel.OutputACopyOfTheOriginalImportedDocument = _job.OutputOriginalDocument;
			ViewModel.OutputTheOriginalImportedDocumentOnly = _job.OutputOriginalDocumentOnly;
			ViewModel.OutputACopyOfTheImportedIndexFile = _job.OutputImportedIndexFile;
			ViewModel.IncludeOutputSubfolders = _job.OutputIncludeSubfolders;
			// Retaining the original filename is shown as on only when the job outputs the
			// original document in one of its two forms.
			ViewModel.RetainTheOriginalDocumentsFilename = _job.RetainOriginalFilename && (_job.OutputOriginalDocument || _job.OutputOriginalDocumentOnly);

			ViewModel.OutputACopyOfTheDocumentTo = _job.OutputCopyOfDocument;
			ViewModel.CommitDocumentPath = (string)_job.OutputCommitFolder;
			ViewModel.EnableCommitDocumentProcessingTo = _job.OutputCommitDocument;

			ViewModel.UseVersionNumbersWithDuplicateIndexFiles = _job.VersionCommitedIndexes;

			ViewModel.DontCreateImages = _job.OutputCommitDontCreateImages;
			ViewModel.PromptForFilename = _job.OutputCommitPromptForFilename;
			ViewModel.CommandLineArguments = _job.OutputCommitCommandLine;

			// Cascaded Job Options
			try
			{
				// The saved cascade target is checked in order. Empty or (None) selects (None). A
				// name equal to this job's own name (case-insensitive) is cleared with a warning.
				// A name found exactly among the routable job names is selected. Any other name is
				// cleared with a warning.
				if (string.IsNullOrEmpty(_job.CascadedJob.Name) || _job.CascadedJob.Name.Equals("(None)"))
				{
					ViewModel.SelectedCascadingJob = "(None)";
				}
				else if (string.Equals(_job.CascadedJob.Name, _job.Name, StringComparison.CurrentCultureIgnoreCase))
				{
					_logger.LogWarning("Cascaded job cannot target itself, clearing reference. JobName='{JobName:l}'",  _job.CascadedJob.Name);
					ViewModel.SelectedCascadingJob = "(None)";
				}
				else if (_appContext.AppConfig.Jobs.RouteToNames().NaturalSort(StringComparison.CurrentCultureIgnoreCase).ToArray().Contains(_job.CascadedJob.Name))
				{
					// Only a name that is present in the routable job names is selected.
					ViewModel.SelectedCascadingJob = _job.CascadedJob.Name;
				}
				else
				{
					_logger.LogWarning("Cascaded job does not exist. JobName={JobName:l}",  _job.CascadedJob.Name);
					ViewModel.SelectedCascadingJob = "(None)";
				}
			}
			catch (Exception ex)
			{
				// A failure while resolving the cascaded job is logged and does not stop the
				// remaining settings from loading.
				_logger.LogError("{ex}", ex);
			}

			ViewModel.DocumentLimit = _job.CascadedJobImportDocLimit;
			// Redaction log files are available only with a Pro licence.
			ViewModel.GenerateRedactionLogfilesEnabled = _appContext.License.IsPro;

			if (ViewModel.GenerateRedactionLogfilesEnabled)
			{
				ViewModel.GenerateRedactionLogfiles = _job.GenerateRedactionLogFiles;
			}
			else
			{
				// Without Pro, the flag is also cleared on the job itself during load, so the
				// change stays on the job even if the dialog is then cancelled.
				_job.GenerateRedactionLogFiles = false;
				ViewModel.GenerateRedactionLogfiles = false;
			}

			ViewModel.BrandAnnotationsIntoImages = _job.BrandAnnotationsIntoImages;
			ViewModel.AllowBrandingInColour = _job.BrandAnnotationsAllowColour;
			ViewModel.BrandAnnotationsAsOpaque = _job.BrandAnnotationsAsOpaque;
			ViewModel.DisableBrandingAnnotations = _job.DisableBrandingAnnotations;

			ViewModel.RedactionsCommandEnabled = _appContext.License.LicensedForComplianceSearch;

			// Markup Stamp Options
			switch (_job.AuditStampType)
			{
				// Stored stamp type 0 is None, 1 is Basic and 2 is Advanced. Any other number also
				// shows as None.
				case 0:
				default:
					ViewModel.MarkupOption = MarkupOptions.None;
					break;
				case 1:
					ViewModel.MarkupOption = MarkupOptions.Basic;
					break;
				case 2:
					ViewModel.MarkupOption = MarkupOptions.Advanced;
					break;
			}

			// Markup Font Settings
			var font_options = _job.MarkupFontSettings.Split(';');

			// MarkupFontSettings is a semicolon-separated name;size;face string, the same form
			// that SaveSettings builds. For example, Arial;10;Bold gives Font Arial, FontSize 10
			// and FontFace Bold. Fewer than three fields makes this indexing throw, and
			// LoadSettings has no handler around it.
			ViewModel.Font = font_options[0];
			ViewModel.FontSize = font_options[1];
			ViewModel.FontFace = font_options[2];

			// Markup Colour Options
			if (ViewModel.MarkupColours.Contains(_job.OutputMarkupColour))
			{
				// A colour not in MarkupColours leaves the selection at the view model's initial
				// value.
				ViewModel.SelectedMarkupColour = _job.OutputMarkupColour;
			}

			// Basic Markup Options
			ViewModel.AddSystemGeneratedAuditStamp = _job.AddAuditStamp;
			ViewModel.UseOpaqueStamp = _job.OpaqueAuditStamp;
			// Stored comment text is shown through the long-format placeholder converter.
			ViewModel.BasicComment = converter.Convert(_job.AuditComment);

			// Advanced Markup Options
			ViewModel.ReductionPercentage = _job.AuditStampReduction;
			ViewModel.OnPages = _job.AuditStampPages;
			ViewModel.VerticalPageOffset = _job.AuditStampVerticalPageOffset;

			ViewModel.SelectedPaperSizeOption = _job.ForceAuditPaperSize;

			// AuditStampTextType is a bit set: 1 adds the AZ index and 2 adds the advanced
			// comment. A stored 3 ticks both, and 0 ticks neither.
			ViewModel.AddAZIndex = (_job.AuditStampTextType & 1) == 1;
			ViewModel.AddAdvancedComment = (_job.AuditStampTextType & 2) == 2;

			switch (_job.AuditStampPosition1)
			{
				// Position 2 is Left and 3 is Right. Any other stored value leaves AzIndexOption
				// unchanged.
				case 2:
					ViewModel.AzIndexOption = AzIndexOptions.Left;
					break;

				case 3:
					ViewModel.AzIndexOption = AzIndexOptions.Right;
					break;
			}

			switch (_job.AuditStampPosition2)
			{
				// 0 is Top and 1 is Bottom. Other values leave the option unchanged.
				case 0:
					ViewModel.CommentVerticalAlignmentOption = CommentVerticalAlignmentOptions.Top;
					break;

				case 1:
					ViewModel.CommentVerticalAlignmentOption = CommentVerticalAlignmentOptions.Bottom;
					break;
			}

			switch (_job.AuditStampJustify)
			{
				// 0, 1 and 2 map to left, centre and right justify. Other values leave the option
				// unchanged.
				case 0:
					ViewModel.CommentJustifyAlignmentOption = CommentJustifyAlignmentOptions.LeftJustify;
					break;

				case 1:
					ViewModel.CommentJustifyAlignmentOption = CommentJustifyAlignmentOptions.CentreJustify;
					break;

				case 2:
					ViewModel.CommentJustifyAlignmentOption = CommentJustifyAlignmentOptions.RightJustify;
					break;
			}

			ViewModel.AdvancedComment = converter.Convert(_job.AuditStampAdvUserDefinedText);
			ViewModel.Watermark = converter.Convert(_job.AuditStampAdvUserDefinedWatermark);
			ViewModel.AddWatermark = _job.AuditStampWaterMark;

			ViewModel.UseAsBarcodeValue = _job.UseAuditStampTextAsBarcodeValue;
			ViewModel.SelectedMarkupBarcode = _job.AuditStampBarcodeName;

			// Remove Blank Pages section
			ViewModel.DeleteBlankPages = _job.OutputDeleteBlankPages;
			ViewModel.AlsoDeleteEmptyColourPages = _job.OutputDeleteBlankColouredPages;

			// The blank-page thresholds are copied as they are, with no range check here.
			ViewModel.BlankPercentage = _job.OutputBlankPageWhitePercent;
			ViewModel.VerticalAreaPercentage = _job.OutputBlankPageVerticalPercent;
			ViewModel.HorizontalAreaPercentage = _job.OutputBlankPageHorizontalPercent;
		}

		/// <summary>
		/// Picks the first tab, in the order Enum.GetValues returns them (by underlying value),
		/// that IsTabVisible reports as shown.
		/// </summary>
		private void SelectDefaultTab()
		{
			var tempOptions = (OutputImageOptionsTabs[])Enum.GetValues(typeof(OutputImageOptionsTabs));

			ViewModel.SelectedTab = tempOptions.First(tab => IsTabVisible(tab));
		}

		private bool IsTabVisible(OutputImageOptionsTabs tab)
		{
			// Only the Pdf, Ocr and Tiff tabs can be hidden. Every other tab counts as visible.
			return tab switch
			{
				OutputImageOptionsTabs.Pdf => ViewModel.PdfTabVisible,
				OutputImageOptionsTabs.Ocr => ViewModel.OcrTabVisible,
				OutputImageOptionsTabs.Tiff => ViewModel.TiffTabVisible,
				_ => true,
			};
		}

		/// <summary>
		/// Validates the copy and commit folders and the markup font fields, stopping at the first
		/// failure. Only when all checks pass does it copy every view-model value back onto the
		/// job. Returns false on a failed check or on any exception.
		/// </summary>
		private bool SaveSettings()
		{
			bool success = true;

			try
			{
				var converter = PlaceholderConverterFactory.CreateShortFormatConverter(_currentKFI, _logger);

				// Output section
				if (ViewModel.OutputACopyOfTheOriginalImportedDocument || ViewModel.OutputACopyOfTheDocumentTo)
				{
					// The copy folder is checked when either copy option is on, after placeholder
					// expansion. The commit folder below is checked as entered.
					success = CheckFolderPath("Copy of Document Output Folder", _placeholderReplacer.Replace(ViewModel.OutputCopyPath));
				}

				if (success && ViewModel.EnableCommitDocumentProcessingTo)
				{
					success = CheckFolderPath("Commit Document Output Folder", ViewModel.CommitDocumentPath);
				}

				// Markup Font Settings
				if (success)
				{
					// Font, FontSize and FontFace must all be present, because together they form
					// the three fields of MarkupFontSettings.
					if (string.IsNullOrEmpty(ViewModel.Font) || ViewModel.FontSize == null || string.IsNullOrEmpty(ViewModel.FontFace))
					{
                        LoggingNotification.LogWarningAndShowUser("The Markup tab Font settings are invalid. Please correct this problem.", "Invalid font settings");
                        success = false;
					}
				}

				// The assignments below run only after all checks have passed. An exception
				// partway through is logged and returns false, and any assignments made before it
				// remain on the job.
				if (success)
				{
					// General Options
					_job.MultiPage = ViewModel.PageOption == PageOptions.Multi;

					_job.PageNumberFormat = ViewModel.PageNumberFormat;

					_job.SaveImageTwice = ViewModel.SaveImageTwice;
					_job.UseLosslessCompression = ViewModel.UseLosslessCompressionOnImages;

					_job.JpegLuminance = ViewModel.JPEGLuminanceFactor;
					_job.JpegChrominance = ViewModel.JPEGChrominanceFactor;

					_job.UseUncompressedColourTIFS = ViewModel.UseUncompressedColourPages;

					_job.MaintainCreatedDate = ViewModel.MaintainCreatedDateOfImportedFile;
					_job.CreateOcrTextfile = ViewModel.CreateSeparateOutputTextfilebyOCR;

					_job.UseTextSearchablePdf = ViewModel.TextSearchable;
					_job.PdfFormat = PdfFormatNames.ToEnum(ViewModel.PdfFormat);
					_job.FastOpenPdf = ViewModel.FastOpen;
					_job.SaveScanEnhanceSettingsInPdfKeywords = ViewModel.InsertSettingsInPdfKeywords;
					_job.PassThruPdfPages = ViewModel.PassThroughOriginalPdfPages;
					// Metadata pass-through is saved as true only when page pass-through is also
					// on.
					_job.PassThruPdfDocumentMetadata = ViewModel.PassThroughOriginalPdfPages && ViewModel.IncludeOriginalPdfDocumentMetadata;
					_job.UsePdfProtection = ViewModel.Protected;
					_job.PdfOwnerPassword = new SecretSetting(ViewModel.OwnerPassword);
					_job.PdfUserPassword = new SecretSetting(ViewModel.UserPassword);
					_job.PdfJpegQuality = ViewModel.JpegQuality;
					_job.CorrectPdfOcrText = ViewModel.CorrectOcrText;
					_job.AutoZone = ViewModel.AutomaticallySelectOCRZone;
					_job.OcrStartPage = ViewModel.FirstPageToOcr;
					_job.OcrEndPage = ViewModel.LastPageToOcr;
					_job.OcrPageSizeLessThan = ViewModel.MaximumOcrPageSize;

					_job.DisplayOutputDocumentCountAtJobCompletion = ViewModel.DisplayOutputDocumentCountAtJobCompletion;
					// A Lite licence always saves the EDRMS message as off.
					_job.DisplayEdrmsRecordNumberMessage = ViewModel.DisplayEDRMSRecordNumberMessage && !_appContext.License.IsLite;
					_job.EdrmsReturnedDocIdPrefix = ViewModel.OptionalPrefix;
					_job.PrintERDMSRecordNumbersAsBarcodes = ViewModel.PrintEDRMSRecordNumbersAsBarcodes;
					_job.AppendToEdrmsBarcodeHeader = ViewModel.Append;
					_job.EdrmsBarcodeAppendedHeader = ViewModel.Header;
					// The reference stores both the selected template name and its Uid looked up
					// by that name. Either part becomes an empty string when nothing is selected
					// or no template has that name.
					_job.EdrmsBarcodePrintTemplate = new NamedObjectReference<BarcodePrintTemplateConfiguration>()
                    {
                        Name = ViewModel.SelectedMessageBarcode ?? string.Empty,
                        Uid = _appContext.AppConfig.BarcodePrintTemplates.ItemOrNullByName(ViewModel.SelectedMessageBarcode)?.Meta.Uid ?? string.Empty
                    };
					_job.FilePropertiesDialog = ViewModel.DisplayTheFilePropertiesDialogAfterSavingADocument;
					_job.DisplaySaveDuplicatePrompt = ViewModel.PromptToSaveFurtherCopies;

					// Output section
					_job.OutputOriginalDocument = ViewModel.OutputACopyOfTheOriginalImportedDocument;
					_job.OutputOriginalDocumentOnly = ViewModel.OutputTheOriginalImportedDocumentOnly;
					_job.RetainOriginalFilename = ViewModel.RetainTheOriginalDocumentsFilename;
					_job.OutputCopyOfDocument = ViewModel.OutputACopyOfTheDocumentTo;
					_job.OutputOriginalFolder = new PathSetting(ViewModel.OutputCopyPath);
					_job.OutputImportedIndexFile = ViewModel.OutputACopyOfTheImportedIndexFile;
					_job.OutputIncludeSubfolders = ViewModel.IncludeOutputSubfolders;

					_job.OutputCommitDocument = ViewModel.EnableCommitDocumentProcessingTo;
					_job.OutputCommitFolder = new PathSetting(ViewModel.CommitDocumentPath);
					_job.VersionCommitedIndexes = ViewModel.UseVersionNumbersWithDuplicateIndexFiles;
					_job.OutputCommitDontCreateImages = ViewModel.DontCreateImages;
					_job.OutputCommitPromptForFilename = ViewModel.PromptForFilename;
					_job.OutputCommitCommandLine = ViewModel.CommandLineArguments;

					// Cascaded Job Options
					var job = _appContext.AppConfig.Jobs.ItemOrNullByName(ViewModel.SelectedCascadingJob);

					// When no job has the selected name, as for the (None) entry, both the name
					// and the Uid are saved as empty strings.
					_job.CascadedJob = new NamedObjectReference<JobConfiguration>()
					{
						Name = job?.Name ?? string.Empty,
						Uid = job?.Meta.Uid ?? string.Empty
					};

					_job.CascadedJobImportDocLimit = ViewModel.DocumentLimit;

					// Markup Options
					switch (ViewModel.MarkupOption)
					{
						// The reverse of the load mapping: None is 0, Basic is 1 and Advanced is
						// 2. Unlisted values also save 0.
						case MarkupOptions.None:
						default:
							_job.AuditStampType = 0;
							break;

						case MarkupOptions.Basic:
							_job.AuditStampType = 1;
							break;

						case MarkupOptions.Advanced:
							_job.AuditStampType = 2;
							break;
					}

					_job.OutputMarkupColour = ViewModel.SelectedMarkupColour;
					// Rebuilds the name;size;face string that LoadSettings splits. For example,
					// Arial, 10 and Bold give Arial;10;Bold.
					_job.MarkupFontSettings = $"{ViewModel.Font};{ViewModel.FontSize};{ViewModel.FontFace}";

					// Basic Markup Stamp Options
					_job.AddAuditStamp = ViewModel.AddSystemGeneratedAuditStamp;
					_job.OpaqueAuditStamp = ViewModel.UseOpaqueStamp;
					// Comment text is stored through the short-format placeholder converter. A
					// null comment, or a null result from the converter, is saved as an empty
					// string.
					_job.AuditComment = converter.Convert(ViewModel.BasicComment?.Replace("\"", "\"")) ?? string.Empty;

					// Advanced Markup Stamp Options
					_job.AuditStampReduction = ViewModel.ReductionPercentage;
					_job.AuditStampPages = ViewModel.OnPages;
					_job.AuditStampVerticalPageOffset = ViewModel.VerticalPageOffset;

					_job.ForceAuditPaperSize = ViewModel.SelectedPaperSizeOption;

					// Right saves 3, and any other choice saves 2. Vertical alignment saves 1 for
					// Bottom and 0 otherwise.
					_job.AuditStampPosition1 = ViewModel.AzIndexOption == AzIndexOptions.Right ? 3 : 2;
					_job.AuditStampPosition2 = ViewModel.CommentVerticalAlignmentOption == CommentVerticalAlignmentOptions.Bottom ? 1 : 0;
					// Builds the bit set read by LoadSettings. For example, both boxes ticked give
					// 1 | 2 = 3.
					_job.AuditStampTextType = (ViewModel.AddAZIndex ? 1 : 0) | (ViewModel.AddAdvancedComment ? 2 : 0);

					switch (ViewModel.CommentJustifyAlignmentOption)
					{
						// Values outside the three options leave AuditStampJustify as it was on
						// the job.
						case CommentJustifyAlignmentOptions.LeftJustify:
							_job.AuditStampJustify = 0;
							break;

						case CommentJustifyAlignmentOptions.CentreJustify:
							_job.AuditStampJustify = 1;
							break;

						case CommentJustifyAlignmentOptions.RightJustify:
							_job.AuditStampJustify = 2;
							break;
					}

					_job.AuditStampAdvUserDefinedText = converter.Convert(ViewModel.AdvancedComment);
					_job.AuditStampWaterMark = ViewModel.AddWatermark;
					_job.AuditStampAdvUserDefinedWatermark = converter.Convert(ViewModel.Watermark);
					_job.UseAuditStampTextAsBarcodeValue = ViewModel.UseAsBarcodeValue;
					_job.AuditStampBarcodeName = ViewModel.SelectedMarkupBarcode;

					_job.GenerateRedactionLogFiles = ViewModel.GenerateRedactionLogfiles;

					_job.BrandAnnotationsIntoImages = ViewModel.BrandAnnotationsIntoImages;
					_job.BrandAnnotationsAllowColour = ViewModel.AllowBrandingInColour;
					_job.BrandAnnotationsAsOpaque = ViewModel.BrandAnnotationsAsOpaque;
                    _job.DisableBrandingAnnotations = ViewModel.DisableBrandingAnnotations;

					// Remove Blank Pages section
                    _job.OutputDeleteBlankPages = ViewModel.DeleteBlankPages;
					_job.OutputDeleteBlankColouredPages = ViewModel.AlsoDeleteEmptyColourPages;

					_job.OutputBlankPageWhitePercent = ViewModel.BlankPercentage;
                    _job.OutputBlankPageVerticalPercent = ViewModel.VerticalAreaPercentage;
					_job.OutputBlankPageHorizontalPercent = ViewModel.HorizontalAreaPercentage;
				}

				return success;

            }
			catch(Exception ex)
			{
				_logger.LogError("{ex}", ex);

				return false;
			}
		}

		/// <summary>
		/// Returns false for a blank path or when the user cancels the create prompt; otherwise it
		/// returns true. A missing folder under the job's default output directory is created
		/// without asking. Any other missing folder prompts Yes, No or Cancel. No keeps the path
		/// without creating it, and a failed create only warns. For example, with C:\Out as the
		/// default, C:\Out\Copies is created silently.
		/// </summary>
		private bool CheckFolderPath(string path_name, string path_value)
		{
            bool return_value = true;
            // Surrounding whitespace is ignored, and a null path is treated as blank.
            path_value = path_value?.Trim() ?? string.Empty;

            if (string.IsNullOrEmpty(path_value))
            {
                LoggingNotification.LogWarningAndShowUser($"The {path_name} must not be blank.",string.Empty);
                return_value = false;
            }
            else if (!Directory.Exists(path_value))
            {
                // Starts as Yes, so the create step runs without a prompt when the path is under
                // the default directory.
                var result = DialogResult.Yes;

                // Ok, the folder path does not exist but if the app is set to put all output files into a temp folder and the user wants to
                // use this temp folder then we don't need to pester the user with an Mbox telling them that the path doesn't exist because
                // we will create it anyway when the job runs.
                var placeholder_replacer = JobUtil.JobPlaceholderReplacer(_job, _appContext, _logger);
                string path = placeholder_replacer.Replace(new JobDefaultValues(_appContext).ExpandOutputDirectoryOrDefault(_job.DefOutputDirectory));

                // The comparison is a case-insensitive prefix match against the expanded default
                // output directory.
                if (!path_value.StartsWith(path, StringComparison.InvariantCultureIgnoreCase))
                {
                    result = MessageBox.Show($"The {path_name} '{path_value}' does not exist.  Do you want to create it now?", "Create Folder?", MessageBoxButtons.YesNoCancel);
                }

                // Only Cancel rejects the path. Both Yes and No leave return_value true.
                if (result != DialogResult.Cancel)
                {
                    if (result == DialogResult.Yes)
                    {
						Directory.CreateDirectory(path_value);

						// A folder that still does not exist after creation produces a warning,
						// but the path is still accepted.
						if (!Directory.Exists(path_value))
						{
							LoggingNotification.LogWarningAndShowUser($"Failed to create {path_name} '{path_value}'\n\n",string.Empty);
						}
					}
                }
                else
                {
                    return_value = false;
                }
            }

            return return_value;
        }

		/// <summary>
		/// For TIF the OCR tab follows the separate OCR text-file option, and for PDF it follows
		/// TextSearchable. The other raster formats hide it, the document and text formats show it,
		/// and any unlisted type hides it.
		/// </summary>
		private bool CheckOcrVisibility()
		{
			return ViewModel.FileType switch
			{
				OutputFileTypes.TIF => ViewModel.CreateSeparateOutputTextfilebyOCR,
				OutputFileTypes.PDF => ViewModel.TextSearchable,
				OutputFileTypes.BMP => false,
				OutputFileTypes.GIF => false,
				OutputFileTypes.JPG => false,
				OutputFileTypes.PNG => false,
				OutputFileTypes.RTF => true,
				OutputFileTypes.TXT => true,
				OutputFileTypes.XLS => true,
				OutputFileTypes.XLSX => true,
				OutputFileTypes.DOC => true,
				OutputFileTypes.DOCX => true,
				OutputFileTypes.JP2 => false,
				_ => false,
			};
		}

		/// <summary>
		/// Multi-page output is offered for TIF, PDF and the document and text formats. BMP, GIF,
		/// JPG, PNG, JP2 and any unlisted type are single-page only.
		/// </summary>
		private bool CheckMultiEnabled()
		{
			return ViewModel.FileType switch
			{
				OutputFileTypes.TIF => true,
				OutputFileTypes.PDF => true,
				OutputFileTypes.BMP => false,
				OutputFileTypes.GIF => false,
				OutputFileTypes.JPG => false,
				OutputFileTypes.PNG => false,
				OutputFileTypes.RTF => true,
				OutputFileTypes.TXT => true,
				OutputFileTypes.XLS => true,
				OutputFileTypes.XLSX => true,
				OutputFileTypes.DOC => true,
				OutputFileTypes.DOCX => true,
				OutputFileTypes.JP2 => false,
				_ => false,
			};
		}

		private IWin32Window GetWindowHandle()
		{
			// Dialogs are parented to the view's native window when a view exists. Otherwise an
			// unsure owner is used.
			return View is not null ? SimpleNativeWindow.FromHandleOrEmpty(GetViewHandle()) : SimpleNativeWindow.UnsureOwner();
		}
	}
}
