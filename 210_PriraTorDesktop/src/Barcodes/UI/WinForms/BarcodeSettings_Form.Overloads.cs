using PriraTor.Configuration.Models;
using PriraTor.Placeholders;

namespace PriraTor.Desktop.Barcodes.UI.WinForms
{
    internal partial class BarcodeSettings_Form
    {
        /// <summary>
        /// The named form the route form uses: data_file is the job, bar_code_to_find_in_documents the KFI point and
        /// documents_offset the barcode number of the full form.
        /// </summary>
        internal DialogResult ShowDialog(IWin32Window owner, ShowReasons showing_for_reason, JobConfiguration? data_file, RouteConfiguration current_route,
            KfiPointConfiguration? bar_code_to_find_in_documents, long documents_offset, PlaceholderReplacer placeholder_replacer)
            => ShowDialog(owner, showing_for_reason, data_file!, current_route, bar_code_to_find_in_documents!, (int)documents_offset, placeholder_replacer);

        /// <summary>
        /// The short form the job editor uses for a job's barcodes (no route or KFI point).
        /// </summary>
        internal DialogResult ShowDialog(IWin32Window owner, ShowReasons showing_for_reason, JobConfiguration current_job, int barcode_number, PlaceholderReplacer placeholderReplacer)
            => ShowDialog(owner, showing_for_reason, current_job, null!, null!, barcode_number, placeholderReplacer);
    }
}
