/*
 * Carries everything a validator may need for one field check: the application context, the KFI
 * and field configuration, the field's processing state, the placeholder replacer, the owner
 * window, headless mode, batch and document summaries, and a progress factory. Each value is set
 * once in the constructor and exposed read-only. ConvertPlaceholderNamesToShortFormat works from
 * the KFI configuration held here.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Placeholders;
using PriraTor.Core.Abstractions.Progress;
using Microsoft.Extensions.Logging;
using PriraTor.Kfis.Models;
using PriraTor.Placeholders;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Kfis.InputTextValidation;

public class InputTextValidationContext : IInputTextValidationContext
{
    public InputTextValidationContext(AppContext app_context, KfiConfiguration kfi, KfiFieldConfiguration field, IProcessingFieldState field_state, PlaceholderReplacer placeholder_replacer, IWrappedWindowReference? owner_window, bool is_headless, IBatchSummary? batch_info, IDocumentSummary? document_info, IItemProgressFactory? item_progress_factory)
    {
        AppContext = app_context;
        Kfi = kfi;
        Field = field;
        FieldState = field_state;
        PlaceholderReplacer = placeholder_replacer;
        OwnerWindow = owner_window;
        IsHeadless = is_headless;
        BatchInfo = batch_info;
        DocumentInfo = document_info;
        ItemProgressFactory = item_progress_factory;
    }

    public AppContext AppContext { get; }
    public KfiConfiguration Kfi { get; }
    public KfiFieldConfiguration Field { get; }
    public IProcessingFieldState FieldState { get; }
    public PlaceholderReplacer? PlaceholderReplacer { get; }
    public IWrappedWindowReference? OwnerWindow { get; }
    public bool IsHeadless { get; }
    public IBatchSummary? BatchInfo { get; }
    public IDocumentSummary? DocumentInfo { get; }
    public IItemProgressFactory ItemProgressFactory { get; }
    public string ConvertPlaceholderNamesToShortFormat(string input_text, ILogger logger)
    {
        // No converter is cached. Each call builds one from Kfi and the given logger and converts
        // the text with it.
        return PlaceholderConverterFactory.CreateShortFormatConverter(Kfi, logger).Convert(input_text);
    }
}
