/*
 * Helpers for the desktop job workflow: picking the enhancement profile for a document source,
 * turning job settings, barcode values and user input into output folder and file names, resolving
 * name clashes with existing files, reporting EDRMS profiling results, copying import files,
 * applying audit stamps and launching a job from the job buttons. NameDocument is the main naming
 * entry point and chooses barcode naming, automatic naming or a Save dialog. NameDocumentForKfi
 * passes its name through GetOutputFileName, which checks GetPossibleJobOutputPaths against disk
 * and then versions the name or prompts for a new one. Several helpers change the JobConfiguration
 * or application configuration they are given, such as the image base number, batch document IDs
 * and the current job, KFI and scan profile names. Most methods log exceptions and return false,
 * an empty string or an unsuccessful result instead of throwing.
 */
using PriraTor.Desktop.Dialogs;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Core.IO;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Barcodes.UI.WinForms;
using PriraTor.Desktop.Jobs.Output;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Recognition.Text.UI.WinForms;
using PriraTor.Desktop.Scanning;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.IO;
using PriraTor.Kfis.Managers;
using PriraTor.Placeholders;
using PriraTor.Primitives.Formatting;
using PriraTor.Windows;
using PriraTor.Windows.Native;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Desktop.Jobs
{
    /// <summary>
    /// Holds no state of its own; each method works on the configuration objects and services
    /// passed to it.
    /// </summary>
    internal static class JobUtil
    {
        /// <summary>
        /// Reports whether a real enhancement profile is chosen for the source. The stored profile
        /// name is compared with the literal "(none)" using case-sensitive equality, so any other
        /// value counts as enabled, including an empty or null name. Viewer documents
        /// (BatchSources.None) and any other source reach default and return false.
        /// </summary>
        public static bool EnhancementEnabledForBatchSource(PriraTor.Configuration.Models.JobConfiguration job, PriraTor.Documents.BatchSources batch_source)
        {
            switch (batch_source)
            {
                case PriraTor.Documents.BatchSources.Scanning:
                    // For scanning, the choice lives on the current scan profile rather than on
                    // the job, so switching scan profiles changes the answer.
                    return job.CurrentScanProfile().UseEnhancementProfile != "(none)";
                case PriraTor.Documents.BatchSources.ImportFile:
                    return job.ImportFileEnhancementProfile != "(none)";
                case PriraTor.Documents.BatchSources.ImportFolder:
                    return job.ImportFolderEnhancementProfile != "(none)";
                default:
                    return false;
            }
        }

        /// <summary>
        /// Overload keyed on PriraTor.Documents.BatchSources. It never returns null: a missing
        /// profile, an unknown source or an exception all yield a NoEnhanceProfileConfiguration.
        /// </summary>
        public static PriraTor.Configuration.Models.EnhanceProfileConfiguration GetSelectedEnhancementProfile(
        PriraTor.Configuration.Models.JobConfiguration job,
        PriraTor.Documents.BatchSources batch_source,
        Microsoft.Extensions.Logging.ILogger logger)
        {
            try
            {
                // Each case logs the profile name and returns the resolved profile. When the
                // lookup gives null, it falls back to a NoEnhanceProfileConfiguration. The
                // scanning case calls CurrentScanningEnhancementProfile twice, once for the log
                // line and once for the result.
                switch (batch_source)
                {
                    case PriraTor.Documents.BatchSources.Scanning:
                        logger.LogDebug($"Using scanning enhancement profile '{job.CurrentScanningEnhancementProfile()?.Name}' for job '{job.Name}'");
                        return job.CurrentScanningEnhancementProfile() ?? PriraTor.Configuration.Models.NoEnhanceProfileConfiguration.Create();
                    case PriraTor.Documents.BatchSources.ImportFile:
                        logger.LogDebug($"Using import file enhancement profile '{job.ImportFileEnhancementProfile}' for job '{job.Name}'");
                        return job.CurrentImportFileEnhancementProfile() ?? PriraTor.Configuration.Models.NoEnhanceProfileConfiguration.Create();
                    case PriraTor.Documents.BatchSources.ImportFolder:
                        logger.LogDebug($"Using import folder enhancement profile '{job.ImportFolderEnhancementProfile}' for job '{job.Name}'");
                        return job.CurrentImportFolderEnhancementProfile() ?? PriraTor.Configuration.Models.NoEnhanceProfileConfiguration.Create();
                    // None is the viewer case. Here the profile is looked up by the name stored in
                    // ViewerEnhancementProfile rather than through one of the Current...
                    // accessors.
                    case PriraTor.Documents.BatchSources.None:
                        logger.LogDebug($"Using viewer enhancement profile '{job.ViewerEnhancementProfile}' for job '{job.Name}'");
                        return job.EnhancementProfileOrNullByName(job.ViewerEnhancementProfile) ?? PriraTor.Configuration.Models.NoEnhanceProfileConfiguration.Create();
                    default:
                        logger.LogWarning("Enhancement settings disabled because the document source is not a scanning or import source");
                        return PriraTor.Configuration.Models.NoEnhanceProfileConfiguration.Create();
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
            // Every switch branch returns, so these lines run only after an exception has been
            // logged in the catch.
            logger.LogWarning("Enhancement settings disabled because an error occurred in GetSelectedEnhancementProfile");
            return PriraTor.Configuration.Models.NoEnhanceProfileConfiguration.Create();
        }

        /// <summary>
        /// Uses the same mapping as the BatchSources overload, but is keyed on DocumentSources and
        /// logs with message templates. Apart from the default and error paths, the profile lookups
        /// are returned unchanged, without the ?? fallback used by the other overload.
        /// </summary>
        public static PriraTor.Configuration.Models.EnhanceProfileConfiguration GetSelectedEnhancementProfile( PriraTor.Configuration.Models.JobConfiguration current_job, PriraTor.Configuration.Models.DocumentSources document_source, Microsoft.Extensions.Logging.ILogger logger)
        {
            try
            {
                switch (document_source)
                {
                    case PriraTor.Configuration.Models.DocumentSources.Scanning:
                        logger.LogDebug("Using scanning enhancement profile '{name:l}' for job '{job:l}'", current_job.CurrentScanningEnhancementProfile()?.Name, current_job.Name);
                        return current_job.CurrentScanningEnhancementProfile();
                    case PriraTor.Configuration.Models.DocumentSources.ImportFile:
                        logger.LogDebug("Using import file enhancement profile '{name:l}' for job '{job:l}'", current_job.ImportFileEnhancementProfile, current_job.Name);
                        return current_job.CurrentImportFileEnhancementProfile();
                    case PriraTor.Configuration.Models.DocumentSources.ImportFolder:
                        logger.LogDebug("Using import folder enhancement profile '{name:l}' for job '{job:l}'", current_job.ImportFolderEnhancementProfile, current_job.Name);
                        return current_job.CurrentImportFolderEnhancementProfile();
                    case PriraTor.Configuration.Models.DocumentSources.None:
                        logger.LogDebug("Using viewer enhancement profile '{name:l}' for job '{job:l}'", current_job.ViewerEnhancementProfile, current_job.Name);
                        // The viewer profile is found by name, and whatever
                        // EnhancementProfileOrNullByName yields is returned directly.
                        return current_job.EnhancementProfileOrNullByName(current_job.ViewerEnhancementProfile);
                    default:
                        logger.LogWarning("Enhancement settings disabled because the document source is not a scanning or import source");
                        return PriraTor.Configuration.Models.NoEnhanceProfileConfiguration.Create();
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
            logger.LogWarning("Enhancement settings disabled because an error occurred in GetSelectedEnhancementProfile");
            return PriraTor.Configuration.Models.NoEnhanceProfileConfiguration.Create();
        }

        /// <summary>
        /// Builds a per-page file path by appending a page label to file_path through
        /// PathUtil.AppendTextToFilename. An empty or null page_number_format gives the plain
        /// decimal number. A format ending in "HEX" (any case) gives padded hexadecimal. Any other
        /// format is used as a .NET numeric format string.
        /// </summary>
        public static string GetPageName(string file_path, int page_number, string page_number_format)
        {
            if (string.IsNullOrEmpty(page_number_format))
            {
                return PathUtil.AppendTextToFilename(file_path, page_number.ToString());
            }
            // The characters before "HEX" only set the pad width, because Length - 3 is passed:
            // "0000HEX" asks for width 4 and "HEX" alone asks for width 0.
            if (page_number_format.EndsWith("HEX", StringComparison.CurrentCultureIgnoreCase))
            {
                return PathUtil.AppendTextToFilename(file_path, Int32Formatting.ToHexPadded(page_number, page_number_format.Length - 3));
            }
            // Uses standard .NET numeric formatting, so page 7 with format "000" becomes "007". An
            // unrecognised standard specifier throws FormatException here.
            return PathUtil.AppendTextToFilename(file_path, page_number.ToString(page_number_format));
        }

        /// <summary>
        /// Lists every file name the job could write for this document, so callers can test them
        /// for clashes. The list holds the path as given and the same path with a .pdf extension.
        /// When the job writes single-page files, it also holds the page-1 names of both. A path
        /// already ending in .pdf appears twice, which has no effect on the Any(File.Exists) test
        /// in GetOutputFileName.
        /// </summary>
        internal static IList<string> GetPossibleJobOutputPaths(string output_document_path, PriraTor.Configuration.Models.JobConfiguration job)
        {
            var paths = new List<string>();
            paths.Add(output_document_path);
            paths.Add(Path.ChangeExtension(output_document_path, "pdf"));
            // When MultiPage is off, the names to check are the page-1 names built by GetPageName
            // with the job's PageNumberFormat.
            if (!job.MultiPage)
            {
                paths.Add(GetPageName(output_document_path, 1, job.PageNumberFormat));
                paths.Add(GetPageName(Path.ChangeExtension(output_document_path, "pdf"), 1, job.PageNumberFormat));
            }
            return paths;
        }

        /// <summary>
        /// Returns the full path the document should be written to after resolving clashes with
        /// existing files. It returns an empty string when the user cancels the replacement prompt
        /// or an exception is logged. If none of the possible job output paths exist, the cleaned
        /// path is returned unchanged.
        /// </summary>
        internal static string GetOutputFileName(string output_file_path, bool auto_create_subversion, PriraTor.Configuration.Models.JobConfiguration job, IWin32Window owner, ILogger logger)
        {
            string output_name = string.Empty;
            try
            {
                // Invalid characters are removed before any existence test, so the clash check and
                // the returned path both use the cleaned name.
                output_file_path = new InvalidCharacters(logger).RemoveFromPath(output_file_path);
                // "ez_no_name" is the name AutoNameFile gives when the job has no base name. Here
                // it is dropped and only the directory and the extension are combined:
                // "C:\Out\ez_no_name.pdf" becomes the combination of "C:\Out" and ".pdf".
                if (string.Equals(Path.GetFileNameWithoutExtension(output_file_path), "ez_no_name", StringComparison.CurrentCultureIgnoreCase))
                {
                    output_file_path = PathUtil.Combine(Path.GetDirectoryName(output_file_path), Path.GetExtension(output_file_path));
                }
                var versionedFilePaths = GetPossibleJobOutputPaths(output_file_path, job);
                // A clash with any variant counts as the file being in use: the given name, the
                // PDF name or either page-1 name.
                if (versionedFilePaths.Any(path => File.Exists(path)))
                {
                    switch (job.ExistingFileAction)
                    {
                        case PriraTor.Configuration.Models.NamingConflictActions.Overwrite:
                            output_name = Path.GetFileName(output_file_path);
                            break;
                        case PriraTor.Configuration.Models.NamingConflictActions.Append:
                            break;
                        default:
                            break;
                    }
                    // PromptForNew leaves output_name empty, so the prompt below opens. Any other
                    // action takes a versioned name when auto_create_subversion is set, or
                    // otherwise keeps the clashing file name as it is.
                    if (job.ExistingFileAction != PriraTor.Configuration.Models.NamingConflictActions.PromptForNew)
                    {
                        if (auto_create_subversion)
                        {
                            // GenerateVersionedFilePaths receives all the variant paths. Only the
                            // file-name part of its first result is kept, and it is recombined
                            // with the original directory below. If the generator yields nothing,
                            // FirstOrDefault gives null and Path.GetFileName(null) returns null.
                            // The prompt then opens with the "Failed to create subversion" title.
                            output_name = Path.GetFileName(new UniqueFilePathGenerator(logger).GenerateVersionedFilePaths(versionedFilePaths).FirstOrDefault());
                        }
                        else
                        {
                            output_name = Path.GetFileName(output_file_path);
                        }
                    }
                    if (string.IsNullOrEmpty(output_name))
                    {
                        // The title tells the user why they are being asked: either versioning
                        // failed, or the name clashed and the job asks for a new one.
                        string dialog_title = ApplicationInstance.ApplicationInfo.ApplicationInstanceName + " - " + (auto_create_subversion ? "Failed to create subversion, please choose a new filename" : "Filename already in use, please enter a new filename");
                        // The prompt returns the full chosen path, or an empty string on cancel,
                        // and that becomes this method's result.
                        output_name = PromptForOutputName(output_file_path, dialog_title, owner);
                    }
                    else
                    {
                        // Names from the non-prompt paths are bare file names, so they are put
                        // back into the original directory.
                        output_name = PathUtil.Combine(Path.GetDirectoryName(output_file_path), output_name);
                    }
                }
                else
                {
                    // With no clash, the cleaned path is used as is, with no prompt and no
                    // versioning.
                    output_name = output_file_path;
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
            // output_name starts empty, so an exception thrown before it is set also returns an
            // empty string. NameDocumentForKfi treats an empty result as failure.
            return output_name;
        }

        /// <summary>
        /// Shows a Save dialog for a replacement name. It returns the chosen full path, or an empty
        /// string if the user cancels.
        /// </summary>
        /// <summary>
        /// The short form: the dialog is owned by the active window (or none).
        /// </summary>
        internal static string PromptForOutputName(string output_file_path, string dialog_title)
            => PromptForOutputName(output_file_path, dialog_title, PriraTor.Windows.SimpleNativeWindow.UnsureOwner() ?? PriraTor.Windows.SimpleNativeWindow.NoWindow());

        /// <summary>
        /// Also used by GetOutputFileName. Only one filter is offered: a TIFF filter for .tif
        /// paths, otherwise a filter built from the path's own extension. The dialog opens with
        /// output_file_path as the suggested name.
        /// </summary>
        internal static string PromptForOutputName(string output_file_path, string dialog_title, IWin32Window owner)
        {
            using (OIFileDialog oIFileDialog = new OIFileDialog(FileDialogTypes.Save, false))
            {
                oIFileDialog.Title = dialog_title;
                oIFileDialog.FilePath = output_file_path;
                if (PathUtil.FileHasExtension(output_file_path, "tif"))
                {
                    oIFileDialog.AddFileType("TIFF Images", "*.tif");
                }
                else
                {
                    string extension = Path.GetExtension(output_file_path);
                    // The filter label and pattern come from the extension: ".Docx" gives "DOCX
                    // Document" and "*.docx", while a path with no extension gives " Document" and
                    // "*".
                    oIFileDialog.AddFileType(extension.ToUpper().TrimStart('.') + " Document", "*" + extension.ToLower());
                }
                oIFileDialog.DefaultFilter = 0;
                // A null owner falls back to the currently active window.
                owner = (owner ?? SimpleNativeWindow.FromActiveWindow());
                // OK with an empty file path is not accepted. The dialog is shown again until a
                // name is given or the user cancels.
                do
                {
                    if (oIFileDialog.ShowDialog(owner) != DialogResult.OK)
                    {
                        return string.Empty;
                    }
                }
                while (string.IsNullOrEmpty(oIFileDialog.FilePath));
                return oIFileDialog.FilePath;
            }
        }

        /// <summary>
        /// True when the job does not suppress profiling messages and, for a KFI integration
        /// (matched ignoring case), the KFI configuration does not suppress them either. For other
        /// integration types, short-circuiting means kfi is never read.
        /// </summary>
        internal static bool DisplayProfilingMessages(PriraTor.Configuration.Models.JobConfiguration job, PriraTor.Configuration.Models.KfiConfiguration kfi)
        {
            return !job.SuppressProfileMessages && (!string.Equals(job.IntegrationType, "KFI", StringComparison.CurrentCultureIgnoreCase) || !kfi.SuppressKfiMessages);
        }

        /// <summary>
        /// Black separator pages may be imported unless the job's detection method is exactly
        /// BlankPage. Otherwise the job must include the BarcodeSeparator flag, or the application
        /// must allow non-batch separators.
        /// </summary>
        internal static bool JobAllowsImportOfBlackSeparators(PriraTor.Configuration.Models.ApplicationConfiguration app_config, PriraTor.Configuration.Models.JobConfiguration job)
        {
            PriraTor.Configuration.Models.DocumentDetectionMethods documentDetectionMethods = job.DocumentDetectionMethods;
            // The BlankPage test uses equality, not HasFlag, so a combination that includes both
            // BlankPage and BarcodeSeparator still passes.
            return documentDetectionMethods != PriraTor.Configuration.Models.DocumentDetectionMethods.BlankPage && (documentDetectionMethods.HasFlag(PriraTor.Configuration.Models.DocumentDetectionMethods.BarcodeSeparator) || app_config.AllowNonBatchSeparators);
        }

        /// <summary>
        /// EDRMS import counts as enabled in either of two cases. The first is when the job asks
        /// for it and a plugin whose id equals the job's IntegrationType exists among the import
        /// plugins. The second is when any import file connector profile is enabled. Any exception
        /// is logged and reported as false.
        /// </summary>
        internal static bool ImportFromEdrmsEnabled(PriraTor.Configuration.Models.JobConfiguration job, PriraTor.Core.Common.AppContext app_context, ILogger logger)
        {
            try
            {
                if (job.ImportFromEdrms && PriraTor.Core.Integrations.Plugins.IPluginsManagerExtensions.IdExistsFiltered(app_context.Integrations.Plugins, job.IntegrationType, PluginFilters.Import))
                {
                    return true;
                }
                // The connector check runs even when ImportFromEdrms is off, so an enabled
                // connector alone is enough.
                foreach (PriraTor.Configuration.Models.ImportConnectorProfile importConnectorProfile in job.ImportFileConnectorProfiles)
                {
                    if (importConnectorProfile.Enabled)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
            return false;
        }

        /// <summary>
        /// Detects e-mail import by scanning the import folder connector profiles, not the import
        /// file ones. It looks for an enabled profile whose ConnectorId matches one of the three
        /// ids, ignoring case.
        /// </summary>
        internal static bool JobImportsFromEmailSource(PriraTor.Configuration.Models.JobConfiguration job)
        {
            string[] connector_ids = new string[] { "IMAP", "MICROSOFT.OFFICE365.OUTLOOK", "POP3" };

            return job.ImportFolderConnectorProfiles.Cast<PriraTor.Configuration.Models.ImportConnectorProfile>().Any(
                profile => profile.Enabled && connector_ids.Contains(profile.ConnectorId, StringComparer.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Builds an automatic file name from the job's ImageBaseFilename after placeholder
        /// replacement, appending the base number when numbering is on. NameDocument and
        /// NameDocumentUsingBarcodeValues call it, and the extension is given without a dot.
        /// </summary>
        internal static string AutoNameFile(PriraTor.Configuration.Models.JobConfiguration job, bool name_file_for_prompt, PlaceholderReplacer placeholder_replacer, string extension)
        {
            string base_name = placeholder_replacer.Replace(job.ImageBaseFilename ?? string.Empty);
            // An ImageBaseNumber of 0 or less means no number is appended.
            // IncrementImageBaseNumber follows the same rule.
            if (job.ImageBaseNumber > 0)
            {
                // The raw template, not the replaced name, is searched for "<<S19(HEX". When that
                // text is present, the number is not appended at all.
                if ((job.ImageBaseFilename ?? string.Empty).Contains("<<S19(HEX", StringComparison.InvariantCultureIgnoreCase))
                {
                    return base_name + "." + extension;
                }
                // The zero-fill count becomes a custom format of that many zeros, so base "INV_",
                // number 12 and 4 fill zeros give "INV_0012.pdf". A fill count of 0 gives an empty
                // format, which prints "12". A negative count throws from the string constructor
                // and ends in the caller's catch.
                return base_name + job.ImageBaseNumber.ToString(new string('0', job.ImageBaseNumberFillZeros)) + "." + extension;
            }
            else
            {
                // Without a base name, a fixed name is used. It is "Enter_the_filename" when the
                // name is meant for a prompt, otherwise "ez_no_name", which GetOutputFileName and
                // NameDocumentForKfi recognise and strip.
                if (string.IsNullOrEmpty(base_name))
                {
                    if (!name_file_for_prompt)
                    {
                        return "ez_no_name." + extension;
                    }
                    return "Enter_the_filename." + extension;
                }
                else
                {
                    // Replace makes a single pass, so "a___b" becomes "a__b", not "a_b". This
                    // tidy-up applies only in this unnumbered branch.
                    return base_name.Replace("__", "_") + "." + extension;
                }
            }
        }

        /// <summary>
        /// Works out the main header text for a printed EDRMS barcode. If
        /// EdrmsBarcodeAppendedHeader is set and the job is not appending, that text replaces
        /// header_value. If it is set and the job is appending, the main header stays empty and the
        /// text goes through GetAppendedHeader instead. If it is empty, header_value is used.
        /// </summary>
        private static string ParseHeader(PriraTor.Configuration.Models.JobConfiguration job, string header_value, PlaceholderReplacer placeholder_replacer, ILogger logger)
        {
            string str = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(job.EdrmsBarcodeAppendedHeader))
                {
                    if (!job.AppendToEdrmsBarcodeHeader)
                    {
                        str = job.EdrmsBarcodeAppendedHeader;
                        logger.LogInformation("Overriding Header: " + str);
                    }
                }
                else
                {
                    str = header_value;
                }
                // Placeholder replacement runs on every path, including the empty main header. If
                // an exception is thrown, whatever was built so far is returned.
                str = placeholder_replacer.Replace(str);
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
            return str;
        }

        /// <summary>
        /// Barcode naming needs all of the following: a barcode-recognition license, no fixed page
        /// count (FixedPageCount of -1), and at least one barcode source that has types set and is
        /// used for a file or subfolder name. The sources are the batch header, document barcode 1
        /// and document barcode 2, using either value. Without the license, or on an exception, the
        /// result is false.
        /// </summary>
        internal static bool UsingBarcodeNaming(PriraTor.Configuration.Models.JobConfiguration job, PriraTor.Core.Common.AppContext app_context, ILogger logger)
        {
            try
            {
                if (app_context.License.LicensedForBcr)
                {
                    // && binds tighter than ||, so each source's type check pairs only with its
                    // own naming flags.
                    return job.FixedPageCount == -1 &&
                        (BarcodeRecognition.IsAnyBarcodeType(job.BatchHeaderBarcodeTypes) && (job.BatchHeaderUseBarcodeAsFileName || job.BatchHeaderUseBarcodeAsFileName2 || job.BatchHeaderUseBarcodeAsSubDirectoryName || job.BatchHeaderUseBarcodeAsSubDirectoryName2) ||
                        BarcodeRecognition.IsAnyBarcodeType(job.BarcodeTypes) && (job.UseBarcodeAsFileName || job.UseBarcodeAsSubDirectoryName || job.UseBarcodeAsFileName2 || job.UseBarcodeAsSubDirectoryName2) ||
                        BarcodeRecognition.IsAnyBarcodeType(job.Barcode2Types) && (job.UseBarcode2AsFileName || job.UseBarcode2AsSubDirectoryName || job.UseBarcode2AsFileName2 || job.UseBarcode2AsSubDirectoryName2));
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
            return false;
        }

        /// <summary>
        /// Counterpart of ParseHeader. It returns the placeholder-replaced
        /// EdrmsBarcodeAppendedHeader only when the job appends it, and an empty string otherwise
        /// or on error.
        /// </summary>
        private static string GetAppendedHeader(PriraTor.Configuration.Models.JobConfiguration job, PlaceholderReplacer placeholder_replacer, ILogger logger)
        {
            try
            {
                if (job.AppendToEdrmsBarcodeHeader)
                {
                    string header = job.EdrmsBarcodeAppendedHeader ?? string.Empty;
                    header = placeholder_replacer.Replace(header);
                    logger.LogInformation("Appending Header: " + header);
                    return header;
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// Gives feedback for the references returned after profiling a document. When barcode
        /// printing is enabled and licensed, the first reference with a barcode value opens the
        /// printing form and the method ends; references without one are skipped and no message is
        /// shown. Otherwise, the first reference with a display value is shown to the user with the
        /// job's returned-ID prefix. At most one reference is acted on.
        /// </summary>
        internal static void PrintOrDisplayEdrmsRecordNumber(PriraTor.Configuration.Models.JobConfiguration job, PriraTor.Core.Common.AppContext app_context, PlaceholderReplacer placeholder_replacer, PriraTor.Core.Abstractions.Integrations.IIntegrationDocumentReferences document_references, IWin32Window owner_window, ILogger logger)
        {
            try
            {
                foreach (var item in document_references.Items)
                {
                    if (job.PrintERDMSRecordNumbersAsBarcodes && app_context.License.LicensedForBarcodePrinting)
                    {
                        if (!string.IsNullOrEmpty(item.BarcodeValue))
                        {
                            using (BarcodePrinting_Form barcodePrinting_Form = new BarcodePrinting_Form(app_context, logger))
                            {
                                // The main header comes from ParseHeader, with the reference's
                                // internal value as its default. The appended header comes from
                                // GetAppendedHeader.
                                barcodePrinting_Form.ShowBarcodePrintingForm(owner_window, placeholder_replacer, job.EdrmsBarcodePrintTemplate.Name, item.BarcodeValue, ParseHeader(job, item.InternalValue, placeholder_replacer, logger), GetAppendedHeader(job, placeholder_replacer, logger));
                                return;
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(item.UserDisplayValue))
                    {
                        LoggingNotification.LogInformationAndShowUser($"Document Profiled to {document_references.IntegrationName}\n{item.UserDisplayName}: {job.EdrmsReturnedDocIdPrefix}{item.UserDisplayValue}", "Profile Success");
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Maps the job's clash action to the writer's mode. Overwrite and Append carry over; every
        /// other action, including Version and PromptForNew, becomes Standard.
        /// </summary>
        internal static PriraTor.Documents.OutputFileMode GetJobOutputFileMode(PriraTor.Configuration.Models.JobConfiguration job)
        {
            switch (job.ExistingFileAction)
            {
                case PriraTor.Configuration.Models.NamingConflictActions.Overwrite:
                    return PriraTor.Documents.OutputFileMode.Overwrite;
                case PriraTor.Configuration.Models.NamingConflictActions.Append:
                    return PriraTor.Documents.OutputFileMode.Append;
                default:
                    break;
            }
            return PriraTor.Documents.OutputFileMode.Standard;
        }

        /// <summary>
        /// Advances the job's image base number by one, but only when numbering is on (greater than
        /// 0). The change is made on the passed JobConfiguration and is not saved here.
        /// </summary>
        internal static void IncrementImageBaseNumber(PriraTor.Configuration.Models.JobConfiguration job, ILogger logger)
        {
            logger.LogDebug($"Incrementing Base Number from {job.ImageBaseNumber}");
            if (job.ImageBaseNumber > 0)
            {
                job.ImageBaseNumber++;
            }
            logger.LogDebug($"Base Number = {job.ImageBaseNumber}");
        }

        /// <summary>
        /// Sets BatchHeaderLastBatchDocId back to BatchHeaderStartBatchDocIdAt in two cases: batch
        /// scanning with a fixed page count (FixedPageCount not -1), or otherwise when
        /// BatchRestartBatchDocID is false. In the remaining case the last ID is left as it is.
        /// Returns true unless an exception is logged.
        /// </summary>
        internal static bool ResetJobBatchDocIDs(PriraTor.Configuration.Models.JobConfiguration job, ILogger logger)
        {
            try
            {
                if (job.UseBatchScanning && job.FixedPageCount != -1)
                {
                    job.BatchHeaderLastBatchDocId = job.BatchHeaderStartBatchDocIdAt;
                }
                else if (!job.BatchRestartBatchDocID)
                {
                    job.BatchHeaderLastBatchDocId = job.BatchHeaderStartBatchDocIdAt;
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
            return false;
        }

        /// <summary>
        /// Returns a separator page path. If no file exists at separator_file_path, the user is
        /// asked to pick a TIFF in separator_folder_path. Cancel, a null dialog path or an
        /// exception give an empty string.
        /// </summary>
        internal static string GetSeparatorFileName(string separator_file_path, string separator_folder_path, string separator_name, IWin32Window owner, ILogger logger)
        {
            try
            {
                // An existing path is returned without showing any dialog.
                if (File.Exists(separator_file_path))
                {
                    return separator_file_path;
                }
                using (OIFileDialog oIFileDialog = new OIFileDialog(FileDialogTypes.Open, false))
                {
                    oIFileDialog.DirectoryPath = separator_folder_path;
                    oIFileDialog.AddFileType("TIFF Images", "*.tif");
                    // "Black" gets the generic title. Other names are built into it, so "Red"
                    // gives "Open Red Separator Page".
                    oIFileDialog.Title = (("Black" == separator_name) ? "Open Separator Page" : ("Open " + separator_name + " Separator Page"));
                    if (oIFileDialog.ShowDialog(owner) == DialogResult.OK)
                    {
                        return oIFileDialog.FilePath ?? string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds the multi-line summary shown after a scan, joined with Environment.NewLine. The
        /// empty strings added before some sections become blank lines. Count phrases come from
        /// Int32Formatting.PluraliseWithNumber, given the singular word and the plural suffix "s".
        /// </summary>
        internal static string FormatScanPageStats(PriraTor.Core.Documents.ProcessAcquiredPagesResult process_result, int fixed_page_count, bool is_new_batch)
        {
            List<string> lines = new List<string>();
            lines.Add(Int32Formatting.PluraliseWithNumber(process_result.PagesProcessed, "page", "", "s") + " scanned.");
            // Each removal line appears only when its count is positive.
            if (process_result.TotalBlankPagesRemoved > 0)
            {
                lines.Add(Int32Formatting.PluraliseWithNumber(process_result.TotalBlankPagesRemoved, "blank page", "", "s") + " deleted.");
            }
            if (process_result.TotalDuplicateColourSeparatorPagesRemoved > 0)
            {
                lines.Add(Int32Formatting.PluraliseWithNumber(process_result.TotalDuplicateColourSeparatorPagesRemoved, "duplicate/redundant separator page", "", "s") + " deleted.");
            }
            if (process_result.TotalPagesRemoved > 0)
            {
                lines.Add(string.Empty);
                // Retained pages are processed pages minus all removed pages, so 10 processed with
                // 3 removed reports 7. TotalPagesRemoved is used as given, not summed from the
                // lines above.
                lines.Add(Int32Formatting.PluraliseWithNumber(process_result.PagesProcessed - process_result.TotalPagesRemoved, "page", "", "s") + " retained.");
            }
            // Document statistics apply only to a new batch with a positive fixed page count.
            if (fixed_page_count > 0 && is_new_batch)
            {
                lines.Add(string.Empty);
                lines.Add($"{Int32Formatting.PluraliseWithNumber(process_result.NewDocuments.Count, "document", "", "s")} scanned (based on {fixed_page_count} pages per document).");
                // The warning appears when any new document's page count differs from
                // fixed_page_count, such as a 1-page document when 3 pages per document are
                // expected.
                if (process_result.NewDocuments.Any(delegate (PriraTor.Core.Documents.BatchDocument document)
                {
                    return document.Pages.Count != fixed_page_count;
                }))
                {
                    lines.Add(string.Empty);
                    lines.Add("WARNING!  Incomplete document pages detected!");
                }
            }
            return string.Join(System.Environment.NewLine, lines);
        }

        /// <summary>
        /// Result of barcode-based naming. Successful false means the caller must stop naming.
        /// ChildFolderPath and FileName start as empty strings rather than null.
        /// </summary>
        internal class NameDocumentBarcodeResult
        {
            public bool Successful
            {
                get;
                set;
            }

            public string ChildFolderPath
            {
                get;
                set;
            } = string.Empty;


            public string FileName
            {
                get;
                set;
            } = string.Empty;

        }

        /// <summary>
        /// Produces the child folder and file name from barcode values, falling back to automatic
        /// naming or an input box. The folder part is applied first. The file name then comes from
        /// barcode values if any are used; otherwise from the import file name or AutoNameFile when
        /// auto naming is on; otherwise from a typed name when not auto profiling. A cancelled
        /// input box or an exception gives Successful false.
        /// </summary>
        private static JobUtil.NameDocumentBarcodeResult NameDocumentUsingBarcodeValues(bool auto_profiling, PriraTor.Configuration.Models.JobConfiguration job, PlaceholderReplacer placeholder_replacer, BarcodeDocumentNamingOptions naming_options, ILogger logger)
        {
            try
            {
                // The folder is computed before any file name logic, so it is set even when the
                // name comes from the input box.
                var result = new JobUtil.NameDocumentBarcodeResult
                {
                    ChildFolderPath = JobUtil.ApplyBarcodeValuesToChildFolderPath(naming_options.ChildFolderPath, job, naming_options.BatchBarcode, naming_options.DocumentBarcode1, naming_options.DocumentBarcode2, logger)
                };

                // Values are collected in a fixed order: batch value 1 and 2, document barcode 1
                // value 1 and 2, then document barcode 2 value 1 and 2. Each enabled flag adds an
                // entry even when that barcode was not read, in which case the entry is an empty
                // string.
                List<string> barcodeStrings = new List<string>();
                if (job.BatchHeaderUseBarcodeAsFileName)
                {
                    barcodeStrings.Add(naming_options.BatchBarcode?.Value1 ?? string.Empty);
                }
                if (job.BatchHeaderUseBarcodeAsFileName2)
                {
                    barcodeStrings.Add(naming_options.BatchBarcode?.Value2 ?? string.Empty);
                }
                if (job.UseBarcodeAsFileName)
                {
                    barcodeStrings.Add(naming_options.DocumentBarcode1?.Value1 ?? string.Empty);
                }
                if (job.UseBarcodeAsFileName2)
                {
                    barcodeStrings.Add(naming_options.DocumentBarcode1?.Value2 ?? string.Empty);
                }
                if (job.UseBarcode2AsFileName)
                {
                    barcodeStrings.Add(naming_options.DocumentBarcode2?.Value1 ?? string.Empty);
                }
                if (job.UseBarcode2AsFileName2)
                {
                    barcodeStrings.Add(naming_options.DocumentBarcode2?.Value2 ?? string.Empty);
                }
                if (barcodeStrings.Count > 0)
                {
                    // Entries are joined with "_", so batch value "B7" and document value "INV9"
                    // give "B7_INV9.pdf". A missing document barcode gives "B7_.pdf".
                    result.FileName = string.Join("_", barcodeStrings) + "." + naming_options.Extension;
                }
                else if (job.UseAutoNaming)
                {
                    // Keeping the import file name uses its base name unchanged; no placeholders
                    // or numbering are applied.
                    if (job.RetainImportFilename)
                    {
                        result.FileName = naming_options.ImportFileBaseName + "." + naming_options.Extension;
                    }
                    else
                    {
                        result.FileName = AutoNameFile(job, naming_options.ForFileSaveDialog, placeholder_replacer, naming_options.Extension);
                    }
                }
                else if (!auto_profiling)
                {
                    // Reached only when no barcode value is used, auto naming is off and the job
                    // is not auto profiling.
                    string myString;
                    do
                    {
                        // FileName is still empty here, so the box opens empty. It reopens until a
                        // non-empty name is entered.
                        myString = Path.GetFileNameWithoutExtension(result.FileName ?? string.Empty);
                        if (InputBox_Dialog.InputBox("Enter the filename:", "PriraTor", ref myString, null) == DialogResult.Cancel)
                        {
                            return new JobUtil.NameDocumentBarcodeResult { Successful = false};
                        }
                    }
                    // Don't just allow people to hit OK and keep going with no filename.
                    while (string.IsNullOrEmpty(myString));
                    // ChangeExtension replaces whatever follows the last dot of the typed name, so
                    // "report.v2" becomes "report.pdf" and "report" also becomes "report.pdf".
                    result.FileName = Path.ChangeExtension(myString, naming_options.Extension);
                }
                // Cleaning happens after every branch, so barcode values and typed names alike
                // lose invalid file name characters. The folder part is not cleaned here.
                result.FileName = new InvalidCharacters(logger).RemoveFromFilename(result.FileName);
                result.Successful = true;
                return result;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
            return new JobUtil.NameDocumentBarcodeResult { Successful = false};
        }

        /// <summary>
        /// Appends one folder for each enabled, non-null barcode source, in the order batch header,
        /// document barcode 1, document barcode 2. Values "B7" and "INV9" therefore nest as B7 then
        /// INV9 under child_folder_path. Each source contributes value 1, or value 2 when value 1
        /// is empty, or nothing when both are empty. Every value passes through ChildFolderSegment
        /// first.
        /// </summary>
        private static string ApplyBarcodeValuesToChildFolderPath(string child_folder_path, PriraTor.Configuration.Models.JobConfiguration job, PriraTor.Documents.IDocumentBarcodeSummary batch_barcode, PriraTor.Documents.IDocumentBarcodeSummary document_barcode1, PriraTor.Documents.IDocumentBarcodeSummary document_barcode2, ILogger logger)
        {
            if (job.BatchHeaderUseBarcodeAsSubDirectoryName && (object)batch_barcode is not null)
            {
                if (!string.IsNullOrEmpty(batch_barcode.Value1))
                {
                    logger.LogInformation("BH Barcode value 1 = " + batch_barcode.Value1);
                    child_folder_path = PathUtil.Combine(child_folder_path ?? string.Empty, ChildFolderSegment(batch_barcode.Value1, logger));
                }
                else if (!string.IsNullOrEmpty(batch_barcode.Value2))
                {
                    logger.LogInformation("BH Barcode value 2 = " + batch_barcode.Value2);
                    child_folder_path = PathUtil.Combine(child_folder_path ?? string.Empty, ChildFolderSegment(batch_barcode.Value2, logger));
                }
            }
            if (job.UseBarcodeAsSubDirectoryName && (object)document_barcode1 is not null)
            {
                if (!string.IsNullOrEmpty(document_barcode1.Value1))
                {
                    logger.LogInformation("DOC1 Barcode value 1 = " + document_barcode1.Value1);
                    child_folder_path = PathUtil.Combine(child_folder_path ?? string.Empty, ChildFolderSegment(document_barcode1.Value1, logger));
                }
                else if (!string.IsNullOrEmpty(document_barcode1.Value2))
                {
                    logger.LogInformation("DOC1 Barcode value 2 = " + document_barcode1.Value2);
                    child_folder_path = PathUtil.Combine(child_folder_path ?? string.Empty, ChildFolderSegment(document_barcode1.Value2, logger));
                }
            }
            if (job.UseBarcode2AsSubDirectoryName && (object)document_barcode2 is not null)
            {
                if (!string.IsNullOrEmpty(document_barcode2.Value1))
                {
                    logger.LogInformation("DOC2 Barcode value 1 = " + document_barcode2.Value1);
                    child_folder_path = PathUtil.Combine(child_folder_path ?? string.Empty, ChildFolderSegment(document_barcode2.Value1, logger));
                }
                else if (!string.IsNullOrEmpty(document_barcode2.Value2))
                {
                    logger.LogInformation("DOC2 Barcode value 2 = " + document_barcode2.Value2);
                    child_folder_path = PathUtil.Combine(child_folder_path ?? string.Empty, ChildFolderSegment(document_barcode2.Value2, logger));
                }
            }
            return child_folder_path;
        }

        /// <summary>
        /// Keeps barcode values from leaving the output tree. A rooted value such as "C:\x" is
        /// logged and replaced by an empty string, as is any value with a segment that is ".."
        /// after trimming, such as "a\ ..\b". Values like "a/b" are kept, so they can add more than
        /// one folder level.
        /// </summary>
        private static string ChildFolderSegment(string value, ILogger logger)
        {
            value = value ?? string.Empty;
            if (Path.IsPathRooted(value) || value.Split('\\', '/').Any(segment => segment.Trim() == ".."))
            {
                logger.LogWarning("Barcode value '{value}' is not a relative folder name and was not used as a subdirectory", value);
                return string.Empty;
            }
            return value;
        }

        /// <summary>
        /// Main naming step for an output document. It returns the child folder and file name, plus
        /// the full user-selected path when a Save dialog is used. The name comes from barcode
        /// values when UsingBarcodeNaming is true, otherwise from the automatic naming settings,
        /// otherwise from a Save dialog. Successful false means stop; UserCancelled is set only
        /// when the Save dialog is cancelled.
        /// </summary>
        internal static NameDocumentResult NameDocument(PriraTor.Configuration.Models.JobConfiguration job, PriraTor.Core.Common.AppContext app_context, PlaceholderReplacer placeholder_replacer, DocumentNamingOptions naming_options, IWin32Window owner, ILogger logger)
        {
            try
            {
                PriraTor.Desktop.Jobs.Output.NameDocumentResult namingResult = new PriraTor.Desktop.Jobs.Output.NameDocumentResult();

                // Compared with ==, so only the exact upper-case "KFI" counts here.
                var isKfi = job.IntegrationType == "KFI";
                // Auto profiling requires both auto profiling and auto naming, and is turned off
                // for batch scanning into KFI.
                var autoProfiling = job.UseAutoProfiling && job.UseAutoNaming && !(job.UseBatchScanning && isKfi);

                // The extension is lower-cased once; the branches below add the leading dot
                // themselves.
                string extension = naming_options.Extension.ToLower();
                // The MD5 handler is registered on the clone, and that clone, not
                // placeholder_replacer, is used for all naming below.
                PlaceholderReplacer placeholderReplacer = placeholder_replacer.Clone()
                    .RegisterHandler(new PriraTor.Core.Documents.Placeholders.Md5PreOutputPlaceholderHandler());
                // The import subfolder is kept only with auto naming. Barcode naming then receives
                // this folder and adds its own folders beneath it.
                if (job.UseAutoNaming && !string.IsNullOrEmpty(naming_options.ImportChildFolder) && job.RetainImportSubdirectory)
                {
                    namingResult.ChildFolderPath = naming_options.ImportChildFolder;
                }
                if (JobUtil.UsingBarcodeNaming(job, app_context, logger))
                {
                    var barcodeNamingOptions = new BarcodeDocumentNamingOptions
                    {
                        ChildFolderPath = namingResult.ChildFolderPath,
                        BatchBarcode = naming_options.BatchBarcode,
                        DocumentBarcode1 = naming_options.DocumentBarcode1,
                        DocumentBarcode2 = naming_options.DocumentBarcode2,
                        Extension = extension,
                        ImportFileBaseName = naming_options.ImportFileBaseName,
                        ForFileSaveDialog = naming_options.ForFileSaveDialog
                    };

                    // Barcode naming receives the auto profiling flag, which decides whether its
                    // input box can open.
                    var barcodeNamingResult = JobUtil.NameDocumentUsingBarcodeValues(autoProfiling, job, placeholderReplacer, barcodeNamingOptions, logger);
                    if (barcodeNamingResult.Successful)
                    {
                        namingResult.ChildFolderPath = barcodeNamingResult.ChildFolderPath;
                        namingResult.FileName = barcodeNamingResult.FileName;
                    }
                    else
                    {
                        return new PriraTor.Desktop.Jobs.Output.NameDocumentResult { Successful = false };
                    }
                }
                else if (job.UseAutoNaming)
                {
                    if (job.UseMD5_AsFilename)
                    {
                        // The literal token "{{MD5}}" is stored as the name and is not replaced in
                        // this method.
                        namingResult.FileName = "{{MD5}}." + extension;
                    }
                    else if (job.RetainImportFilename)
                    {
                        namingResult.FileName = naming_options.ImportFileBaseName + "." + extension;
                    }
                    else if (job.RetainImportSubdirectory || !autoProfiling)
                    {
                        // Without auto profiling, or when keeping the import subfolder, the shared
                        // AutoNameFile rules apply.
                        namingResult.FileName = AutoNameFile(job, naming_options.ForFileSaveDialog, placeholderReplacer, extension);
                    }
                    else if (autoProfiling)
                    {
                        // The auto profiling path repeats AutoNameFile's numbering but pads with
                        // PadLeft and Math.Max, so 12 with 4 fill zeros gives "0012" and a
                        // negative fill count gives "12". Its HEX test uses current-culture
                        // case-insensitive matching.
                        string expandedName = placeholderReplacer.Replace(job.ImageBaseFilename);
                        if (job.ImageBaseNumber > 0)
                        {
                            if (job.ImageBaseFilename.Contains("<<S19(HEX", StringComparison.CurrentCultureIgnoreCase))
                            {
                                namingResult.FileName = expandedName + "." + extension;
                            }
                            else
                            {
                                namingResult.FileName = expandedName + job.ImageBaseNumber.ToString().PadLeft(Math.Max(0, job.ImageBaseNumberFillZeros), '0') + "." + extension;
                            }
                        }
                        else if (string.IsNullOrEmpty(expandedName))
                        {
                            // Uses the same fixed name as AutoNameFile, without the prompt
                            // variant.
                            namingResult.FileName = "ez_no_name." + extension;
                        }
                        else if (job.UseAutoNaming && job.ExistingFileAction == PriraTor.Configuration.Models.NamingConflictActions.Version)
                        {
                            // With versioning, the name is built against the job's expanded
                            // default output directory. That path goes through
                            // GetPossibleJobOutputPaths, and only the file-name part of the first
                            // versioned path is kept. First throws if the generator yields
                            // nothing, which lands in the catch.
                            namingResult.FileName = Path.GetFileName(new UniqueFilePathGenerator(logger).GenerateVersionedFilePaths(GetPossibleJobOutputPaths(PathUtil.Combine(new string[]
                            {
                        placeholderReplacer.Replace(new JobDefaultValues(app_context).ExpandOutputDirectoryOrDefault(job.DefOutputDirectory)),
                        expandedName.Replace("__", "_") + "." + extension
                            }), job)).First());
                        }
                        else
                        {
                            // The expanded name is used here without collapsing double
                            // underscores.
                            namingResult.FileName = expandedName + "." + extension;
                        }
                    }
                }
                else
                {
                    // Manual naming opens a Save dialog in the job's expanded default output
                    // directory with a suggested file name. Its filter follows the job's
                    // ProfileFileType.
                    using (OIFileDialog oIFileDialog = new OIFileDialog(FileDialogTypes.Save, false))
                    {
                        oIFileDialog.DirectoryPath = placeholderReplacer.Replace(new JobDefaultValues(app_context).ExpandOutputDirectoryOrDefault(job.DefOutputDirectory));
                        // When no name is set yet, "NEW DOCUMENT" plus the extension is suggested.
                        if (string.IsNullOrEmpty(namingResult.FileName))
                        {
                            namingResult.FileName = "NEW DOCUMENT." + extension;
                            oIFileDialog.FilePath = PathUtil.Combine(new string[]
                            {
                        placeholderReplacer.Replace(new JobDefaultValues(app_context).ExpandOutputDirectoryOrDefault(job.DefOutputDirectory)),
                        namingResult.FileName
                            });
                        }
                        else
                        {
                            string current_extension = Path.GetExtension(namingResult.FileName).ToLower();
                            // A .tif or .pdf name is offered with the job's ProfileFileType
                            // extension instead, so "Scan.tif" with ProfileFileType "PDF" becomes
                            // "Scan.pdf". Other extensions are kept.
                            if (current_extension == ".tif" || current_extension == ".pdf")
                            {
                                oIFileDialog.FilePath = PathUtil.Combine(new string[]
                                {
                            placeholderReplacer.Replace(new JobDefaultValues(app_context).ExpandOutputDirectoryOrDefault(job.DefOutputDirectory)),
                            Path.GetFileNameWithoutExtension(namingResult.FileName) + "." + job.ProfileFileType.ToLower()
                                });
                            }
                            else
                            {
                                oIFileDialog.FilePath = PathUtil.Combine(new string[]
                                {
                            placeholderReplacer.Replace(new JobDefaultValues(app_context).ExpandOutputDirectoryOrDefault(job.DefOutputDirectory)),
                            namingResult.FileName
                                });
                            }
                        }
                        // PDF, TIF and JPG get fixed filters. Any other type builds a filter from
                        // its own name, so "png" gives "PNG Images" with "*.png".
                        switch (job.ProfileFileType.ToUpper())
                        {
                            case "PDF":
                                oIFileDialog.DefaultExtension = "pdf";
                                oIFileDialog.AddFileType("PDF Documents", "*.pdf");
                                break;
                            case "TIF":
                                oIFileDialog.DefaultExtension = "tif";
                                oIFileDialog.AddFileType("TIFF Images", "*.tif;*.tiff");
                                break;
                            case "JPG":
                                oIFileDialog.DefaultExtension = "jpg";
                                oIFileDialog.AddFileType("JPEG Images", "*.jpg;*.jpeg");
                                break;
                            default:
                                oIFileDialog.DefaultExtension = job.ProfileFileType.ToLower();
                                oIFileDialog.AddFileType(job.ProfileFileType.ToUpper() + " Images", "*." + job.ProfileFileType.ToLower());
                                break;
                        }
                        oIFileDialog.Title = "Please enter the filename";
                        // On OK, the bare file name goes into FileName and the full chosen path
                        // into UserSelectedFilePath.
                        if (oIFileDialog.ShowDialog(owner) == DialogResult.OK)
                        {
                            logger.LogInformation("File Dialog .FilePath = " + oIFileDialog.FilePath);
                            namingResult.FileName = Path.GetFileName(oIFileDialog.FilePath);
                            logger.LogInformation("SaveFile as " + oIFileDialog.FilePath);
                            namingResult.UserSelectedFilePath = oIFileDialog.FilePath;
                        }
                        else
                        {
                            // A cancel is reported through UserCancelled, which the other failure
                            // results leave unset.
                            return new PriraTor.Desktop.Jobs.Output.NameDocumentResult { Successful = false, UserCancelled = true };
                        }
                    }
                    // For the second and later documents, a counter is added to the file name
                    // only. With OutputDocumentCount 2, "Scan.pdf" becomes "Scan(3).pdf", while
                    // UserSelectedFilePath keeps the path as chosen.
                    if (naming_options.OutputDocumentCount > 0)
                    {
                        namingResult.FileName = $"{Path.GetFileNameWithoutExtension(namingResult.FileName)}({naming_options.OutputDocumentCount + 1}){Path.GetExtension(namingResult.FileName)}";
                    }
                }
                namingResult.Successful = true;
                return namingResult;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
            return new PriraTor.Desktop.Jobs.Output.NameDocumentResult { Successful = false };
        }

        /// <summary>
        /// Builds the final name for KFI output. It adds the KFI child folder and base-name suffix,
        /// then resolves clashes through GetOutputFileName. Successful false means the clash prompt
        /// was cancelled or an error was logged. UserSelectedFilePath is set only when the final
        /// file ends up outside the computed output folder.
        /// </summary>
        internal static NameDocumentResult NameDocumentForKfi(PriraTor.Configuration.Models.JobConfiguration job, string base_folder, string child_folder_path, string filename, PrepareOutputResult naming_options, IWin32Window owner, ILogger logger)
        {
            // The KFI folder nests under child_folder_path.
            if (!string.IsNullOrEmpty(naming_options.ChildFolderPath))
            {
                child_folder_path = PathUtil.Combine(child_folder_path ?? string.Empty, naming_options.ChildFolderPath);
            }
            string base_name = Path.GetFileNameWithoutExtension(filename);
            string extension = Path.GetExtension(filename);
            // StartsWith is used, so any name beginning with "ez_no_name" is treated as having no
            // base name, leaving the suffix alone.
            if (base_name.StartsWith("ez_no_name", StringComparison.CurrentCultureIgnoreCase))
            {
                base_name = string.Empty;
            }
            // The delimiter goes only between a non-empty base and the suffix, and only when the
            // base does not already end with it (ignoring case). "Invoice", "-" and "A12" give
            // "Invoice-A12", and an empty base gives "A12".
            if (!string.IsNullOrEmpty(naming_options.BaseFileNameSuffix))
            {
                if (!string.IsNullOrEmpty(base_name) && !string.IsNullOrEmpty(naming_options.BaseFileNameDelimiter) && !base_name.EndsWith(naming_options.BaseFileNameDelimiter, StringComparison.CurrentCultureIgnoreCase))
                {
                    base_name += naming_options.BaseFileNameDelimiter;
                }
                base_name += naming_options.BaseFileNameSuffix;
            }
            string output_folder = PathUtil.Combine(base_folder, child_folder_path);
            // extension keeps its leading dot from Path.GetExtension, so it can be concatenated
            // directly.
            string output_path = PathUtil.Combine(output_folder, base_name + extension);
            // Versioning is allowed only when the job auto names and its clash action is Version.
            // Otherwise GetOutputFileName prompts or keeps the name.
            output_path = JobUtil.GetOutputFileName(output_path, job.UseAutoNaming && job.ExistingFileAction == PriraTor.Configuration.Models.NamingConflictActions.Version, job, owner, logger);
            if (string.IsNullOrEmpty(output_path))
            {
                return new PriraTor.Desktop.Jobs.Output.NameDocumentResult { Successful = false};
            }
            PriraTor.Desktop.Jobs.Output.NameDocumentResult namingResult = new PriraTor.Desktop.Jobs.Output.NameDocumentResult
            {
                Successful = true,
                ChildFolderPath = child_folder_path,
                FileName = Path.GetFileName(output_path)
            };
            // If the final path is not in output_folder, the full path is passed on; this happens,
            // for example, when the clash prompt returns a path in another folder.
            if (!PathUtil.AreEqual(output_folder, Path.GetDirectoryName(output_path), StringComparison.CurrentCultureIgnoreCase))
            {
                namingResult.UserSelectedFilePath = output_path;
            }
            return namingResult;
        }
        /// <summary>
        /// Shows the ad hoc OCR form for the given pages and disposes it afterwards. The inner
        /// finally logs the close even when the dialog throws. The outer catch logs the exception
        /// and does not rethrow.
        /// </summary>
        public static void ShowAdhocOcrDialog(PriraTor.Core.Common.AppContext app_context, AdhocOcrDialogOptions options, System.Collections.Generic.IReadOnlyList<PriraTor.Documents.Abstractions.IFilePageReference> pages, PriraTor.Core.Common.Notifications.IEventNotifier event_notifier, System.Windows.Forms.IWin32Window owner_window, PriraTor.Core.Abstractions.Progress.IItemProgressFactory item_progress_factory, PriraTor.Core.Abstractions.IMemoryServices memory_services, Microsoft.Extensions.Logging.ILogger logger)
        {
            try
            {
                using (PriraTor.Desktop.Recognition.Text.UI.WinForms.AdhocOcr_Form adhocOcr_Form = new PriraTor.Desktop.Recognition.Text.UI.WinForms.AdhocOcr_Form(app_context, event_notifier, memory_services, logger))
                {
                    logger.LogInformation("Showing Adhoc OCR Dialog");
                    try
                    {
                        adhocOcr_Form.ShowAdhocOcrDialog(options, pages, owner_window, item_progress_factory);
                    }
                    finally
                    {
                        logger.LogInformation("Select Adhoc OCR Dialog Closed");
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Copies the supported image, PDF and text files from the top level of source_folder_path
        /// into the job's expanded default input directory, under the same names, with progress and
        /// cancellation. It returns true even after copy errors or cancellation; only an exception
        /// gives false.
        /// </summary>
        private static bool LoadJobImportFilesFromFolder(string source_folder_path, PriraTor.Configuration.Models.JobConfiguration job, PriraTor.Core.Common.AppContext app_context, IItemProgressFactory item_progress_factory, ILogger logger)
        {
            try
            {
                // Directory.GetFiles without a search option lists only the top folder. Extensions
                // are compared upper-cased, so ".Tif" matches.
                string[] sourceFilePaths = Directory.GetFiles(source_folder_path).Where(delegate (string f)
                {
                    string[] extensions = new string[]
                    {
                        ".TIF",
                        ".PDF",
                        ".BMP",
                        ".GIF",
                        ".JPG",
                        ".JPEG",
                        ".JP2",
                        ".TXT",
                        ".PNG"
                    };
                    return extensions.Contains(Path.GetExtension(f).ToUpper());
                }).ToArray();
                int file_count = sourceFilePaths.Length;
                // The range is one more than the number of files, while updates report only the
                // indexes 0 to file_count - 1.
                int progress_range = file_count + 1;
                // The progress object is disposed at the end of this block, after Complete has
                // been called with the final message.
                using (ItemProgress itemProgress = item_progress_factory.CreateItemProgress("Loading files", "Loading...", progress_range, 0))
                {
                    int error_count = 0;
                    for (int i = 0; i < file_count; i++)
                    {
                        // Cancellation is checked before each copy, so a copy already started is
                        // not interrupted.
                        if (itemProgress.UserCancelled)
                        {
                            break;
                        }
                        string path = sourceFilePaths[i];
                        // The placeholder replacer and destination path are built anew for each
                        // file inside the loop.
                        PlaceholderReplacer placeholderReplacer = JobUtil.JobPlaceholderReplacer(job, app_context, logger);
                        string destinationPath = PathUtil.Combine(new string[]
                        {
                            placeholderReplacer.Replace(new JobDefaultValues(app_context).ExpandInputDirectoryOrDefault(job.DefInputDirectory)),
                            Path.GetFileName(path)
                        });
                        string msg = "Copying file... " + Path.GetFileName(path);
                        logger.LogInformation(msg);
                        itemProgress.Update(msg, i);
                        // A return value of 0 counts as success, and the copied file's attributes
                        // are then cleared. Any other value counts as an error, and the loop
                        // continues.
                        if (FileSystemUtil.CopyFileOver(path, destinationPath, logger) == 0)
                        {
                            FileUtil.ClearAttributes(destinationPath, logger);
                        }
                        else
                        {
                            error_count++;
                        }
                    }
                    // The error message reports file_count, the number of files attempted,
                    // together with the error count.
                    if (itemProgress.UserCancelled)
                    {
                        itemProgress.Complete("User cancelled");
                    }
                    else if (error_count == 0)
                    {
                        itemProgress.Complete(string.Format("Finished loading files... {0} file{1} copied", file_count, (file_count == 1) ? string.Empty : "s"));
                    }
                    else
                    {
                        itemProgress.Complete(string.Format("Error loading files... {0} file{1} copied with {2} errors", file_count, (file_count == 1) ? string.Empty : "s", error_count));
                    }

                }
                return true;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
            return false;
        }

        /// <summary>
        /// Lets the user pick a folder, starting at the first removable drive, and copies its files
        /// into the job's input folder. Cancelling the folder dialog returns true, since nothing
        /// failed. Only an exception here or in the copy step returns false.
        /// </summary>
        internal static bool LoadDocumentsFromFolder(PriraTor.Configuration.Models.JobConfiguration job, PriraTor.Core.Common.AppContext app_context, IItemProgressFactory item_progress_factory, IWin32Window owner, ILogger logger)
        {
            try
            {
                string initialDirectory = FileSystemUtil.GetFirstRemovableDrive();
                // initialDirectory is reused as the out parameter, so after OK it holds the chosen
                // folder.
                if (OIFileDialog.BrowseForFolder(owner, "Select Load Directory", initialDirectory, out initialDirectory))
                {
                    return JobUtil.LoadJobImportFilesFromFolder(initialDirectory, job, app_context, item_progress_factory, logger);
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
            return false;
        }

        /// <summary>
        /// Adds page markup to the output pages according to job.AuditStampType: 0 does nothing and
        /// returns true, 1 applies basic markup only when an audit stamp or comment is set, 2
        /// applies advanced markup, and any other value does nothing. The result of the markup call
        /// is returned, and an exception gives false.
        /// </summary>
        internal static bool AddAuditStamp(IReadOnlyList<PriraTor.Core.Documents.DocumentPage> output_pages, Func<IPageOutputHandler> output_handler_factory, PriraTor.Configuration.Models.JobConfiguration job, int page_number_offset, PriraTor.Core.Common.AppContext app_context, PlaceholderReplacer placeholder_replacer, IItemProgressFactory item_progress_factory, ILogger logger)
        {
            // Checked before the try, so type 0 never touches the pages or the handler factory.
            if (job.AuditStampType == 0)
            {
                return true;
            }
            try
            {
                bool result = true;
                logger.LogInformation("Markup page number offset = " + page_number_offset);
                // The markup helpers work on page references, taken here from each output page in
                // order.
                var file_page_list = output_pages.Select(p => p.PageReference).ToList();
                switch (job.AuditStampType)
                {
                    case 1:
                        if (job.AddAuditStamp || !string.IsNullOrEmpty(job.AuditComment))
                        {
                            logger.LogInformation("Adding audit stamp to the start of the document");
                            // For each page, the callback clones the replacer and registers a
                            // page-number handler with page_number + page_number_offset. With an
                            // offset of 10, page 1's markup text shows page 11. A new output
                            // handler is made through the factory only when markup runs.
                            result = PriraTor.Core.Imaging.Annotations.MarkupUtil.ApplyBasicMarkup(file_page_list, 1, job,
                                (int page_number, string page_markup_text) => placeholder_replacer.Clone().RegisterHandler(new PriraTor.Core.Documents.Placeholders.PageNumberPlaceholderHandler(page_number + page_number_offset)).Replace(page_markup_text), output_handler_factory.Invoke(), item_progress_factory, logger);
                        }
                        break;
                    case 2:
                        // Advanced markup runs for type 2 regardless of AddAuditStamp and
                        // AuditComment.
                        result = PriraTor.Core.Imaging.Annotations.MarkupUtil.ApplyAdvancedMarkup(file_page_list, app_context, job,
                            (int page_number, string page_markup_text) => placeholder_replacer.Clone().RegisterHandler(new PriraTor.Core.Documents.Placeholders.PageNumberPlaceholderHandler(page_number + page_number_offset)).Replace(page_markup_text), output_handler_factory.Invoke(), item_progress_factory, logger);
                        break;
                    default:
                        break;
                }
                return result;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
            return false;
        }

        /// <summary>
        /// Starts a job from the job buttons. It makes job_name the current job, validates its
        /// settings and folders, saves the settings, then asks the main view to scan, import a file
        /// or import a folder. Returns true once an action has been requested. Returns false when
        /// the product is unlicensed, the folders are invalid, the job is not set up for the
        /// source, or an exception is logged.
        /// </summary>
        internal static async System.Threading.Tasks.Task<bool> LaunchJobFromJobButtonsAsync(string job_name, PriraTor.Configuration.Models.DocumentSources document_source, string scan_profile, PriraTor.Core.Common.AppContext app_context, PriraTor.Desktop.Jobs.ViewManagers.IAppViewManager app_view_manager, ILogger logger)
        {
            try
            {
                // An unlicensed product stops here before any configuration is changed.
                if (!app_view_manager.ProductIsLicensed())
                {
                    return false;
                }
                PriraTor.Configuration.Models.ApplicationConfiguration appConfig = app_context.AppConfig;
                // This changes the shared application configuration before
                // SettingsUtil.CurrentJob(app_context) is called on the next line.
                appConfig.CurrentJobName = job_name;
                PriraTor.Configuration.Models.JobConfiguration job = SettingsUtil.CurrentJob(app_context);

                // Name references on the newly current job are checked before any of its settings
                // are used.
                ConfigurationReferenceValidator.ValidateNameReferencesOnJob(app_context.AppConfig, job, logger);

                PriraTor.Configuration.Models.KfiConfiguration kfi = SettingsUtil.CurrentKfi(app_context);
                // For a KFI integration, the job may first be reset to its default KFI on load.
                // The current KFI name and the current upload are then taken from the job.
                if (string.Equals(job.IntegrationType, "KFI", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (job.ResetDefaultKfiWhen == PriraTor.Configuration.Models.ResetDefaultKfiEvents.JobLoad)
                    {
                        JobQueries.ResetJobToDefaultKfi(job, logger);
                    }
                    appConfig.CurrentKfiName = job.Kfi.Name;
                    ConfigurationReferenceValidator.ValidateNameReferencesOnKfi(app_context.AppConfig, kfi, logger);
                    PriraTor.Core.Uploads.CurrentUpload.Set(app_context, null, job.Upload.Name, false, logger);
                }
                // The queue monitor flag used in folder validation is on when either file import
                // processing or input queue polling is enabled.
                bool enable_queue_monitor = job.EnableImportFileProcessing || job.EnableInputQueuePolling;
                PlaceholderReplacer placeholder_replacer = JobUtil.JobPlaceholderReplacer(job, app_context, logger);
                PriraTor.Desktop.IO.MissingFolderActionFactory missing_folder_action_factory = new PriraTor.Desktop.IO.MissingFolderActionFactory(app_context, app_view_manager.WindowHandle, logger);
                PriraTor.Core.Configuration.PathSettingConverterFactory path_converter_factory = new PriraTor.Core.Configuration.PathSettingConverterFactory(app_context);
                string input_folder = path_converter_factory.PathConverterForJobInputFolder().ExpandPathSettingOrDefault(job.DefInputDirectory);
                string output_folder = path_converter_factory.PathConverterForJobOutputFolder().ExpandPathSettingOrDefault(job.DefOutputDirectory);
                // The input and output folders are expanded from the job's settings before
                // validation. The missing-folder factory receives the main view's window handle.
                var result2 = PriraTor.Desktop.Common.ScanImportUtil.JobFoldersAreValid(app_context, input_folder, enable_queue_monitor, output_folder, missing_folder_action_factory, placeholder_replacer, logger);
                if (result2.IsSuccess)
                {
                    // Settings are saved here, before the scan profile selection below changes
                    // CurrentScanProfileName.
                    SettingsUtil.SerialiseAndSaveAppSettings(app_context, logger);
                    if (document_source == PriraTor.Configuration.Models.DocumentSources.Scanning)
                    {
                        // A requested scan profile is used only if the job has it; otherwise the
                        // user is warned and the current profile stays selected.
                        if (!string.IsNullOrEmpty(scan_profile))
                        {
                            if (job.ScanProfiles?.ContainsName(scan_profile) == true)
                            {
                                job.CurrentScanProfileName = scan_profile;
                            }
                            else
                            {
                                // The warning names the profile that remains selected.
                                LoggingNotification.LogWarningAndShowUser($"Scan profile '{scan_profile}' was not found in job '{job.Name}'.\nUsing previously selected scan profile '{job.CurrentScanProfileName}' instead.", PriraTor.Core.Common.ApplicationInstance.ApplicationInfo.ApplicationName);
                            }
                        }
                        PriraTor.Configuration.Models.ScanProfileConfiguration scan_profile2 = job.CurrentScanProfile();
                        // Scanning needs scanner processing enabled, a scanner selected on the
                        // profile and a scanning license. Otherwise the user is told and false is
                        // returned.
                        if (job.EnableScannerProcessing && ScanningUtil.ScannerIsSelected(scan_profile2.Scanner) && app_context.License.LicensedForScanning)
                        {
                            ScannerManager.Instance.GetDefaultScanner(scan_profile2, scan_profile2.ScannerDriverType, app_context);
                            // Either the restricted scan form opens first, when the app or the
                            // scan profile asks for it, or scanning starts directly with pages
                            // appended to the batch.
                            if (appConfig.JobButtons.ShowInitialScanForm || scan_profile2.DisplayScanFormIfUsingJobButtons)
                            {
                                await app_view_manager.PerformJobActionOnMainView(new JobActionOptions
                                {
                                    Action = JobUserActions.ShowJobForm,
                                    ShowJobForm = new ShowJobFormOptions
                                    {
                                        AlternateTitle = "Operator Action",
                                        BatchPageAction = PriraTor.Documents.BatchPageActions.Append,
                                        OnlyShowRestrictedScanTab = true,
                                        ScanStartingPage = 1,
                                        SelectJobName = job.Name
                                    }
                                });
                            }
                            else
                            {
                                await app_view_manager.PerformJobActionOnMainView(new JobActionOptions
                                {
                                    Action = JobUserActions.ScanBatch,
                                    ScanPages = new PriraTor.Desktop.Jobs.Input.ScanBatchOptions
                                    {
                                        InitiatorOptions = new InitiatorOptions { Initiator = JobInitiators.JobButtons},
                                        JobConfiguration = job,
                                        ScanProfile = scan_profile2,
                                        PagesToScan = 0,
                                        PagesActionOptions = new PriraTor.Core.Documents.PageRangeActionOptions
                                        {
                                            BatchPageAction = PriraTor.Documents.BatchPageActions.Append
                                        }
                                    }
                                });
                            }
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser("The job '" + job_name + "' is not configured for scanning.", "Can't scan");
                            return false;
                        }
                    }
                    else if (document_source == PriraTor.Configuration.Models.DocumentSources.ImportFile)
                    {
                        // File import needs EnableImportFileProcessing, and the action's
                        // ImportFromEdrms value comes from ImportFromEdrmsEnabled.
                        if (job.EnableImportFileProcessing)
                        {
                            await app_view_manager.PerformJobActionOnMainView(new JobActionOptions
                            {
                                Action = JobUserActions.SelectImportFile,
                                SelectImportFile = new PriraTor.Desktop.Jobs.Input.SelectImportFileOptions
                                {
                                    InitiatorOptions = new InitiatorOptions { Initiator = JobInitiators.JobButtons },
                                    JobConfiguration = job,
                                    ImportFromEdrms = JobUtil.ImportFromEdrmsEnabled(job, app_context, logger),
                                    PagesActionOptions = new PriraTor.Core.Documents.PageRangeActionOptions
                                    {
                                        BatchPageAction = PriraTor.Documents.BatchPageActions.Append
                                    }
                                }
                            });
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser("The job '" + job_name + "' is not configured to import files.", "Can't import file");
                            return false;
                        }
                    }
                    else if (document_source == PriraTor.Configuration.Models.DocumentSources.ImportFolder)
                    {
                        // Folder import needs EnableInputQueuePolling.
                        if (job.EnableInputQueuePolling)
                        {
                            await app_view_manager.PerformJobActionOnMainView(new JobActionOptions
                            {
                                Action = JobUserActions.ImportFromFolder,
                                ImportFolder = new PriraTor.Desktop.Jobs.Input.ImportFolderOptions
                                {
                                    JobConfiguration = job
                                }
                            });
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser("The job '" + job_name + "' is not configured to import folders.", "Can't import folder");
                            return false;
                        }
                    }
                    else
                    {
                        LoggingNotification.LogWarningAndShowUser("There are no scan, import file, import folder or commit actions set up for this job.", ApplicationInstance.ApplicationInfo.ApplicationName);
                        return false;
                    }
                    // true only means the action was requested from the main view; its own outcome
                    // is not checked here.
                    return true;
                }
                // Folder validation failed, so nothing is dispatched.
                return false;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// True only for batch scanning with FixedPageCount of -1 and UseFixedPageCount set.
        /// </summary>
        internal static bool JobUsesBarcodeSeparators(PriraTor.Configuration.Models.JobConfiguration job)
        {
            return job.UseBatchScanning && job.FixedPageCount == -1 && job.UseFixedPageCount;
        }

        /// <summary>
        /// Each call builds a new JobPlaceholderReplacerFactory and returns what its Create gives
        /// for the job.
        /// </summary>
        public static PriraTor.Placeholders.PlaceholderReplacer JobPlaceholderReplacer(PriraTor.Configuration.Models.JobConfiguration job, PriraTor.Core.Common.AppContext app_context, ILogger logger)
        {
            return new PriraTor.Core.Jobs.JobPlaceholderReplacerFactory(app_context, logger).Create(job);
        }
    }
}
