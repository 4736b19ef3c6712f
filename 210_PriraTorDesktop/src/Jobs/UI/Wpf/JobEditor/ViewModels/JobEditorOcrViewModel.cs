/*
 * Holds the OCR tab's settings for the WPF job editor: a confidence threshold, per-language on/off
 * options, and flags for existing PDF text, bad-character handling, questionable words and image
 * cleanup. The constructor builds the language options once. Every other property is a plain
 * backing field set through the base class helpers.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Core.Recognition.Text;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;

/// <summary>
/// Pairs an OCR language name with a boolean selection through JobEditorValueWrapper&lt;bool&gt;.
/// </summary>
internal class LanguageOption : JobEditorValueWrapper<bool>;

internal class JobEditorOcrViewModel : ObservableObject
{
    public JobEditorOcrViewModel()
    {
        // Creates one unticked option per entry of OCR_LANGUAGE_NAMES, in that order.
        // LanguageOptions has no setter, so the set of languages is fixed for the instance's life
        // and only each option's Value can change.
        LanguageOptions = OcrLanguageNames.OCR_LANGUAGE_NAMES.Select(x => new LanguageOption { Name = x, Value = false })
            .ToList();
    }
    
    private bool _tabVisible;
    public bool TabVisible
    {
        get => _tabVisible;
        set => SetValueProperty(ref _tabVisible, value);
    }

    private decimal _confidenceThreshold;
    public decimal ConfidenceThreshold
    {
        get => _confidenceThreshold;
        set => SetValueProperty(ref _confidenceThreshold, value);
    }

    public IReadOnlyList<LanguageOption> LanguageOptions { get; }
    
    private bool _useExistingPdfText;
    public bool UseExistingPdfText
    {
        get => _useExistingPdfText;
        set => SetValueProperty(ref _useExistingPdfText, value);
    }
    
    private bool _discardPageOcrOnBadCharacters;
    public bool DiscardPageOcrOnBadCharacters
    {
        get => _discardPageOcrOnBadCharacters;
        set => SetValueProperty(ref _discardPageOcrOnBadCharacters, value);
    }
    
    /// <summary>
    /// Stored without range checks and independently of DiscardPageOcrOnBadCharacters, so the limit
    /// keeps its value while the discard flag is off.
    /// </summary>
    private decimal _badCharacterLimit;
    public decimal BadCharacterLimit
    {
        get => _badCharacterLimit;
        set => SetValueProperty(ref _badCharacterLimit, value);
    }

    private bool _discardQuestionableWords;
    public bool DiscardQuestionableWords
    {
        get => _discardQuestionableWords;
        set => SetValueProperty(ref _discardQuestionableWords, value);
    }
    
    private bool _useImageCleanup;
    public bool UseImageCleanup
    {
        get => _useImageCleanup;
        set => SetValueProperty(ref _useImageCleanup, value);
    }

    /// <summary>
    /// Starts true, unlike every other flag in this class, which defaults to false.
    /// </summary>
    private bool _useImageCleanupAvailable = true;
    public bool UseImageCleanupAvailable
    {
        get => _useImageCleanupAvailable;
        set => SetValueProperty(ref _useImageCleanupAvailable, value);
    }
}
