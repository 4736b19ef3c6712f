/*
 * Runs field recognition with one SmartZone ICR engine, which the factory creates in the
 * constructor and which is disposed with this object. Each public call first copies the options
 * onto the engine's reader, then analyses the image into a text block. It then flattens that block
 * either into words with end-of-line and end-of-page markers or into a flat list of letters.
 * Reader settings stay on the engine between calls, so every call sets them again before
 * analysing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Drarivan.SmartZoneICRSdk;
using PriraTor.Drawing;
using PriraTor.Recognition.SmartZone.Icr;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Recognition.SmartZone.Text;

/// <summary>
/// Owns its engine for its whole lifetime; dispose it to release the engine.
/// </summary>
public class SmartZoneIcr : IDisposable
{
    private readonly ILogger _logger;
    private readonly SmartZoneICR _icrControl;

    private bool _isDisposed;

    public SmartZoneIcr(ILogger logger, ISmartZoneIcrEngineFactory icr_engine_factory)
    {
        _logger = logger;
        _icrControl = icr_engine_factory.Create();
    }

    /// <summary>
    /// Returns words in reading order, line by line, splitting letters into words wherever a
    /// whitespace character separates them.
    /// </summary>
    public IReadOnlyList<RecognitionWord> RecogniseText(SmartZoneImage image, SmartZoneIcrOptions recognition_options)
    {
        // Configuration comes before analysis so that the reader uses this call's options, not
        // whatever an earlier call left on it.
        ConfigureReader(recognition_options);

        TextBlockResult text_block = AnalyseImage(image);

        return ExtractTextResults(text_block, recognition_options);
    }

    /// <summary>
    /// Follows the same configure-then-analyse path as RecogniseText, but returns every
    /// non-whitespace character with no word or line structure.
    /// </summary>
    public IReadOnlyList<RecognitionLetter> RecogniseCharacters(SmartZoneImage image, SmartZoneIcrOptions recognition_options)
    {
        ConfigureReader(recognition_options);

        TextBlockResult text_block = AnalyseImage(image);

        return ExtractCharacterResults(text_block, recognition_options);
    }

    /// <summary>
    /// Chooses the reader overload that matches the concrete source held by the image. A source of
    /// any other type throws ArgumentException before the engine is used.
    /// </summary>
    private TextBlockResult AnalyseImage(SmartZoneImage image)
    {
        // The analysers do not accept IImageSource objects, so the concrete
        // source type is matched here.
        return image.Source switch
        {
            BitmapSource bs => _icrControl.Reader.AnalyzeField(bs.Bitmap),
            HdibSource hs => _icrControl.Reader.AnalyzeField(hs.Hdib),
            ImageXSource xs => _icrControl.Reader.AnalyzeField(xs.ImageX),
            _ => throw new ArgumentException(@"Unsupported type " + image.GetType().FullName, nameof(image)),
        };
    }

    private void ConfigureReader(SmartZoneIcrOptions recognition_options)
    {
        // The segmentation switches and the minimum line height are copied as given;
        // MinimumTextLineHeight defaults to 8 on the options.
        _icrControl.Reader.Segmentation.SplitMergedChars = recognition_options.SplitMergedCharacters;
        _icrControl.Reader.Segmentation.SplitOverlappingChars = recognition_options.SplitOverlappingCharacters;
        _icrControl.Reader.Segmentation.MultipleTextLines = recognition_options.MultipleTextLines;
        _icrControl.Reader.Segmentation.DetectSpaces = recognition_options.DetectSpaces;
        _icrControl.Reader.Segmentation.MinimumTextLineHeight = recognition_options.MinimumTextLineHeight;

        // Character set and language are rebuilt on every call; LoadCharacterSets decides which
        // filter flags take effect.
        LoadCharacterSets(recognition_options.CharacterFilters, recognition_options.CustomFilterCharacters);
        _icrControl.Reader.CharacterSet.Language = CharacterSetLanguage(recognition_options.LanguageName);

        // If the reader reports a rejected character as '~', it is not whitespace, so both
        // extractors keep it as a letter.
        _icrControl.Reader.RejectionCharacter = '~';
        _icrControl.Reader.MinimumCharacterConfidence = 1;

        _icrControl.Reader.Area = recognition_options.SearchArea;
        // The field type is read back from the reader after mapping, so any request that mapped to
        // Default skips the regular expression step.
        _icrControl.Reader.FieldType = MapFieldType(recognition_options.RecognitionFieldType);
        if (_icrControl.Reader.FieldType == FieldType.RegularExpression)
        {
            // This is the only place RecognitionFieldRegularExpression is used; every other field
            // type ignores it.
            _icrControl.Reader.SetFieldRegularExpression(FieldType.RegularExpression, recognition_options.RecognitionFieldRegularExpression);
        }
    }

    /// <summary>
    /// Maps request types to engine field types by name, with Url becoming the engine's URL. The
    /// newer members fall to Default, except EmailAddress, which shares Email's value and therefore
    /// maps to Email.
    /// </summary>
    private static FieldType MapFieldType(SmartZoneFieldTypes field_type)
    {
        return field_type switch
        {
            SmartZoneFieldTypes.CurrencySimple => FieldType.CurrencySimple,
            SmartZoneFieldTypes.CurrencyPlus => FieldType.CurrencyPlus,
            SmartZoneFieldTypes.Date => FieldType.Date,
            SmartZoneFieldTypes.Email => FieldType.Email,
            SmartZoneFieldTypes.Default => FieldType.Default,
            SmartZoneFieldTypes.RegularExpression => FieldType.RegularExpression,
            SmartZoneFieldTypes.UsaSocialSecurityNumber => FieldType.UsaSocialSecurityNumber,
            SmartZoneFieldTypes.UsaTelephoneNumber => FieldType.UsaTelephoneNumber,
            SmartZoneFieldTypes.Time => FieldType.Time,
            SmartZoneFieldTypes.Url => FieldType.URL,
            _ => FieldType.Default,
        };
    }

    /// <summary>
    /// Consecutive non-whitespace characters form a word of type Word, and a whitespace or empty
    /// character ends it. The last word of each line becomes EndOfLine, and the last word overall
    /// becomes EndOfPage. For example, the lines "AB C" and "D" give AB (Word), C (EndOfLine) and D
    /// (EndOfPage).
    /// </summary>
    private IReadOnlyList<RecognitionWord> ExtractTextResults(TextBlockResult text_block_result, SmartZoneIcrOptions recognition_options)
    {
        List<RecognitionWord> results = [];

        for (var l = 0; l < text_block_result.NumberTextLines; l++)
        {
            TextLineResult line_result = text_block_result.TextLine(l);

            // Reset for each line, so a word never spans two lines.
            RecognitionWord? current_word = null;

            // Process letters.
            for (var c = 0; c < line_result.NumberCharacters; c++)
            {
                CharacterResult letter_result = line_result.Character(c);
                // Only the first character of Text becomes the letter; null, empty or whitespace
                // Text acts as a word separator.
                if (!string.IsNullOrWhiteSpace(letter_result.Text))
                {
                    // start a word if we didn't already have one started
                    current_word ??= new RecognitionWord
                                     {
                                         Type = OcrWordTypes.Word,
                                     };

                    RecognitionLetter letter = new()
                                               {
                                                   Area = letter_result.Area,
                                                   Character = letter_result.Text[0],
                                                   Confidence = (int)letter_result.Confidence,
                                                   Source = LetterSource.Icr,
                                               };
                    current_word.Letters.Add(letter);

                    // Skips the flush below, so the open word keeps growing.
                    continue;
                }

                // complete the current word
                if (current_word is not null)
                {
                    results.Add(current_word);
                    current_word = null;
                }
            }

            // end of the line
            if (current_word != null)
            {
                // force the current word to mark end of line
                current_word.Type = OcrWordTypes.EndOfLine;
                // A word still open at the end of the line is stored as EndOfLine. When a line
                // ends on a separator, its last word was already stored as Word, so the else
                // branch upgrades it. A line with no letters instead re-marks the previous line's
                // last word, which is already EndOfLine.
                results.Add(current_word);
                current_word = null;
            }
            else if (results.Count > 0)
            {
                // there was no current word. Just mark the last word end-of-line
                results.Last().Type = OcrWordTypes.EndOfLine;
            }
        }

        // did we wind up with anything?
        if (results.Count > 0)
        {
            // If we got to the end with some results, then
            // mark the final word as end of page
            results.Last().Type = OcrWordTypes.EndOfPage;
        }

        // An image with no letters yields an empty list with no markers; otherwise the EndOfPage
        // mark replaces the final word's EndOfLine.
        return results;
    }

    /// <summary>
    /// Flattens all lines into one list of letters in line order, then character order. Null, empty
    /// and whitespace entries are dropped, so the spaces between words are lost.
    /// </summary>
    private IReadOnlyList<RecognitionLetter> ExtractCharacterResults(TextBlockResult text_block_result, SmartZoneIcrOptions recognition_options)
    {
        List<RecognitionLetter> results = [];
        for (var l = 0; l < text_block_result.NumberTextLines; l++)
        {
            TextLineResult line_result = text_block_result.TextLine(l);

            // Process letters.
            for (var c = 0; c < line_result.NumberCharacters; c++)
            {
                CharacterResult letter_result = line_result.Character(c);
                if (!string.IsNullOrWhiteSpace(letter_result.Text))
                {
                    results.Add(new RecognitionLetter
                                {
                                    Area = letter_result.Area,
                                    Character = letter_result.Text[0],
                                    Confidence = (int)letter_result.Confidence,
                                    Source = LetterSource.Icr,
                                });
                }
            }
        }

        return results;
    }

    /// <summary>
    /// Load recognition character set.
    /// </summary>
    /// <param name="character_filters">The type of characters to recognise</param>
    /// <param name="custom_filter_characters">Character set to recognise, if character_filters is 'Custom'.</param>
    private void LoadCharacterSets(SmartZoneCharacterFilters character_filters, string? custom_filter_characters)
    {
        // The reader's set persists between calls, so AllCharacters is removed first. Precedence
        // is: a non-empty custom string with the Custom flag; otherwise AllCharacters; otherwise
        // the union of the individual flags. For example, Digits | Uppercase adds the Digits and
        // UpperCase sets, while None, or Custom alone with an empty string, adds nothing.
        _icrControl.Reader.CharacterSet.Remove(Drarivan.SmartZoneICRSdk.CharacterSet.AllCharacters);

        // If selected characters are Custom and the custom character field is populated.
        if (character_filters.HasFlag(SmartZoneCharacterFilters.Custom) &&
            !string.IsNullOrEmpty(custom_filter_characters))
        {
            // Once custom characters are loaded, every other flag is ignored.
            _icrControl.Reader.CharacterSet.Add(custom_filter_characters);
            return;
        }

        // Else If AllCharacters is Selected then no need to select individually.
        if (character_filters.HasFlag(SmartZoneCharacterFilters.AllCharacters))
        {
            _icrControl.Reader.CharacterSet.Add(Drarivan.SmartZoneICRSdk.CharacterSet.AllCharacters);
            return;
        }

        // OR individually select characters.
        if (character_filters.HasFlag(SmartZoneCharacterFilters.AllAlphas))
        {
            // Alpha is an alias of AllAlphas, so either flag loads this set.
            _icrControl.Reader.CharacterSet.Add(Drarivan.SmartZoneICRSdk.CharacterSet.AllAlphas);
        }

        if (character_filters.HasFlag(SmartZoneCharacterFilters.AlphaNumeric))
        {
            _icrControl.Reader.CharacterSet.Add(Drarivan.SmartZoneICRSdk.CharacterSet.AlphaNumeric);
        }

        if (character_filters.HasFlag(SmartZoneCharacterFilters.Arithmetic))
        {
            _icrControl.Reader.CharacterSet.Add(Drarivan.SmartZoneICRSdk.CharacterSet.Arithmetic);
        }

        if (character_filters.HasFlag(SmartZoneCharacterFilters.ArithmeticSymbols))
        {
            _icrControl.Reader.CharacterSet.Add(Drarivan.SmartZoneICRSdk.CharacterSet.ArithmeticSymbols);
        }

        if (character_filters.HasFlag(SmartZoneCharacterFilters.Currency))
        {
            _icrControl.Reader.CharacterSet.Add(Drarivan.SmartZoneICRSdk.CharacterSet.Currency);
        }

        if (character_filters.HasFlag(SmartZoneCharacterFilters.CurrencySymbols))
        {
            _icrControl.Reader.CharacterSet.Add(Drarivan.SmartZoneICRSdk.CharacterSet.CurrencySymbols);
        }

        if (character_filters.HasFlag(SmartZoneCharacterFilters.Digits))
        {
            // Numerics is an alias of Digits, so either flag loads this set.
            _icrControl.Reader.CharacterSet.Add(Drarivan.SmartZoneICRSdk.CharacterSet.Digits);
        }

        if (character_filters.HasFlag(SmartZoneCharacterFilters.Lowercase))
        {
            _icrControl.Reader.CharacterSet.Add(Drarivan.SmartZoneICRSdk.CharacterSet.LowerCase);
        }

        if (character_filters.HasFlag(SmartZoneCharacterFilters.Punctuation))
        {
            _icrControl.Reader.CharacterSet.Add(Drarivan.SmartZoneICRSdk.CharacterSet.Punctuation);
        }

        if (character_filters.HasFlag(SmartZoneCharacterFilters.Uppercase))
        {
            _icrControl.Reader.CharacterSet.Add(Drarivan.SmartZoneICRSdk.CharacterSet.UpperCase);
        }
    }

    /// <summary>
    /// The invariant upper-casing makes matching case-insensitive, so "french" gives French.
    /// Spacing must still match exactly: "WesternEuropean" falls back to English.
    /// </summary>
    private static Language CharacterSetLanguage(string language_name)
    {
        // Set language for recognition.
        // convert passed-in language to uppercase and map it to a Language value;
        // unknown names fall back to English.
        language_name = language_name.ToUpper(CultureInfo.InvariantCulture);
        var language = language_name switch
                       {
                           "DANISH" => Language.Danish,
                           "DUTCH" => Language.Dutch,
                           "ENGLISH" => Language.English,
                           "FINNISH" => Language.Finnish,
                           "FRENCH" => Language.French,
                           "GERMAN" => Language.German,
                           "ITALIAN" => Language.Italian,
                           "NORWEGIAN" => Language.Norwegian,
                           "PORTUGUESE" => Language.Portuguese,
                           "SPANISH" => Language.Spanish,
                           "SWEDISH" => Language.Swedish,
                           "WESTERN EUROPEAN" => Language.WesternEuropean,
                           _ => Language.English,
                       };

        return language;
    }

    /// <summary>
    /// Repeated calls do nothing further, because _isDisposed lets the engine be released only
    /// once.
    /// </summary>
    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
    }

    // ReSharper disable once VirtualMemberNeverOverridden.Global
    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                _icrControl?.Dispose();
            }

            _isDisposed = true;
        }
    }
}
