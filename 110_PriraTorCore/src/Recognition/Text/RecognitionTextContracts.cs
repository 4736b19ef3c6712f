// Written for the build (not shipped): the OCR page hooks (manual zone selection, word verification, image
// pre-processing), their outcomes, and the settings handed to the command-line OCR process.
using System.Drawing;
using Drarivan.ImagXpressSdk;
using PriraTor.Recognition.Text;

namespace PriraTor.Core.Recognition.Text;

/// <summary>
/// What the user chose while correcting a page's words. Carrying on is no action at all: the callers that set or
/// return Continue/ContinueProcessing (the PDF OCR page, the null verifier) mean the state the OCR page tests as None.
/// </summary>
public enum OcrProcessingActions
{
    None,
    Continue = None,
    ContinueProcessing = None,
    QuitPage = 3,
    QuitAll = 4
}

public enum AdhocOcrTemplateDialogResult
{
    None,
    Continue,
    Abort
}

public interface IManualOcrZoneSelector
{
    List<Rectangle> GetManualOcrZones(string image_path, int page_number, ref AdhocOcrTemplateDialogResult form_result);
}

public interface IOcrWordVerifier
{
    OcrProcessingActions VerifyOcrWords(string file_path, int page_number, int confidence_threshold, ref RecognitionWord[] word_array);
}

/// <summary>
/// One clean-up step run on a page image before it is recognised.
/// </summary>
public interface IImagePreProcessor
{
    void Execute(ImagXpress imagxpress, ImageX image);
}

/// <summary>
/// What every command-line OCR request names: the page image and where the results go.
/// </summary>
public interface ICommandLineOcrSettings
{
    string ImagePath { get; }

    int PageNumber { get; }

    string ResultsPath { get; }
}
