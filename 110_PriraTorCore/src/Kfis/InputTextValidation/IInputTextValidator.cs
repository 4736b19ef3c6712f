// Written for the build (not shipped): the validator contract and the context the validators read.
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Kfis.InputTextValidation;
using PriraTor.Kfis.Models;
using PriraTor.Placeholders;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Kfis.InputTextValidation;

/// <summary>
/// A validator gets its state from CreateInitialState and has it handed back on each ValidateValue
/// call. Both signatures allow null, so a validator can work without any state.
/// </summary>
public interface IInputTextValidator
{
    string Name { get; }

    IInputTextValidatorState? CreateInitialState();

    InputTextValidationResult ValidateValue(string? input_text, IInputTextValidatorState? state, IInputTextValidationContext context);
}

/// <summary>
/// Gives a validator what it needs for one field: the KFI and field configuration, the field's
/// processing state, and optional batch and document summaries. OwnerWindow is nullable, and
/// IsHeadless is there so the validator can check for headless runs.
/// </summary>
public interface IInputTextValidationContext
{
    AppContext AppContext { get; }
    KfiConfiguration Kfi { get; }
    KfiFieldConfiguration Field { get; }
    IProcessingFieldState FieldState { get; }
    PlaceholderReplacer? PlaceholderReplacer { get; }
    IWrappedWindowReference? OwnerWindow { get; }
    bool IsHeadless { get; }
    IBatchSummary? BatchInfo { get; }
    IDocumentSummary? DocumentInfo { get; }
    IItemProgressFactory ItemProgressFactory { get; }

    string ConvertPlaceholderNamesToShortFormat(string input_text, ILogger logger);
}

/// <summary>
/// Chooses whether the error is raised when the text matches the configured text or when it differs
/// from it.
/// </summary>
public enum SetErrorWhenTextConditions
{
    TextEquals,
    TextNotEquals
}
