/*
 * Filters recognition words through a RecognitionWordFilter built from fixed options:
 * ReturnLargestCharacter off, character heights from 0 to 200, and SkipHeightFilterOnCharacters
 * set to the punctuation set. A new filter is built on every FilterWords call.
 */
using System.Collections.Generic;
using PriraTor.Core.Kfis.Recognition;
using PriraTor.Recognition.Text;

namespace PriraTor.Core.LineItems
{
    class SecondaryOcr
    {
        private RecognitionWordFilterOptions GetWordFilterOptions()
        {
            return new RecognitionWordFilterOptions
            {
                ReturnLargestCharacter = false,
                MinimumCharacterHeight = 0,
                MaximumCharacterHeight = 200,
                SkipHeightFilterOnCharacters = RecognitionWordFilterOptions.PUNCTUATION_CHARACTERS
            };
        }

        public IReadOnlyList<RecognitionWord> FilterWords(IReadOnlyList<RecognitionWord> recognition_words)
        {
            var filter = new RecognitionWordFilter(GetWordFilterOptions());

            return filter.Filter(recognition_words);
        }
    }
}
