/*
 * Re-runs OCR on individual letters whose first-pass confidence is 10 or lower, one letter's
 * rectangle at a time. Run walks every word and letter and calls RunSecondPassOnRecognitionLetter.
 * That method skips degenerate areas and calls RecogniseSingleLetter, then decides whether the new
 * letter replaces the old one in place in the word's Letters list. RecogniseSingleLetter copies
 * the shared recognition options with zone location off and the area narrowed to the letter. It
 * returns the first letter of the first word found, or null if nothing is found or the engine
 * throws.
 */
using PriraTor.Recognition.Text;
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Recognition.Text;
using PriraTor.Ocr;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PriraTor.Core.Kfis.Recognition;

internal class SecondPassOcr
{
    private readonly ILogger _logger;
    private readonly ImageOcrRecognition _ocrEngine;
    private readonly OcrRecognitionOptions _recognitionOptions;

    public SecondPassOcr(ILogger logger, ImageOcrRecognition ocr_engine, OcrRecognitionOptions recognition_options)
    {
        _logger = logger;
        _ocrEngine = ocr_engine;
        _recognitionOptions = recognition_options;
    }

    /// <summary>
    /// When true, a second-pass letter with a different character can still replace the original if
    /// its confidence is higher.
    /// </summary>
    public required bool UseHighestConfidenceCharacter { get; init; }

    public void Run(ImagXpress imagxpress, ImageX image, IReadOnlyList<RecognitionWord> recognition_words)
    {
        // Perform second pass on invalid characters
        foreach (var recognition_word in recognition_words)
        {
            // Check each character with low recognition confidence
            for (int i = 0; i < recognition_word.Letters.Count; i++)
            {
                var current_letter = recognition_word.Letters[i];
                const int confidence_threshold = 10;
                // The comparison is inclusive, so a letter with confidence exactly 10 is
                // re-examined.
                if (current_letter.Confidence <= confidence_threshold)
                {
                    var result = RunSecondPassOnRecognitionLetter(imagxpress, image, current_letter);
                    // A replacement is written back only when the second pass produced a different
                    // object.
                    if (!ReferenceEquals(result, current_letter))
                    {
                        // Replace the letter in the result set
                        recognition_word.Letters[i] = result;
                    }
                }
            }
        }
    }

    private RecognitionLetter RunSecondPassOnRecognitionLetter(ImagXpress imagxpress, ImageX image, RecognitionLetter current_letter)
    {
        // The original letter is the default result, so skipped areas and rejected candidates
        // leave it unchanged.
        RecognitionLetter result = current_letter;
        // Ignore blank recognition areas
        if (current_letter.Area.Height > 1 && current_letter.Area.Width > 1)
        {
            var recognition_letter = RecogniseSingleLetter(imagxpress, image, current_letter.Area);
            if (recognition_letter != null)
            {
                // The new confidence must be strictly higher. For example, if an original "B" at 8
                // is re-read as "B" at 40, it is replaced. If it is re-read as "8" at 40, it is
                // replaced only when UseHighestConfidenceCharacter is true.
                if (recognition_letter.Confidence > current_letter.Confidence && (current_letter.Character == recognition_letter.Character || UseHighestConfidenceCharacter))
                {
                    result = recognition_letter;
                    _logger.LogDebug($"Using Secondary Pass Letter: {recognition_letter.Character} Conf%: {recognition_letter.Confidence}, Original Letter: {current_letter.Character} Conf%: {current_letter.Confidence}");
                }
                else
                {
                    _logger.LogDebug($"Using Original Letter: {current_letter.Character} Conf%: {current_letter.Confidence}, Secondary Pass Letter: {recognition_letter.Character} Conf%: {recognition_letter.Confidence}");
                }
            }
            else
            {
                _logger.LogDebug($"Using Original Letter: {current_letter.Character} Conf%: {current_letter.Confidence}, Secondary Pass Letter: (not found)");
            }
        }

        return result;
    }

    // Perform second pass recognition on the recognition area of the original words.
    // If no words were recognised by the second pass, then null is returned.
    private RecognitionLetter RecogniseSingleLetter(ImagXpress imagxpress, ImageX image, Rectangle recognition_area)
    {
        try
        {
            // The "with" expression produces a new options record, so the shared
            // _recognitionOptions are not modified per letter.
            var options = _recognitionOptions with { LocateZones = false, Area = recognition_area };
            var words = _ocrEngine.PerformOcrRecognitionOnImageX(imagxpress, image, options);

            if (words != null && words.Any())
            {
                // Only the first letter of the first word is used; a first word with no letters
                // yields null.
                return words[0].Letters.FirstOrDefault();
            }

            return null;
        }
        catch (Exception ex)
        {
            // Engine exceptions are logged and treated like "no letter found", so one failure does
            // not stop Run from processing later letters.
            _logger.LogError("{ex}", ex);
            return null;
        }
    }
}
