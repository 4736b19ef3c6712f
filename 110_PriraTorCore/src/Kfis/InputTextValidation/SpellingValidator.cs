/*
 * Runs an interactive spell check on a field's text through SpellChecker, using the given prompt,
 * dictionary, suggestion setting and the context's owner window. If the check changes the text,
 * the result carries the corrected text; if the field is not approved, the result carries a
 * spelling error. The ValidationState's Checked flag records approval, so later validations with
 * the same state skip the check and return plain success.
 */
using System;
using System.Windows.Forms;
using PriraTor.Abstractions;
using PriraTor.Core.Kfis.Text;
using PriraTor.Core.Kfis.ViewManagers;
using PriraTor.Core.Primitives;
using PriraTor.Kfis;
using PriraTor.Kfis.InputTextValidation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Kfis.InputTextValidation
{
    public class SpellingValidator : IInputTextValidator
    {
        /// <summary>
        /// Checked becomes true once a check approves the field or the check is skipped, and stays
        /// false after a rejection so the next validation prompts again.
        /// </summary>
        private class ValidationState : IInputTextValidatorState
        {
            public bool Checked { get ; set ; }
        }

        public string Name
        {
            get { return "Spelling"; }
        }

        private readonly ILogger _logger;

        public SpellChecker SpellChecker { get; }
        public ISpellCheckerPrompt SpellCheckerPrompt { get; }
        public string DictionaryName { get; }
        public bool ShowSuggestions { get; }

        public SpellingValidator(SpellChecker spell_checker,
            ISpellCheckerPrompt spell_checker_prompt, string dictionary_name,
            bool show_suggestions, ILogger logger)
        {
            SpellChecker = spell_checker;
            SpellCheckerPrompt = spell_checker_prompt;
            DictionaryName = dictionary_name;
            ShowSuggestions = show_suggestions;
            _logger = logger;
        }

        public IInputTextValidatorState? CreateInitialState()
        {
            return new ValidationState() { Checked = false };
        }

        public InputTextValidationResult ValidateValue(string? input_text,
            IInputTextValidatorState? state, IInputTextValidationContext context)
        {
            // Throws when the state is null or did not come from CreateInitialState.
            ValidationState lstate = state as ValidationState
                ?? throw new ArgumentException("Unexpected state");
            return ValidateValueCore(input_text, lstate, context);
        }

        private InputTextValidationResult ValidateValueCore(string? input_text, 
            ValidationState state, IInputTextValidationContext context)
        {
            InputTextValidationResult result =
                InputTextValidationResult.Success();

            if (!state.Checked)
            {
                {
                    bool field_approved = true;
                    // The check is skipped, leaving field_approved true, when no dictionary is
                    // set, the dictionary is 'None' in any case, or the input is blank.
                    if (!string.IsNullOrEmpty(DictionaryName) &&
                        !string.Equals(DictionaryName, "None",
                                StringComparison.CurrentCultureIgnoreCase) &&
                        !string.IsNullOrWhiteSpace(input_text))
                    {
                        string updated_text = input_text;
                        // CheckSpelling can rewrite updated_text and field_approved through ref,
                        // and its return value decides whether a changed text is applied. The
                        // owner window is passed as null when it is not an IWin32Window.
                        if (SpellChecker.CheckSpelling(SpellCheckerPrompt, ref updated_text,
                            DictionaryName, ShowSuggestions, ref field_approved,
                            context.AppContext,
                            context.OwnerWindow as IWin32Window, _logger))
                        {
                            // Apply Modifications To Input Field . . .
                            if (input_text != updated_text)
                            {
                                // Update Panel Field Text . . .
                                result.ChangeInputText(
                                    InputTextSourceTypes.Manual, updated_text);
                            }
                        }
                        // A rejection is reported with the MandatoryFieldMissing code rather than
                        // ValueInvalid.
                        if (!field_approved)
                        {
                            result.ErrorMessage = "Spelling Error";
                            result.ErrorCode =
                                ValidationErrorCodes.MandatoryFieldMissing;
                        }
                    }
                    state.Checked = field_approved;
                }
            }

            return result;
        }
    }
}
