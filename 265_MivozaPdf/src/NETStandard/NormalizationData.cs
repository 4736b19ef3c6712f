// Missing from the shipped part: written for the build from its callers. The Unicode tables
// that FunctionList's NFKC normalization (SASLprep of AES-256 passwords) reads were not shipped;
// they are built here once from the runtime's own Unicode normalization data.
using System;
using System.Collections.Generic;
using System.Text;

namespace Mivoza.Pdf.NETStandard
{
    internal static class NormalizationData
    {
        private static readonly Lazy<Tables> tables = new Lazy<Tables>(Build);

        internal static Tables Data => tables.Value;

        internal sealed class Tables
        {
            /// <summary>Pairs (code point, index into DecompositionStrings), sorted by code point.</summary>
            internal int[] DecompositionKeys;
            /// <summary>Full compatibility decomposition of each key.</summary>
            internal string[] DecompositionStrings;
            /// <summary>Page (high byte) to row of CombiningClasses, or -1.</summary>
            internal int[] CombiningClassPages;
            /// <summary>Canonical ordering class per code point (0 for starters); equal order as Unicode's values.</summary>
            internal int[,] CombiningClasses;
            /// <summary>Page (high byte) to row of CompositionIndexes, or -1.</summary>
            internal int[] CompositionPages;
            /// <summary>Index of a code point among the first (0 .. FirstCount-1) or second (FirstCount ..) characters of a pair, or -1.</summary>
            internal int[,] CompositionIndexes;
            internal int FirstCount;
            internal int PairCount;
            /// <summary>Composite of first (row) and second (column), '\0' where none.</summary>
            internal char[][] Compositions;
        }

        private static string Normalize(string text, NormalizationForm form)
        {
            try
            {
                return text.Normalize(form);
            }
            catch (ArgumentException)
            {
                return text;
            }
        }

        private static bool IsCodePoint(int c) => c < 0xD800 || c > 0xDFFF;

        private static Tables Build()
        {
            var result = new Tables();

            // Compatibility decompositions.
            var keys = new List<int>();
            var strings = new List<string>();
            for (int c = 0; c <= 0xFFFF; c++)
            {
                if (!IsCodePoint(c))
                    continue;
                string single = ((char)c).ToString();
                string decomposed = Normalize(single, NormalizationForm.FormKD);
                if (decomposed != single)
                {
                    keys.Add(c);
                    keys.Add(strings.Count);
                    strings.Add(decomposed);
                }
            }
            result.DecompositionKeys = keys.ToArray();
            result.DecompositionStrings = strings.ToArray();

            // Non-starters (canonical combining class > 0): the canonical ordering moves them
            // against U+0334 (class 1) or U+0345 (class 240). Their order is recovered by the same
            // reordering, pair by pair.
            var marks = new List<char>();
            for (int c = 0; c <= 0xFFFF; c++)
            {
                if (!IsCodePoint(c))
                    continue;
                string single = ((char)c).ToString();
                if (Normalize(single, NormalizationForm.FormD) != single)
                    continue;
                if (c == 0x0334 || c == 0x0345
                    || Normalize(single + "\u0334", NormalizationForm.FormD) != single + "\u0334"
                    || Normalize("\u0345" + single, NormalizationForm.FormD) != "\u0345" + single)
                    marks.Add((char)c);
            }
            Comparison<char> order = (x, y) =>
            {
                if (x == y)
                    return 0;
                string xy = x.ToString() + y;
                if (Normalize(xy, NormalizationForm.FormD) != xy)
                    return 1;
                string yx = y.ToString() + x;
                return Normalize(yx, NormalizationForm.FormD) != yx ? -1 : 0;
            };
            marks.Sort(order);
            var classes = new Dictionary<char, int>();
            int current = 1;
            for (int i = 0; i < marks.Count; i++)
            {
                if (i > 0 && order(marks[i - 1], marks[i]) != 0)
                    current++;
                classes[marks[i]] = current;
            }
            result.CombiningClassPages = new int[256];
            result.CombiningClasses = Paged(classes, result.CombiningClassPages, 0);

            // Primary composites: each splits into a first character (itself possibly composed)
            // and a last mark, and composes back from them.
            var pairs = new List<(char First, char Second, char Composite)>();
            for (int c = 0; c <= 0xFFFF; c++)
            {
                if (!IsCodePoint(c) || (c >= 0xAC00 && c <= 0xD7A3))
                    continue;
                string single = ((char)c).ToString();
                string decomposed = Normalize(single, NormalizationForm.FormD);
                if (decomposed.Length < 2 || Normalize(decomposed, NormalizationForm.FormC) != single)
                    continue;
                for (int k = decomposed.Length - 1; k > 0; k--)
                {
                    string first = Normalize(decomposed.Remove(k, 1), NormalizationForm.FormC);
                    if (first.Length == 1 && Normalize(first + decomposed[k], NormalizationForm.FormC) == single)
                    {
                        pairs.Add((first[0], decomposed[k], (char)c));
                        break;
                    }
                }
            }
            var firsts = new Dictionary<char, int>();
            var seconds = new Dictionary<char, int>();
            foreach (var pair in pairs)
            {
                if (!firsts.ContainsKey(pair.First))
                    firsts[pair.First] = firsts.Count;
            }
            foreach (var pair in pairs)
            {
                if (!seconds.ContainsKey(pair.Second) && !firsts.ContainsKey(pair.Second))
                    seconds[pair.Second] = firsts.Count + seconds.Count;
            }
            result.FirstCount = firsts.Count;
            result.PairCount = firsts.Count + seconds.Count;
            result.Compositions = new char[firsts.Count][];
            for (int i = 0; i < firsts.Count; i++)
                result.Compositions[i] = new char[seconds.Count];
            foreach (var pair in pairs)
            {
                if (seconds.TryGetValue(pair.Second, out int column))
                    result.Compositions[firsts[pair.First]][column - firsts.Count] = pair.Composite;
            }
            var indexes = new Dictionary<char, int>(firsts);
            foreach (var entry in seconds)
                indexes[entry.Key] = entry.Value;
            result.CompositionPages = new int[256];
            result.CompositionIndexes = Paged(indexes, result.CompositionPages, -1);

            return result;
        }

        private static int[,] Paged(Dictionary<char, int> values, int[] pages, int empty)
        {
            Array.Fill(pages, -1);
            int count = 0;
            foreach (char c in values.Keys)
            {
                if (pages[c >> 8] == -1)
                    pages[c >> 8] = count++;
            }
            var rows = new int[count, 256];
            for (int page = 0; page < count; page++)
            {
                for (int i = 0; i < 256; i++)
                    rows[page, i] = empty;
            }
            foreach (var entry in values)
                rows[pages[entry.Key >> 8], entry.Key & 0xFF] = entry.Value;
            return rows;
        }
    }
}
