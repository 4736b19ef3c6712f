/*
 * Sets up and runs reads of one image field through the engine behind a shared pointer. A caller
 * fills in the Reader's settings and Area, then calls AnalyzeField with a Bitmap, a
 * device-independent bitmap handle or another image object. Each overload makes one engine
 * analysis call and passes its result code to Analyze. Analyze then walks the engine's text lines
 * and characters by index and builds a TextBlockResult of TextLineResults of CharacterResults.
 * Every engine call returns an int code where zero means success.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Drarivan.SmartZoneICRSdk
{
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

    /// <summary>
    /// Each named value is a distinct power of two, so values combine by bitwise OR and None is the
    /// empty combination.
    /// </summary>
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
        /// <summary>
        /// Starts with AllCharacters already present; because this is a set, adding a member twice
        /// has no effect, and removing an absent one does nothing.
        /// </summary>
        private readonly HashSet<CharacterSet> _sets = new HashSet<CharacterSet> { CharacterSet.AllCharacters };

        public Language Language { get; set; }

        public string CustomCharacters { get; private set; } = string.Empty;

        public void Add(CharacterSet set) => _sets.Add(set);

        /// <summary>
        /// Appends rather than replaces, so repeated calls accumulate and duplicate characters are
        /// kept as given.
        /// </summary>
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

        /// <summary>
        /// Copies the sequence into its own list, so later changes to the source collection do not
        /// change the line.
        /// </summary>
        internal TextLineResult(IEnumerable<CharacterResult> characters) => _characters.AddRange(characters);

        public int NumberCharacters => _characters.Count;

        /// <summary>
        /// The index is zero-based and must be below NumberCharacters, or the list indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public CharacterResult Character(int index) => _characters[index];
    }

    public class TextBlockResult
    {
        private readonly List<TextLineResult> _lines = new List<TextLineResult>();

        internal TextBlockResult(IEnumerable<TextLineResult> lines) => _lines.AddRange(lines);

        public int NumberTextLines => _lines.Count;

        public TextLineResult TextLine(int index) => _lines[index];
    }

    /// <summary>
    /// Reads the text of one field of an image: the engine analyses the field's area, and its lines
    /// and characters are read back into a TextBlockResult. Characters under the minimum confidence
    /// come back as the rejection character.
    /// </summary>
    public class Reader
    {
        private readonly IntPtr _smartZonePtr;
        private readonly Licensing _licensing;
        private readonly Dictionary<FieldType, string> _regularExpressions = new Dictionary<FieldType, string>();

        internal Reader(IntPtr smartZonePtr, Licensing licensing)
        {
            _smartZonePtr = smartZonePtr;
            _licensing = licensing;
        }

        public Segmentation Segmentation { get; } = new Segmentation();

        public CharacterSetSettings CharacterSet { get; } = new CharacterSetSettings();

        public char RejectionCharacter { get; set; } = '~';

        /// <summary>
        /// Defaults to zero, and Analyze tests with a strict less-than, so a character scoring
        /// exactly the minimum keeps its text.
        /// </summary>
        public int MinimumCharacterConfidence { get; set; }

        public Rectangle Area { get; set; }

        public FieldType FieldType { get; set; } = FieldType.GeneralText;

        public void SetFieldRegularExpression(FieldType fieldType, string regularExpression)
        {
            _regularExpressions[fieldType] = regularExpression;
        }

        public TextBlockResult AnalyzeField(Bitmap bitmap)
        {
            if (bitmap == null)
                throw new ArgumentNullException(nameof(bitmap));
            // The engine gets a GDI bitmap handle made from the managed Bitmap, together with the
            // current Area.
            IntPtr hbitmap = bitmap.GetHbitmap();
            return Analyze(WorkerImports.WorkerAnalyzeBitmap(_smartZonePtr, hbitmap, Area));
        }

        public TextBlockResult AnalyzeField(IntPtr hdib)
        {
            return Analyze(WorkerImports.WorkerAnalyzeHdib(_smartZonePtr, hdib, Area));
        }

        /// <summary>Any of the engines' image objects, handed over through its device-independent bitmap.</summary>
        public TextBlockResult AnalyzeField(object image)
        {
            return Drarivan.HdibMethods.HdibMethods.ApplyTo(hdib => AnalyzeField(hdib), image);
        }

        /// <summary>
        /// The analysis result is checked first because the line and character counts are read back
        /// from the engine's state after that call. Lines and characters are fetched by zero-based
        /// index, so the result keeps the engine's order.
        /// </summary>
        private TextBlockResult Analyze(int result)
        {
            if (result != 0)
                throw Errors.ErrorFactory.FromErrorCode(result);

            var lines = new List<TextLineResult>();
            int line_count;
            Check(WorkerImports.WorkerGetTextLineCount(_smartZonePtr, out line_count));
            for (int line = 0; line < line_count; line++)
            {
                var characters = new List<CharacterResult>();
                int character_count;
                Check(WorkerImports.WorkerGetCharacterCount(_smartZonePtr, line, out character_count));
                for (int index = 0; index < character_count; index++)
                {
                    Check(WorkerImports.WorkerGetCharacter(_smartZonePtr, line, index, out string text, out int confidence, out Rectangle area, out int baseline));
                    // Example: with MinimumCharacterConfidence 60 and RejectionCharacter '~', a
                    // character read as "A" at confidence 59 is stored as "~" but keeps Confidence
                    // 59 and its Area; at 60 it stays "A".
                    characters.Add(new CharacterResult
                    {
                        Text = confidence < MinimumCharacterConfidence ? RejectionCharacter.ToString() : text,
                        Confidence = confidence,
                        Area = area,
                        Baseline = baseline
                    });
                }
                lines.Add(new TextLineResult(characters));
            }
            return new TextBlockResult(lines);
        }

        internal void ReadFromStream()
        {
        }

        internal void WriteToStream()
        {
        }

        /// <summary>
        /// Any non-zero code ends Analyze part-way, and no partial result is returned.
        /// </summary>
        private static void Check(int result)
        {
            if (result != 0)
                throw Errors.ErrorFactory.FromErrorCode(result);
        }
    }
}
