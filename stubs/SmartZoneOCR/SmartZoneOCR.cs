// Stand-in for the SmartZone OCR engine and its managed face (namespace Drarivan.SmartZoneOCRSdk).
// The engine is a native Windows library that no registry serves, so this plain stand-in keeps only
// the members that the project's OCR (103) calls. It recognises nothing: every analysed field comes
// back with no text lines, and orientation detection reports the image upright. No unlock key is
// valid here: the solution key and the OEM licence key are refused.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Drarivan.SmartZoneOCRSdk
{
    public class SmartZoneOCR : IDisposable
    {
        public SmartZoneOCR()
        {
            Licensing = new Licensing();
            Reader = new Reader();
        }

        public Licensing Licensing { get; }

        public Reader Reader { get; }

        public void Dispose()
        {
        }
    }

    public class Licensing
    {
        public void SetSolutionName(string solutionName)
        {
        }

        public void SetSolutionKey(long key1, long key2, long key3, long key4)
        {
            throw new InvalidOperationException("SmartZone OCR: the solution key is not valid here.");
        }

        public void SetOEMLicenseKey(string oemLicenseKey)
        {
            throw new InvalidOperationException("SmartZone OCR: the OEM licence key is not valid here.");
        }
    }

    public enum FieldType
    {
        Default,
        CurrencySimple,
        CurrencyPlus,
        Date,
        Email,
        RegularExpression,
        Time,
        Url,
        UsaSocialSecurityNumber,
        UsaTelephoneNumber
    }

    public enum Language
    {
        Default,
        English,
        Danish,
        Dutch,
        Finnish,
        French,
        German,
        Italian,
        Norwegian,
        Portuguese,
        Spanish,
        Swedish,
        WesternEuropean,
        Afrikaans,
        Albanian,
        Basque,
        Bulgarian,
        Catalan,
        Croatian,
        Czech,
        Estonian,
        Faroese,
        Frisian,
        Greek,
        Guarani,
        Hani,
        Hungarian,
        Icelandic,
        Indonesian,
        Latin,
        Latvian,
        Lithuanian,
        Luxembourgian,
        Macedonian,
        Malay,
        Polish,
        Quechua,
        Romanian,
        Russian,
        Serbian,
        Serbian3,
        Shona,
        Slovak,
        Slovenian,
        Somali,
        Swahili,
        Turkish,
        Ukrainian,
        Wolof,
        Xhosa,
        Zulu,
    }

    public enum OCROrientationMode
    {
        Orient0degrees,
        Orient90degrees,
        Orient180degrees,
        Orient270degrees
    }

    /// <summary>Character classes the reader may be limited to.</summary>
    public enum CharacterSet
    {
        AllCharacters,
        AllAlphas,
        AlphaNumeric,
        Arithmetic,
        ArithmeticSymbols,
        Currency,
        CurrencySymbols,
        Digits,
        LowerCase,
        UpperCase,
        Punctuation
    }

    [Flags]
    public enum FontAttributes
    {
        None = 0,
        Bold = 1,
        Italic = 2,
        MonoSpace = 4,
        Serif = 8
    }

    /// <summary>How the reader splits a field into lines and characters.</summary>
    public class Segmentation
    {
        public bool SplitMergedChars { get; set; }
        public bool SplitOverlappingChars { get; set; }
        public bool MultipleTextLines { get; set; }
        public bool DetectSpaces { get; set; }
        public int MinimumTextLineHeight { get; set; }
    }

    /// <summary>The characters and the language the reader looks for.</summary>
    public class CharacterSetSettings
    {
        private readonly HashSet<CharacterSet> _sets = new HashSet<CharacterSet> { CharacterSet.AllCharacters };

        public Language Language { get; set; }

        public Language[] Languages { get; private set; } = Array.Empty<Language>();

        public void SetMultipleLanguages(Language[] languages) => Languages = languages;

        public string CustomCharacters { get; private set; } = string.Empty;

        public void Add(CharacterSet set) => _sets.Add(set);

        public void Add(string characters) => CustomCharacters += characters;

        public void Remove(CharacterSet set) => _sets.Remove(set);

        internal IEnumerable<CharacterSet> Sets => _sets;
    }

    public class CharacterResult
    {
        public string Text { get; internal set; } = string.Empty;
        public int Confidence { get; internal set; }
        public Rectangle Area { get; internal set; }
        public int Baseline { get; internal set; }
        public FontAttributes FontAttribute { get; internal set; }
        public int FontSize { get; internal set; }
    }

    public class TextLineResult
    {
        private readonly List<CharacterResult> _characters = new List<CharacterResult>();

        internal TextLineResult(IEnumerable<CharacterResult> characters) => _characters.AddRange(characters);

        public int NumberCharacters => _characters.Count;

        public CharacterResult Character(int index) => _characters[index];
    }

    public class TextBlockResult
    {
        private readonly List<TextLineResult> _lines = new List<TextLineResult>();

        internal TextBlockResult(IEnumerable<TextLineResult> lines) => _lines.AddRange(lines);

        public int NumberTextLines => _lines.Count;

        public TextLineResult TextLine(int index) => _lines[index];
    }

    /// <summary>Reads the text of one field of an image; the stand-in engine finds none.</summary>
    public class Reader
    {
        private readonly Dictionary<FieldType, string> _regularExpressions = new Dictionary<FieldType, string>();

        internal Reader()
        {
        }

        public Segmentation Segmentation { get; } = new Segmentation();

        public CharacterSetSettings CharacterSet { get; } = new CharacterSetSettings();

        public char RejectionCharacter { get; set; } = '~';

        public int MinimumCharacterConfidence { get; set; }

        public Rectangle Area { get; set; }

        public FieldType FieldType { get; set; } = FieldType.Default;

        public void SetFieldRegularExpression(FieldType fieldType, string regularExpression)
        {
            _regularExpressions[fieldType] = regularExpression;
        }

        public TextBlockResult AnalyzeField(Bitmap bitmap) => Analyze(bitmap);

        public TextBlockResult AnalyzeField(IntPtr hdib) => Analyze(hdib);

        public TextBlockResult AnalyzeField(object image) => Analyze(image);

        public OCROrientationMode DetectOrient(Bitmap bitmap)
        {
            if (bitmap == null)
                throw new ArgumentNullException(nameof(bitmap));
            return OCROrientationMode.Orient0degrees;
        }

        private static TextBlockResult Analyze(object image)
        {
            if (image == null)
                throw new ArgumentNullException(nameof(image));
            return new TextBlockResult(Array.Empty<TextLineResult>());
        }
    }
}
