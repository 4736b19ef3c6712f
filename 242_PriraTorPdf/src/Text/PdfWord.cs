/*
 * Splits a letter sequence into words at whitespace and wherever consecutive letters sit on
 * different baselines, step back to the left, or leave too wide a gap. FromLetters walks the
 * letters in input order and compares each one only with the last letter of the current word, so
 * the input order decides the grouping.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace PriraTor.Pdf.Text;

[DebuggerDisplay("{Text}")]
public class PdfWord
{
    public List<PdfLetter> Letters { get; set; } = new List<PdfLetter>();

    public string Text => new string(Letters.Select(l => l.Value).ToArray());

    public static List<PdfWord> FromLetters(List<PdfLetter> letters)
    {
        var words = new List<PdfWord>();

        var current_word = new PdfWord();
        foreach (var letter in letters) {
            // Whitespace only closes a non-empty word, so repeated spaces never produce empty
            // words.
            if (Char.IsWhiteSpace(letter.Value)) {
                if (current_word.Letters.Count > 0) {
                    words.Add(current_word);
                    current_word = new PdfWord();
                }
                continue;
            }

            if (current_word.Letters.Count > 0 && (!IsAdjacentLetterWithinSameWord(current_word.Letters.Last(), letter))) {
                words.Add(current_word);
                current_word = new PdfWord();
            }
            current_word.Letters.Add(letter);
        }
        // Flush the final word; empty input yields an empty list.
        if (current_word.Letters.Count > 0) {
            words.Add(current_word);
        }

        return words;
    }

    static bool IsAdjacentLetterWithinSameWord(PdfLetter prev_letter, PdfLetter letter)
    {
        const int VERT_TOLERANCE = 1;

        // Check if letter moved up/down to a different line
        // (if so, then it's a different word)
        if (Math.Abs(prev_letter.BaseLine - letter.BaseLine) > VERT_TOLERANCE) {
            return false;
        }

        // Check if letter has moved back to the left.
        if (letter.Bounds.Left < prev_letter.Bounds.Left) {
            return false;
        }

        if (prev_letter.CharacterSpacing != 0) {
            var lsp = Math.Max(0, prev_letter.CharacterSpacing);
            var h_distance = prev_letter.Bounds.Width + lsp;
            // The limit is width plus non-negative spacing, with 10% tolerance: Left 100, width 5
            // and spacing 1 allow the next letter to start up to 106.6.
            if (prev_letter.Bounds.Left + h_distance * 1.1 < letter.Bounds.Left) {
                return false;
            }
        }
        else {
            // The gap limit is 12.8% of the font size, so a 10-point font allows a gap of 1.28.
            double kerning = prev_letter.Font.Size * 0.128;

            if (letter.Bounds.Left - prev_letter.Bounds.Right > kerning) {
                return false;
            }
        }
        return true;
    }
}
