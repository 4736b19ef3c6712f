/*
 * Opens the KFI editor, the field editor and the discovery settings editor as modal dialogs, and
 * deletes KFI fields after checking what references them. GetActiveViewerDocumentInfoOrNull builds
 * a snapshot of the batch's first document, its viewed page and the KFI field state. ShowKfiForm
 * accepts that snapshot as its viewer document. ShowKfiForm holds the shared ProcessingLock and
 * requires KFI access before any form opens, and it maps every path that shows no form, including
 * a thrown exception, to DialogResult.Abort. DeleteFieldWithPrompting asks before removing a
 * referenced field and warns when the deletion changed a custom CSV output format.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.IO;
using PriraTor.Core.Images;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Discovery.UI.Models;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Identity;
using PriraTor.Desktop.Discovery.UI;
using PriraTor.Desktop.Discovery.UI.Wpf.DiscoverySettings;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Kfis.UI.WinForms;
using PriraTor.Desktop.Testing;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Documents;
using PriraTor.Images;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Kfis.Placeholders;
using PriraTor.Core.Documents.Placeholders;
using PriraTor.Discovery.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.Placeholders;
using PriraTor.Kfis.UI;
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using PriraTor.Placeholders;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Kfis.UI
{
    internal static class KfiEditorUtil
    {
        /// <summary>
        /// Captures each field's current value and last joined OCR words, in field order, tagged
        /// with the KFI configuration's uid. Null OCR words become an empty string, so consumers
        /// never see null there. A new object is always returned even though the signature allows
        /// null.
        /// </summary>
        private static KfiProcessingInfo? GetKfiProcessingInfo(KfiContext kfi_context)
        {
            var processing_field_info = new List<FieldProcessingInfo>();
            for (var j = 0; j < kfi_context.State.Fields.Count; j++)
            {
                var field_state = kfi_context.State.Fields[j];
                processing_field_info.Add(new FieldProcessingInfo
                {
                    FieldValue = field_state.FieldValue,
                    LastJoinedOcrWords = field_state.LastJoinedOcrWords ?? string.Empty
                });
            }

            return new KfiProcessingInfo
            {
                Uid = kfi_context.KfiConfiguration.Meta.Uid,
                Fields = processing_field_info
            };
        }

        /// <summary>
        /// Returns null when the view manager has no batch or the batch has no documents. Only the
        /// batch's first document is captured: each of its pages goes through CloneAsNew and is
        /// numbered from 1, so a three-page document yields PageNumber 1, 2 and 3.
        /// </summary>
        public static ActiveViewerDocument? GetActiveViewerDocumentInfoOrNull(IJobViewManager job_view_manager, KfiContext kfi_context)
        {
            Batch? batch = job_view_manager.DocumentBatch;
            if (batch != null && batch.Documents.Any())
            {
                BatchDocument batch_document = batch.Documents.First();
                var document_pages = new List<ViewerDocumentPage>();
                for (var j = 0; j < batch_document.Pages.Count; j++)
                {
                    document_pages.Add(new ViewerDocumentPage
                    {
                        PageNumber = j + 1,
                        DocumentPage = (IDocumentPage)batch_document.Pages[j].CloneAsNew()
                    });
                }

                var active_document = new ActiveViewerDocument { DocumentPages = document_pages };
                // ViewedPageIndex of -1 means no page is viewed, which leaves ViewedPage null.
                // Otherwise the index is resolved through the batch's LookupPage, and PageNumber
                // is the index plus one, so index 4 becomes page 5.
                if (job_view_manager.ViewedPageIndex > -1)
                {
                    BatchToDocumentPageMapping page_mapping = batch.LookupPage(job_view_manager.ViewedPageIndex);
                    active_document.ViewedPage = new ViewerDocumentPage
                    {
                        PageNumber = job_view_manager.ViewedPageIndex + 1,
                        DocumentPage = (IDocumentPage)page_mapping.Page.CloneAsNew()
                    };
                }

                // KFI field state is attached only when a context is given. Without it Kfi stays
                // null, and ShowKfiForm then keeps the current KFI selection instead of switching
                // by uid.
                if (kfi_context != null)
                {
                    active_document.Kfi = GetKfiProcessingInfo(kfi_context);
                }

                return active_document;
            }
            
            return null;
        }

        /// <summary>
        /// Opens one of the three KFI editors modally and returns its result. It returns
        /// DialogResult.Abort when the ProcessingLock is already held, when access is refused, when
        /// the form type matches no case, or when anything throws (the exception is logged).
        /// </summary>
        public static DialogResult ShowKfiForm
            (KfiForms kfi_form_type
            , int field_index
            , AppContext app_context
            , ActiveViewerDocument? viewer_document
            , IItemProgressFactory item_progress_factory
            , IWin32Window owner
            , IEventNotifier event_notifier
            , IMemoryServices memory_services
            , ILogger logger)
        {
            try
            {
                // A call made while the lock is held shows nothing and falls through to Abort. The
                // finally below releases the lock on every exit, including the returns from inside
                // the switch.
                if (!ProcessingLock.Instance.IsLocked)
                {
                    ProcessingLock.Instance.IsLocked = true;
                    try
                    {
                        bool login_performed;
                        if (UserSession.Instance.ApplyForAccess(Common.Identity.AccessTypes.Kfi, app_context, owner, out login_performed, logger))
                        {
                            // A supplied viewer document means the editor works on that one loaded
                            // document. output_page_count is its page count, or 0 when there is
                            // none, and feeds the output page count placeholder.
                            bool load_with_single_doc = viewer_document != null;
                            int output_page_count = viewer_document?.DocumentPages?.Count ?? 0;
                            JobConfiguration currentJobConfiguration = SettingsUtil.CurrentJob(app_context);
                            KfiConfiguration current_kfi = SettingsUtil.CurrentKfi(app_context);
                            if (viewer_document != null)
                            {
                                // Ensure the current settings match the single load.
                                if (viewer_document.Kfi?.Uid != null)
                                {
                                    current_kfi = app_context.AppConfig.Kfis.ItemByUid(viewer_document.Kfi.Uid);
                                    app_context.AppConfig.CurrentKfiName = current_kfi.Name;
                                }
                            }

                            // The KFI clipboard is emptied before any form opens, so copied items
                            // do not carry over from an earlier call.
                            KfiClipboardData.Instance.Clear();
                            switch (kfi_form_type)
                            {
                                case KfiForms.KfiEditor:
                                    using (var form = new Kfi_Form(app_context, event_notifier, memory_services, logger))
                                    {
                                        logger.LogInformation("Showing KFI Form");
                                        try
                                        {
                                            // The form is restricted to the document only when a
                                            // viewer document was supplied.
                                            var restriction_type = load_with_single_doc
                                                ? Kfi_Form.RestrictionTypes.RestrictToDocument
                                                : Kfi_Form.RestrictionTypes.None;

                                            return form.ShowDialog(owner, restriction_type, item_progress_factory, viewer_document);
                                        }
                                        finally
                                        {
                                            logger.LogInformation("KFI Form Closed");
                                        }
                                    }
                                case KfiForms.FieldEditor:
                                    using (var form = new KfiField_Form(app_context, event_notifier, memory_services, logger))
                                    {
                                        var current_field_value = string.Empty;
                                        var current_field_locked = false;
                                        // Handlers are added on top of the job's placeholder
                                        // replacer, and the field-editor handler goes last because
                                        // it matches whatever the earlier ones leave. DateTime.Now
                                        // is read as the form opens.
                                        var placeholder_replacer = Jobs.JobUtil.JobPlaceholderReplacer(currentJobConfiguration, app_context, logger)
                                            .RegisterHandler(new DocumentOutputPageCountPlaceholderHandler(output_page_count))
                                            // Use the time of when the user last viewed a page
                                            .RegisterHandler(new DocumentProcessedDateTimePlaceholderHandler(DateTime.Now))
                                            // Replaces KFI number and name placeholders
                                            .RegisterHandler(new KfiPlaceholderHandler(current_kfi))
                                            // Should always appear last, as it's a catchall.
                                            .RegisterHandler(new KfiFieldEditorPlaceholderHandler(current_kfi));

                                        logger.LogInformation("Showing KFI Field Form");
                                        try
                                        {
                                            // The form edits a deep clone, so Cancel leaves the
                                            // stored KFI untouched. Only OK swaps the clone into
                                            // the config, matched by uid.
                                            var kfi_clone = current_kfi.DeepClone();
                                            var result = form.ShowKfiFieldSettings(owner, restriction: false, current_kfi: kfi_clone, field_index, ref current_field_value, ref current_field_locked, placeholder_replacer, item_progress_factory, viewer_document);
                                            if (result == DialogResult.OK)
                                            {
                                                // replace the original
                                                app_context.AppConfig.Kfis.ReplaceItemWithSameUid(kfi_clone);
                                            }

                                            return result;
                                        }
                                        finally
                                        {
                                            logger.LogInformation("KFI Field Form closed");
                                        }
                                    }
                                case KfiForms.DiscoveryEditor:
                                    {
                                        // Same handler chain and order as the field editor, for
                                        // the same reason.
                                        var placeholder_replacer = Jobs.JobUtil.JobPlaceholderReplacer(currentJobConfiguration, app_context, logger)
                                            .RegisterHandler(new DocumentOutputPageCountPlaceholderHandler(output_page_count))
                                            // Use the time of when the user last viewed a page
                                            .RegisterHandler(new DocumentProcessedDateTimePlaceholderHandler(DateTime.Now))
                                            // Replaces KFI number and name placeholders
                                            .RegisterHandler(new KfiPlaceholderHandler(current_kfi))
                                            // Should always appear last, as it's a catchall.
                                            .RegisterHandler(new KfiFieldEditorPlaceholderHandler(current_kfi));
                                        
                                        // The presenter edits a deep clone of the single field at
                                        // field_index, while current_kfi itself is also passed in
                                        // for context.
                                        var original_field = current_kfi.Fields[field_index].DeepClone();
                                        logger.LogInformation("Showing Discovery Settings Editor");
                                        IDiscoveryProfileRepository profile_repository = DiscoveryUIServices.Instance.CreateProfileRepositoryFactoryForUI(app_context, logger).Create(original_field);
                                        // The dialog's position is read from the config file,
                                        // relative to the owner window's handle.
                                        var window_positioner = new WindowPositionFromSettings(app_context.ConfigFile, owner.Handle, logger);
                                        var result = new DiscoverySettingsPresenter
                                            (current_kfi
                                            , original_field
                                            , profile_repository
                                            , placeholder_replacer
                                            , KfiClipboardData.Instance
                                            , item_progress_factory
                                            , app_context
                                            , ApplicationInstance.ApplicationInfo
                                            , viewer_document
                                            , event_notifier
                                            , window_positioner
                                            , memory_services
                                            , logger)
                                            .ShowDialog();

                                        // Only a result of exactly true counts as OK. Any other
                                        // result writes nothing back to the field list and returns
                                        // Cancel.
                                        if (result == true)
                                        {
                                            // update this field with the changes
                                            current_kfi.Fields[field_index] = original_field;
                                        }

                                        logger.LogInformation("Closing Discovery Settings Editor");
                                        return result == true
                                            ? DialogResult.OK
                                            : DialogResult.Cancel;
                                    }
                            }
                        }
                    }
                    finally
                    {
                        ProcessingLock.Instance.IsLocked = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the access check, the settings lookups or the forms all end here
                // and produce Abort. By this point the inner finally has already released the
                // lock.
                logger.LogError("{ex}", ex);
            }

            return DialogResult.Abort;
        }

        /// <summary>
        /// Deletes a field from the KFI. Unless force_delete is set, it asks for confirmation when
        /// other fields, OMR groups or enabled index files reference the field. Returns true only
        /// if the field was deleted; a declined prompt or a logged exception returns false.
        /// </summary>
        public static bool DeleteFieldWithPrompting(KfiConfiguration current_kfi, int delete_field_index, bool force_delete, bool skip_move_warning, ILogger logger)
        {
            bool users_solution = false;
            try
            {
                int number_of_field_refs = current_kfi.CountOfFieldsReferencingField(delete_field_index);
                int number_of_group_refs = current_kfi.CountOfGroupsReferencingField(delete_field_index);
                int number_of_index_file_refs = current_kfi.CountOfEnabledIndexFilesReferencingField(delete_field_index);
                // With no references at all the delete goes ahead without a prompt. force_delete
                // skips the prompt even when references exist.
                bool do_delete = force_delete || (number_of_field_refs == 0 && number_of_group_refs == 0 && number_of_index_file_refs == 0);
                if (!do_delete)
                {
                    var reference_list = new List<string>();
                    if (number_of_field_refs > 0)
                    {
                        reference_list.Add($"{number_of_field_refs} other field(s)");
                    }

                    if (number_of_group_refs > 0)
                    {
                        reference_list.Add($"{number_of_group_refs} OMR group(s)");
                    }

                    if (number_of_index_file_refs > 0)
                    {
                        reference_list.Add($"{number_of_index_file_refs} index file(s)");
                    }

                    // Only non-zero counts are listed, joined with " and ". For example, 2 field
                    // references and 1 index file read "2 other field(s) and 1 index file(s)". The
                    // field is shown one-based, so index 0 appears as Field 1. Answering No leaves
                    // the KFI unchanged.
                    do_delete = MessageBox.Show($"Field {delete_field_index + 1} '{current_kfi.Fields[delete_field_index].Name}' is referenced by {string.Join(" and ", reference_list)}. Continue with Delete?", "Delete Index", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                }

                if (do_delete)
                {
                    // figure out if any custom output headers have been modified
                    IEnumerable<int> enabled_indexes = Enumerable
                        .Range(0, current_kfi.IndexFiles.Count)
                        .Where(i => current_kfi.IndexFiles[i].Enabled
                                    && current_kfi.IndexFiles[i].UseCustomFormat
                                    && current_kfi.IndexFiles[i].FileType == IndexFileTypes.Csv);

                    // Snapshots the data format of each enabled, custom-format CSV index file,
                    // keyed by its position, with null read as empty. It is taken before
                    // DeleteField can rewrite those formats.
                    var previous_custom_output = enabled_indexes.ToDictionary(i => i, i => current_kfi.IndexFiles[i].CsvDataFormat ?? string.Empty);

                    // already committed to this
                    current_kfi.DeleteField(delete_field_index, logger);

                    // figure out if any custom output headers have been modified
                    var custom_header_mismatch = enabled_indexes.Any(i =>
                    {
                        // After the delete, each format is compared with its snapshot ignoring
                        // case, so a change in letter case alone does not count as a mismatch.
                        var new_value = (current_kfi.IndexFiles[i].CsvDataFormat ?? string.Empty);
                        return !new_value.Equals(previous_custom_output[i], StringComparison.CurrentCultureIgnoreCase);
                    });

                    // The notice only informs the user. The field is already gone and stays
                    // deleted whatever they do with it.
                    if (custom_header_mismatch && !skip_move_warning)
                    {
                        MessageBox.Show("Custom output for the KFI has changed. Please check that the custom header information does not need to be manually updated.", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }

                users_solution = do_delete;
            }
            catch (Exception ex)
            {
                // Any failure is reported as not deleted, even when DeleteField had already run
                // before the exception.
                logger.LogError("{ex}", ex);
                users_solution = false;
            }

            return users_solution;
        }
    }
}
