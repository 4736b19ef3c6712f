/*
 * Holds the OCR settings of a job editor tab as bindable properties: a tab visibility flag, a
 * confidence threshold, a bad-character limit, several on/off options and one checkable entry per
 * OCR language. Every setter writes through the inherited SetValueProperty helper, and nothing
 * here reads, validates or links the values. Range checks and the copying of values to and from a
 * job therefore belong to whatever code fills and reads this object.
 */
using PriraTor.Core.Recognition.Text;
using PriraTor.UI.Wpf.Framework;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor
{
    internal class JobEditorOcrViewModel : ObservableObject
    {
        private bool _tabVisible;
        private decimal _confidenceThreshold;
        private bool _useExistingPdfText;
        private bool _discardPageOcrOnBadCharacters;
        private decimal _badCharacterLimit;
        private bool _discardQuestionableWords;
        private bool _useImageCleanup;

        public JobEditorOcrViewModel()
        {
            // Builds one option per name in OCR_LANGUAGE_NAMES, in that order, each with Value
            // false, so a new editor starts with no language ticked until a caller sets some.
            LanguageOptions = OcrLanguageNames.OCR_LANGUAGE_NAMES.Select(x => new LanguageOption { Name = x, Value = false }).ToList();
        }

        public bool TabVisible
        {
            get { return _tabVisible; }
            set { SetValueProperty(ref _tabVisible, value); }
        }

        public decimal ConfidenceThreshold
        {
            get { return _confidenceThreshold; }
            set { SetValueProperty(ref _confidenceThreshold, value); }
        }

        /// <summary>
        /// The list has no setter, so the set of languages is fixed once constructed; only each
        /// entry's Value can change afterwards.
        /// </summary>
        public IReadOnlyList<LanguageOption> LanguageOptions { get; }

        public bool UseExistingPdfText
        {
            get { return _useExistingPdfText; }
            set { SetValueProperty(ref _useExistingPdfText, value); }
        }

        public bool DiscardPageOcrOnBadCharacters
        {
            get { return _discardPageOcrOnBadCharacters; }
            set { SetValueProperty(ref _discardPageOcrOnBadCharacters, value); }
        }

        public decimal BadCharacterLimit
        {
            get { return _badCharacterLimit; }
            set { SetValueProperty(ref _badCharacterLimit, value); }
        }

        public bool DiscardQuestionableWords
        {
            get { return _discardQuestionableWords; }
            set { SetValueProperty(ref _discardQuestionableWords, value); }
        }

        public bool UseImageCleanup
        {
            get { return _useImageCleanup; }
            set { SetValueProperty(ref _useImageCleanup, value); }
        }

        /// <summary>
        /// Starts true, unlike every other field in this class, which begin at false or zero.
        /// </summary>
        private bool _useImageCleanupAvailable = true;

        public bool UseImageCleanupAvailable
        {
            get { return _useImageCleanupAvailable; }
            set { SetValueProperty(ref _useImageCleanupAvailable, value); }
        }
    }
}
