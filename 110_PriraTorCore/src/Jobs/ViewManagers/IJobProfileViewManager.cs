/*
 * View contract for profiling a document. It extends the image viewer and KFI prompt interfaces
 * with locking, KFI state changes, page selection, registration point status, QA page warnings and
 * a prompt for missing barcode text.
 */
using System.Collections.Generic;
using PriraTor.Core.Jobs.Models;
using PriraTor.Kfis.ViewManagers;
using PriraTor.Core.Kfis.Contexts;

namespace PriraTor.Core.Jobs.ViewManagers
{
    public interface IJobProfileViewManager : IOdbcImageViewer, IKfiUserPrompts
    {

        void Lock();

        void Unlock();

        void KfiChanged(KfiContext kfi_context, bool allow_change_of_kfi, string[] available_kfi_names);

        void KfiProcessing(KfiContext kfi_context);

        void KfiStopped(KfiContext kfi_context);

        void KfiResumeInput(bool ready_to_submit);

        /// <summary>
        /// Returns a bool and hands the text back through barcode_text; job_barcode says which
        /// barcode is being asked for.
        /// </summary>
        bool RequestMissingBarcodeText(JobBarcodeTypes job_barcode, out string barcode_text);

        void SubmitCompleted();

        void SelectPageByIndex(int page_index);

        void UpdateRegistrationPointStatus(bool using_rego_points, int minimum_points_required, int points_found, bool has_rego_point_error);

        void WarnUserAboutPagesToQA(IEnumerable<int> page_indexes_to_qa);

        void ResetViewToFirstPageOfActiveDocument();
    }
}
