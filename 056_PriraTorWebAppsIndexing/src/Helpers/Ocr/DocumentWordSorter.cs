/*
 * Groups recognized words into text lines. Words are ordered by their topmost corner, and the
 * topmost remaining word seeds a new line. The line then grows left and right by repeatedly taking
 * the nearest remaining word that passes the left-of or right-of test and the same-line test. Each
 * taken word is removed from the pool, so every word lands in exactly one line, and lines come out
 * in the order of their seeds.
 */
using Azure.AI.DocumentIntelligence;
using System.Numerics;

namespace PriraTor.WebApps.Indexing.Helpers.Ocr
{
    public static class DocumentWordSorter
    {
        public static IReadOnlyList<AzFormsDocumentLine> SortWords(IReadOnlyList<DocumentWord> recognitionWords)
        {
            if (!recognitionWords.Any())
            {
                return Array.Empty<AzFormsDocumentLine>();
            }

            var sortedListOfLines = new List<AzFormsDocumentLine>();
            var azFormsDocumentWords = recognitionWords.Select(x => new AzFormsDocumentWord(x)).OrderBy(x => x.BoundingBox.Points.Select(p => p.Y).Min()).ToList();
            while (azFormsDocumentWords.Count > 0)
            {
                var word = azFormsDocumentWords[0];
                azFormsDocumentWords.RemoveAt(0);
                var line = new AzFormsDocumentLine();
                line.Append(word);
                sortedListOfLines.Add(line);
                // With no words left, the neighbour searches are skipped.
                if (azFormsDocumentWords.Count == 0)
                {
                    break;
                }
                // The left search runs before the right one, and both start from the seed. Each
                // removes the words it takes, so the other search cannot reuse them.
                PrependAdjacentWordsToLeft(line, word, azFormsDocumentWords);
                AppendAdjacentWordsToRight(line, word, azFormsDocumentWords);
            }
            return sortedListOfLines;
        }

        private static void PrependAdjacentWordsToLeft(AzFormsDocumentLine currentLine, AzFormsDocumentWord currentWord, List<AzFormsDocumentWord> remainingWords)
        {
            var leftWord = currentWord;
            do
            {
                // Each step anchors on the word just added, so the line extends one neighbour at a
                // time until no candidate qualifies.
                leftWord = FirstNextAdjacentWordToLeft(leftWord, remainingWords);
                if (leftWord != null)
                {
                    currentLine.Prepend(leftWord);
                    remainingWords.Remove(leftWord);
                }

            } while (leftWord != null);
        }

        private static AzFormsDocumentWord FirstNextAdjacentWordToLeft(AzFormsDocumentWord currentWord, List<AzFormsDocumentWord> remainingWords)
        {
            // Candidates are ranked by the gap from their lower-right corner to the current word's
            // lower-left. The nearest one that passes both tests wins, even when a closer word
            // fails them.
            return remainingWords
                .OrderBy(x => Vector2.Distance(x.BoundingBox.LowerRight, currentWord.BoundingBox.LowerLeft))
                .FirstOrDefault(x => x.IsLeftOf(currentWord) && x.IsOnSameLine(currentWord));
        }

        private static void AppendAdjacentWordsToRight(AzFormsDocumentLine currentLine, AzFormsDocumentWord currentWord, List<AzFormsDocumentWord> remainingWords)
        {

            var rightWord = currentWord;
            do
            {
                rightWord = FirstNextAdjacentWordToRight(rightWord, remainingWords);
                if (rightWord != null)
                {
                    currentLine.Append(rightWord);
                    remainingWords.Remove(rightWord);
                }

            } while (rightWord != null);
        }

        private static AzFormsDocumentWord FirstNextAdjacentWordToRight(AzFormsDocumentWord currentWord, List<AzFormsDocumentWord> remainingWords)
        {
            return remainingWords
                .OrderBy(x => Vector2.Distance(x.BoundingBox.LowerLeft, currentWord.BoundingBox.LowerRight))
                .FirstOrDefault(x => x.IsRightOf(currentWord) && x.IsOnSameLine(currentWord));
        }
    }
}
