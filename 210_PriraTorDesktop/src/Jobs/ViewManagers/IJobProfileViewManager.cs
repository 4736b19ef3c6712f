/*
 * Declares the callbacks a job profile view receives: locking, KFI change, processing and stop
 * events, barcode prompts, page selection, registration point status and QA warnings. It also
 * inherits the IOdbcImageViewer and IKfiUserPrompts members.
 */
using System.Collections.Generic;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Kfis.ViewManagers;

namespace PriraTor.Desktop.Jobs.ViewManagers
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
        /// The entered text comes back through the out parameter, alongside the bool result.
        /// </summary>
        bool RequestMissingBarcodeText(JobBarcodeTypes job_barcode, out string barcode_text);
        
        void SubmitCompleted();

        void SelectPageByIndex(int page_index);

        void UpdateRegistrationPointStatus(bool using_rego_points, int minimum_points_required, int points_found, bool has_rego_point_error);
        
        void WarnUserAboutPagesToQA(IEnumerable<int> page_indexes_to_qa);
        
        void ResetViewToFirstPageOfActiveDocument();
    }
}
