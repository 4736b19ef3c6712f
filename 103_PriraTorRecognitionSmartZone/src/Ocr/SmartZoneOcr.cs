/*
 * Wraps one SmartZone OCR engine, obtained from a factory at construction, and turns an image
 * region into a list of recognised words with per-letter position, confidence and font details.
 * Each RecogniseText call first pushes the caller's options onto the engine's reader:
 * segmentation, character sets, languages, area and field type. It then analyses the image and
 * walks the returned lines and characters, grouping non-blank characters into words. The reader
 * holds its settings between calls, so every call, DetectOrientation included, reconfigures it
 * fully before use. Dispose releases the engine.
 */
using Drarivan.SmartZoneOCRSdk;
using PriraTor.Recognition.SmartZone.Text;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Recognition.SmartZone.Ocr
{
    /// <summary>
    /// Owns the engine returned by the factory and releases it in Dispose. One instance can serve
    /// many recognition calls because each call reconfigures the reader first.
    /// </summary>
    public class SmartZoneOcr : IDisposable
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Created once per instance. Its Reader keeps whatever settings the most recent
        /// ConfigureReader call applied.
        /// </summary>
        private readonly SmartZoneOCR _ocrControl;
        /// <summary>
        /// Set by Dispose(bool) so that a second Dispose call does nothing.
        /// </summary>
        private bool _disposed = false;

        public SmartZoneOcr(ILogger logger, ISmartZoneOcrEngineFactory ocr_engine_factory)
        {
            _logger = logger;
            // With SmartZoneOcrEngineFactory, Create returns a new engine that already has
            // solution name, solution key and OEM key set, so no licensing step is needed here.
            _ocrControl = ocr_engine_factory.Create();
        }

        /// <summary>
        /// Order matters: the reader must be configured before AnalyseImage runs, because analysis
        /// uses the reader's current settings. ExtractTextResults only reads the returned result.
        /// </summary>
        public IReadOnlyList<RecognitionWord> RecogniseText(SmartZoneImage image, SmartZoneOcrOptions recognition_options)
        {
            ConfigureReader(recognition_options);

            TextBlockResult text_block_result = AnalyseImage(image);

            return ExtractTextResults(text_block_result, recognition_options);
        }

        private TextBlockResult AnalyseImage(SmartZoneImage image)
        {
            // Dispatches on the concrete source type to the matching AnalyzeField overload. Any
            // other source type raises ArgumentException.
            switch (image.Source)
            {
                case BitmapSource bitmap_source:
                    return _ocrControl.Reader.AnalyzeField(bitmap_source.Bitmap);
                case HdibSource hdib_source:
                    return _ocrControl.Reader.AnalyzeField(hdib_source.Hdib);
                case ImageXSource imagex_source:
                    return _ocrControl.Reader.AnalyzeField(imagex_source.ImageX);
                default:
                    throw new ArgumentException($"Unsupported type {image.GetType().FullName}", nameof(image));
            }
        }

        /// <summary>
        /// Languages are loaded after character sets, so any extended language characters are added
        /// to the set that LoadCharacterSets has just built.
        /// </summary>
        private void ConfigureReader(SmartZoneOcrOptions recognition_options)
        {
            _ocrControl.Reader.Segmentation.MultipleTextLines = recognition_options.MultipleTextLines;
            _ocrControl.Reader.Segmentation.DetectSpaces = recognition_options.DetectSpaces;

            LoadCharacterSets(recognition_options.CharacterFilters, recognition_options.CustomFilterCharacters);
            LoadLanguages(recognition_options.LanguageNames, recognition_options.CharacterFilters);

            // The rejection character and minimum confidence are fixed here for every call and do
            // not come from the options.
            _ocrControl.Reader.RejectionCharacter = '~';
            _ocrControl.Reader.MinimumCharacterConfidence = 1;
            _ocrControl.Reader.Area = recognition_options.Area;
            // The field type is mapped from the wrapper enum. The regular expression is passed to
            // the reader only when the mapped type is RegularExpression, so
            // RecognitionFieldRegularExpression is ignored for every other type.
            _ocrControl.Reader.FieldType = MapFieldType(recognition_options.RecognitionFieldType);

            if (_ocrControl.Reader.FieldType == FieldType.RegularExpression)
            {
                _ocrControl.Reader.SetFieldRegularExpression(FieldType.RegularExpression, recognition_options.RecognitionFieldRegularExpression);
            }
        }

        /// <summary>
        /// Maps the wrapper enum to the SDK enum one to one. Any value not listed, such as an
        /// integer cast outside the enum, falls back to FieldType.Default.
        /// </summary>
        private static FieldType MapFieldType(SmartZoneFieldTypes field_type)
        {
            switch (field_type)
            {
                case SmartZoneFieldTypes.CurrencySimple:
                    return FieldType.CurrencySimple;
                case SmartZoneFieldTypes.CurrencyPlus:
                    return FieldType.CurrencyPlus;
                case SmartZoneFieldTypes.Date:
                    return FieldType.Date;
                case SmartZoneFieldTypes.Email:
                    return FieldType.Email;
                case SmartZoneFieldTypes.Default:
                    return FieldType.Default;
                case SmartZoneFieldTypes.RegularExpression:
                    return FieldType.RegularExpression;
                case SmartZoneFieldTypes.UsaSocialSecurityNumber:
                    return FieldType.UsaSocialSecurityNumber;
                case SmartZoneFieldTypes.UsaTelephoneNumber:
                    return FieldType.UsaTelephoneNumber;
                case SmartZoneFieldTypes.Time:
                    return FieldType.Time;
                case SmartZoneFieldTypes.Url:
                    return FieldType.Url;
                default:
                    return FieldType.Default;
            }
        }

        /// <summary>
        /// Groups characters into words line by line. A non-blank character starts or extends the
        /// open word; a null, empty or whitespace character closes it. Every new word starts as
        /// WordStart, the word still open at the end of a line becomes WordEnd, and the very last
        /// word of the result becomes LineEnd. Example: lines "AB CD" and "EF" give AB (WordStart),
        /// CD (WordEnd), EF (LineEnd).
        /// </summary>
        private List<RecognitionWord> ExtractTextResults(TextBlockResult text_block_result, SmartZoneOcrOptions recognition_options)
        {
            var recognition_words = new List<RecognitionWord>();

            for (int line_index = 0; line_index < text_block_result.NumberTextLines; line_index++)
            {
                TextLineResult text_line_result = text_block_result.TextLine(line_index);

                // Reset for each line, so a word never spans two text lines.
                RecognitionWord current_word = null;

                for (int character_index = 0; character_index < text_line_result.NumberCharacters; character_index++)
                {
                    CharacterResult character_result = text_line_result.Character(character_index);

                    if (!string.IsNullOrWhiteSpace(character_result.Text))
                    {
                        if (current_word == null)
                        {
                            // A new word is marked WordStart. It keeps that flag unless it later
                            // closes a line or the whole result.
                            current_word = new RecognitionWord();
                            current_word.Type = OcrWordTypes.WordStart;
                        }

                        var letter = new RecognitionLetter();
                        letter.Area = character_result.Area;
                        letter.BaseLine = character_result.Baseline;
                        // Only the first character of the result text is kept for the letter.
                        letter.Character = character_result.Text[0];
                        letter.Confidence = character_result.Confidence;
                        letter.Source = LetterSource.Ocr;
                        // The family name is chosen from the monospace and serif flags. Bold and
                        // italic are read directly from the same attribute flags.
                        letter.FontFamily = FontFamilyFromAttributes(character_result.FontAttribute);
                        letter.FontBold = character_result.FontAttribute.HasFlag(FontAttributes.Bold);
                        letter.FontItalic = character_result.FontAttribute.HasFlag(FontAttributes.Italic);
                        letter.FontSize = character_result.FontSize;

                        current_word.Letters.Add(letter);
                    }
                    else
                    {
                        // Once no word is open, further blanks are skipped, so runs of spaces
                        // never produce empty words.
                        if (current_word != null)
                        {
                            recognition_words.Add(current_word);
                            current_word = null;
                        }
                    }
                }

                // A word still open at the end of the line has not been added yet, so it is
                // flagged WordEnd and added here.
                if (current_word != null)
                {
                    current_word.Type = OcrWordTypes.WordEnd;
                    recognition_words.Add(current_word);
                    current_word = null;
                }
                else
                {
                    // If line ends with spaces then ensure that last added word is correctly flagged as line end
                    if (recognition_words.Count > 0)
                    {
                        // If this line held only blanks, the last added word belongs to an earlier
                        // line and already carries WordEnd, so this assignment changes nothing.
                        recognition_words.Last().Type = OcrWordTypes.WordEnd;
                    }
                }
            }

            if (recognition_words.Count > 0)
            {
                // The final word's WordEnd is overridden with LineEnd. An image with no recognised
                // text returns an empty list.
                recognition_words.Last().Type = OcrWordTypes.LineEnd;
            }

            return recognition_words;
        }

        /// <summary>
        /// MonoSpace is checked before Serif, so a character with both flags maps to Courier New.
        /// With neither flag the result is Helvetica.
        /// </summary>
        private static string FontFamilyFromAttributes(FontAttributes font_attributes)
        {
            if (font_attributes.HasFlag(FontAttributes.MonoSpace))
            {
                return "Courier New";
            }

            if (font_attributes.HasFlag(FontAttributes.Serif))
            {
                return "Times New Roman";
            }

            return "Helvetica";
        }

        /// <summary>
        /// Precedence works as follows. Custom characters win outright when the Custom flag is set
        /// and the string is non-empty. Otherwise AllCharacters wins. Otherwise each remaining set
        /// flag adds its set cumulatively. Example: Digits | Punctuation adds both sets, while
        /// Custom with an empty string falls through to the other flags. With no flag set, nothing
        /// is added after the removal.
        /// </summary>
        private void LoadCharacterSets(SmartZoneCharacterFilters character_filters, string custom_filter_characters)
        {
            // This runs against the same reader on every call, so AllCharacters is removed first
            // and only the sets chosen below are added.
            _ocrControl.Reader.CharacterSet.Remove(CharacterSet.AllCharacters);

            if ((character_filters.HasFlag(SmartZoneCharacterFilters.Custom) && !string.IsNullOrEmpty(custom_filter_characters)))
            {
                _ocrControl.Reader.CharacterSet.Add(custom_filter_characters);
                return;
            }

            if (character_filters.HasFlag(SmartZoneCharacterFilters.AllCharacters))
            {
                _ocrControl.Reader.CharacterSet.Add(CharacterSet.AllCharacters);
                return;
            }

            if (character_filters.HasFlag(SmartZoneCharacterFilters.AllAlphas))
            {
                _ocrControl.Reader.CharacterSet.Add(CharacterSet.AllAlphas);
            }

            if (character_filters.HasFlag(SmartZoneCharacterFilters.AlphaNumeric))
            {
                _ocrControl.Reader.CharacterSet.Add(CharacterSet.AlphaNumeric);
            }

            if (character_filters.HasFlag(SmartZoneCharacterFilters.Arithmetic))
            {
                _ocrControl.Reader.CharacterSet.Add(CharacterSet.Arithmetic);
            }

            if (character_filters.HasFlag(SmartZoneCharacterFilters.ArithmeticSymbols))
            {
                _ocrControl.Reader.CharacterSet.Add(CharacterSet.ArithmeticSymbols);
            }

            if (character_filters.HasFlag(SmartZoneCharacterFilters.Currency))
            {
                _ocrControl.Reader.CharacterSet.Add(CharacterSet.Currency);
            }

            if (character_filters.HasFlag(SmartZoneCharacterFilters.CurrencySymbols))
            {
                _ocrControl.Reader.CharacterSet.Add(CharacterSet.CurrencySymbols);
            }

            if (character_filters.HasFlag(SmartZoneCharacterFilters.Digits))
            {
                _ocrControl.Reader.CharacterSet.Add(CharacterSet.Digits);
            }

            if (character_filters.HasFlag(SmartZoneCharacterFilters.Lowercase))
            {
                _ocrControl.Reader.CharacterSet.Add(CharacterSet.LowerCase);
            }

            if (character_filters.HasFlag(SmartZoneCharacterFilters.Punctuation))
            {
                _ocrControl.Reader.CharacterSet.Add(CharacterSet.Punctuation);
            }

            if (character_filters.HasFlag(SmartZoneCharacterFilters.Uppercase))
            {
                _ocrControl.Reader.CharacterSet.Add(CharacterSet.UpperCase);
            }
        }

        /// <summary>
        /// With zero names, English is used. With one name, that language is set and its filtered
        /// extended characters are added. With several names, the languages are deduplicated
        /// through a HashSet and set together, and all their filtered extended characters are
        /// joined into one string. Example: MAORI and ENGLISH both map to English, so
        /// SetMultipleLanguages receives a single English entry plus the Maori extension
        /// characters.
        /// </summary>
        private void LoadLanguages(IReadOnlyList<string> language_names, SmartZoneCharacterFilters character_filters)
        {
            // Sample supplied with SDK calls CharacterSet.Language = Language.English if no languages defined

            if (language_names.Count == 0)
            {
                _logger.LogDebug("No language specified - setting OCR language to default");
                _ocrControl.Reader.CharacterSet.Language = Language.English;
                return;
            }

            if (language_names.Count == 1)
            {
                var (language, ext_character_set) = LanguageFromName(language_names[0]);

                _logger.LogDebug("Setting OCR language = {Language}", language);
                _ocrControl.Reader.CharacterSet.Language = language;

                if (ext_character_set != null)
                {
                    // ApplyFilter receives the same character filter flags that LoadCharacterSets
                    // used, so extension characters are narrowed in the same way. An empty result
                    // adds nothing.
                    var character_set = ext_character_set.ApplyFilter(character_filters);

                    if (!string.IsNullOrEmpty(character_set))
                    {
                        _logger.LogDebug("Extended character set = '{CharacterSet:l}'", character_set);
                        _ocrControl.Reader.CharacterSet.Add(character_set);
                    }
                }
            }
            else
            {
                var languages = new HashSet<Language>();
                // Starts as null. C# string concatenation treats null as empty, so the first +=
                // yields just the first extension string.
                string ext_character_set = null;

                foreach (var language_name in language_names)
                {
                    var (language, ext_character_set_target) = LanguageFromName(language_name);

                    languages.Add(language);

                    if (ext_character_set_target != null)
                    {
                        ext_character_set += ext_character_set_target.ApplyFilter(character_filters);
                    }
                }

                _logger.LogDebug("Setting OCR languages = {Language}", string.Join(",", languages));
                _ocrControl.Reader.CharacterSet.SetMultipleLanguages(languages.ToArray());

                if (!string.IsNullOrEmpty(ext_character_set))
                {
                    _logger.LogDebug("Extended character set = '{CharacterSet:l}'", ext_character_set);
                    _ocrControl.Reader.CharacterSet.Add(ext_character_set);
                }
            }
        }

        /// <summary>
        /// Names are matched case-insensitively through ToUpperInvariant. Any unrecognised name
        /// falls back to English with no extension. MAORI reuses English with an extended character
        /// set, and WESTERN EUROPEAN maps to Language.Default.
        /// </summary>
        private static (Language Language, ExtendedCharacterSet ExtCharacterSet) LanguageFromName(string language_name)
        {
            switch (language_name.ToUpperInvariant())
            {
                case "AFRIKAANS":
                    return (Language.Afrikaans, null);
                case "ALBANIAN":
                    return (Language.Albanian, null);
                case "BASQUE":
                    return (Language.Basque, null);
                case "BULGARIAN":
                    return (Language.Bulgarian, null);
                case "CATALAN":
                    return (Language.Catalan, null);
                case "CROATIAN":
                    return (Language.Croatian, null);
                case "CZECH":
                    return (Language.Czech, null);
                case "DANISH":
                    return (Language.Danish, null);
                case "DUTCH":
                    return (Language.Dutch, null);
                case "ENGLISH":
                    return (Language.English, null);
                case "ESTONIAN":
                    return (Language.Estonian, null);
                case "FAROESE":
                    return (Language.Faroese, null);
                case "FINNISH":
                    return (Language.Finnish, null);
                case "FRENCH":
                    return (Language.French, null);
                case "FRISIAN":
                    return (Language.Frisian, null);
                case "GERMAN":
                    return (Language.German, null);
                case "GREEK":
                    return (Language.Greek, null);
                case "GUARANI":
                    return (Language.Guarani, null);
                case "HANI":
                    return (Language.Hani, null);
                case "HUNGARIAN":
                    return (Language.Hungarian, null);
                case "ICELANDIC":
                    return (Language.Icelandic, null);
                case "INDONESIAN":
                    return (Language.Indonesian, null);
                case "ITALIAN":
                    return (Language.Italian, null);
                case "LATIN":
                    return (Language.Latin, null);
                case "LATVIAN":
                    return (Language.Latvian, null);
                case "LITHUANIAN":
                    return (Language.Lithuanian, null);
                case "LUXEMBOURGIAN":
                    return (Language.Luxembourgian, null);
                case "MACEDONIAN":
                    return (Language.Macedonian, null);
                case "MALAY":
                    return (Language.Malay, null);
                case "MAORI":
                    return (Language.English, ExtendedCharacterSets.Maori);
                case "NORWEGIAN":
                    return (Language.Norwegian, null);
                case "POLISH":
                    return (Language.Polish, null);
                case "PORTUGUESE":
                    return (Language.Portuguese, null);
                case "QUECHUA":
                    return (Language.Quechua, null);
                case "ROMANIAN":
                    return (Language.Romanian, null);
                case "RUSSIAN":
                    return (Language.Russian, null);
                case "SERBIAN (CYRILLIC)":
                    return (Language.Serbian3, null);
                case "SERBIAN (LATIN)":
                    return (Language.Serbian, null);
                case "SHONA":
                    return (Language.Shona, null);
                case "SLOVAK":
                    return (Language.Slovak, null);
                case "SLOVENIAN":
                    return (Language.Slovenian, null);
                case "SOMALI":
                    return (Language.Somali, null);
                case "SPANISH":
                    return (Language.Spanish, null);
                case "SWAHILI":
                    return (Language.Swahili, null);
                case "SWEDISH":
                    return (Language.Swedish, null);
                case "TURKISH":
                    return (Language.Turkish, null);
                case "UKRAINIAN":
                    return (Language.Ukrainian, null);
                case "WESTERN EUROPEAN":
                    return (Language.Default, null);
                case "WOLOF":
                    return (Language.Wolof, null);
                case "XHOSA":
                    return (Language.Xhosa, null);
                case "ZULU":
                    return (Language.Zulu, null);
                default:
                    return (Language.English, null);
            }
        }

        /// <summary>
        /// Reconfigures the reader with AllCharacters and the WESTERN EUROPEAN language list,
        /// leaving every other option at its default, before asking for orientation. The reader
        /// keeps these settings until the next ConfigureReader call.
        /// </summary>
        internal ImageOrientation DetectOrientation(System.Drawing.Bitmap bitmap)
        {
            var ocr_options = new SmartZoneOcrOptions
            {
                CharacterFilters = SmartZoneCharacterFilters.AllCharacters,
                LanguageNames = _ocrLanguageNames
            };
            ConfigureReader(ocr_options);

            _logger.LogTrace("Detecting image orientiation");

            var orientation_mode = _ocrControl.Reader.DetectOrient(bitmap);
            return GetImageOrientation(orientation_mode);
        }

        /// <summary>
        /// Maps the SDK rotation angle to a direction: 0 to Up, 90 to Left, 180 to Down, 270 to
        /// Right. Any other mode throws NotSupportedException.
        /// </summary>
        private static ImageOrientation GetImageOrientation(OCROrientationMode orientation_mode)
        {
            switch (orientation_mode)
            {
                case OCROrientationMode.Orient180degrees:
                    return ImageOrientation.Down;

                case OCROrientationMode.Orient270degrees:
                    return ImageOrientation.Right;

                case OCROrientationMode.Orient0degrees:
                    return ImageOrientation.Up;

                case OCROrientationMode.Orient90degrees:
                    return ImageOrientation.Left;

                default:
                    throw new NotSupportedException($"OCR orientation mode {orientation_mode} is not supported");
            }
        }

        #region IDisposable

        /// <summary>
        /// Fixed language list, used only by DetectOrientation.
        /// </summary>
        private static readonly string[] _ocrLanguageNames = { "WESTERN EUROPEAN" };

        public void Dispose()
        {
            Dispose(true);
        }
        
        /// <summary>
        /// Guarded by _disposed, so repeated calls do nothing. The engine is disposed only when
        /// disposing is true, which is the case when called from Dispose().
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _ocrControl?.Dispose();
                }

                _disposed = true;
            }
        }

        #endregion
    }
}
