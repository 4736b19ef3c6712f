using Microsoft.Extensions.Logging;
using PriraTor.Core.Recognition.Text;
using PriraTor.Recognition.Text;
using PriraTor.Desktop.Recognition.Text.UI.WinForms;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Recognition.Text
{
    /// <summary>
    /// Lets the user check the words the OCR read below the confidence threshold, in the OCR corrections form (which
    /// shows nothing when no word is questionable). Skipping the page quits the page, skipping the document or
    /// cancelling quits all pages; otherwise processing goes on with the corrected words.
    /// </summary>
    internal sealed class OcrWordVerifier : IOcrWordVerifier
    {
        private readonly IWin32Window _owner;
        private readonly AppContext _appContext;
        private readonly ILogger _logger;

        public OcrWordVerifier(IWin32Window owner, AppContext app_context, ILogger logger)
        {
            _owner = owner;
            _appContext = app_context;
            _logger = logger;
        }

        public OcrProcessingActions VerifyOcrWords(string file_path, int page_number, int confidence_threshold, ref RecognitionWord[] word_array)
        {
            var action = OcrCorrectionsAction.None;
            using (var form = new OcrCorrections_Form(_appContext, _logger))
            {
                form.ShowForm(_owner, file_path, page_number, confidence_threshold, ref word_array, ref action);
            }

            return action switch
            {
                OcrCorrectionsAction.SkipPage => OcrProcessingActions.QuitPage,
                OcrCorrectionsAction.SkipDocument or OcrCorrectionsAction.Cancel => OcrProcessingActions.QuitAll,
                _ => OcrProcessingActions.ContinueProcessing,
            };
        }
    }
}
