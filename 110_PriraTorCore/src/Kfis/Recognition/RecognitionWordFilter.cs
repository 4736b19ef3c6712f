using PriraTor.Recognition.Text;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Core.Kfis.Recognition;

/// <summary>
/// Used to filter recognition results based on the configured settings
/// </summary>
internal class RecognitionWordFilter
{
    private readonly RecognitionWordFilterOptions _options;
    private readonly CharacterHeightAnalyser _characterHeightAnalyser;

    public RecognitionWordFilter(RecognitionWordFilterOptions options)
    {
        _options = options;
        _characterHeightAnalyser = new CharacterHeightAnalyser(options.MinimumCharacterHeight, options.MaximumCharacterHeight);
    }

    /// <summary>
    /// Words are changed in place: each word's Letters list is replaced, so the caller's list sees
    /// the filtered letters even when a new array is returned.
    /// </summary>
    public IReadOnlyList<RecognitionWord> Filter(IReadOnlyList<RecognitionWord> words)
    {
        // Return original words if there is nothing to filter
        if (_options.MinimumCharacterHeight == 0 && _options.MaximumCharacterHeight == 0 && !_options.ReturnLargestCharacter)
        {
            return words;
        }

        // Filter the letters of each word
        foreach (var recognition_word in words)
        {
            recognition_word.Letters = FilterLetters(recognition_word.Letters).ToList();
        }

        // Return the word with the largest height that has letters
        if (_options.ReturnLargestCharacter)
        {
            // Only one word survives here, the tallest one that still has a letter after
            // filtering; an empty input gives an empty array.
            return words
                .Where(word => word.Letters.Count > 0)
                .OrderByDescending(word => word.Height)
                .Take(1)
                .ToArray();
        }

        // Otherwise return all words that have letters
        return words
            .Where(word => word.Letters.Count > 0)
            .ToArray();
    }

    private IEnumerable<RecognitionLetter> FilterLetters(IEnumerable<RecognitionLetter> letters)
    {
        // Filter out letters that are not within the minimum/maximum height and which are not on the skip list
        if (_options.MinimumCharacterHeight > 0 && _options.MaximumCharacterHeight > 0)
        {
            letters = letters
                .Where(letter => LetterIsCorrectHeight(letter));
        }

        // Just keep the largest letter
        if (_options.ReturnLargestCharacter)
        {
            // Whitespace is dropped before picking the tallest letter, so a word of only spaces
            // ends up with no letters and is removed by the caller.
            letters = letters
                .Where(letter => !char.IsWhiteSpace(letter.Character))
                .OrderByDescending(letter => letter.Area.Height)
                .Take(1);
        }

        return letters;
    }

    // Whether the letter is considered the correct height.  Always return correct if it is on the skip list
    private bool LetterIsCorrectHeight(RecognitionLetter letter)
    {
        if (_options.SkipHeightFilterOnCharacters.Contains(letter.Character))
        {
            return true;
        }
        else
        {
            return _characterHeightAnalyser.IsWithinRange(letter);
        }
    }
}

internal class RecognitionWordFilterOptions
{
    /// <summary>
    /// Not read by the filter itself; skip characters come from SkipHeightFilterOnCharacters.
    /// </summary>
    public static readonly char[] PUNCTUATION_CHARACTERS = new[] { ' ', '.', '-', ',' };

    public required int MinimumCharacterHeight { get; init; }
    public required int MaximumCharacterHeight { get; init; }
    public required IReadOnlyList<char> SkipHeightFilterOnCharacters { get; init; }
    public required bool ReturnLargestCharacter { get; init; }
}
