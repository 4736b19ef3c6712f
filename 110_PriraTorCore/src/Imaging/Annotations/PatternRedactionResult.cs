/*
 * Types for filtering and reporting pattern redactions. The factory builds a connector-backed
 * filter only when a search configuration names a connector. It gives that filter two settings
 * stores over the same connector id and settings, one scoped to the Connection category and one to
 * ValidateValues. RedactionPatternFilterResult carries either filtered results or an error through
 * its two factory methods. PatternRedactionResult holds the words matched by one pattern.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Recognition.Text;

namespace PriraTor.Core.Imaging.Annotations;

public class PatternRedactionResultFilterFactory : IPatternRedactionResultFilterFactory
{
    private readonly Integrations.Connectors.Commands.ConnectorActionExecutorFactory _connectorActionExecutorFactory;
    private readonly PriraTor.Placeholders.PlaceholderReplacer _placeholderReplacer;
    private readonly Integrations.Connectors.ConnectorUIContext _uiContext;
    private readonly ILogger _logger;

    public PatternRedactionResultFilterFactory(Integrations.Connectors.Commands.ConnectorActionExecutorFactory connector_action_executor_factory,
                                               PriraTor.Placeholders.PlaceholderReplacer placeholder_replacer,
                                               Integrations.Connectors.ConnectorUIContext ui_context, ILogger logger)
    {
        _connectorActionExecutorFactory = connector_action_executor_factory;
        _placeholderReplacer = placeholder_replacer;
        _uiContext = ui_context;
        _logger = logger;
    }

    public IPatternRedactionResultFilter? CreateOrNull(PriraTor.Configuration.Models.RedactWordSearchConfiguration search_options)
    {
        // A null or empty ConnectorId means no filter; callers store this null as
        // SearchProfile.PatternResultFilter.
        if (string.IsNullOrEmpty(search_options.ConnectorId)) return null;

        var connectionSettingsStore = new Integrations.Connectors.ConnectorIdAndCategoryAwareSettingsStore(search_options.ConnectorId, Integrations.Connectors.ConnectorSettingCategories.Connection, search_options.ConnectorSettings, _logger);
        var validateValuesSettingsStore = new Integrations.Connectors.ConnectorIdAndCategoryAwareSettingsStore(search_options.ConnectorId, Integrations.Connectors.ConnectorSettingCategories.ValidateValues, search_options.ConnectorSettings, _logger);

        return new ConnectorPatternRedactationResultFilter(_connectorActionExecutorFactory, search_options.ConnectorId, search_options.ConnectorActionId,
                                                           connectionSettingsStore, validateValuesSettingsStore, _placeholderReplacer, _uiContext, _logger);
    }
}

public class RedactionPatternFilterResult
{
    /// <summary>
    /// Success always carries an empty error, and Error always carries an empty Results list, so
    /// Results can be read without a null check.
    /// </summary>
    public static RedactionPatternFilterResult Success(IReadOnlyList<PatternRedactionResult> filtered_results) => new()
                                                                                                                  {
                                                                                                                      IsSuccess = true,
                                                                                                                      Results = filtered_results,
                                                                                                                      ErrorMessage = string.Empty
                                                                                                                  };

    public static RedactionPatternFilterResult Error(string error_message) => new()
                                                                              {
                                                                                  IsSuccess = false,
                                                                                  Results = [],
                                                                                  ErrorMessage = error_message
                                                                              };

    public required bool IsSuccess { get; init; }
    public required IReadOnlyList<PatternRedactionResult> Results { get; init; }
    public required string ErrorMessage { get; init; }
}

public class PatternRedactionResult
{
    public required string Pattern { get; init; }
    public required List<RedactionWordResult> RedactedWords { get; init; }
    public string ErrorMessage { get; init; } = string.Empty;
    /// <summary>
    /// Joins each word's FoundText with single spaces in list order, so "John" and "Smith" give
    /// "John Smith"; an empty list gives an empty string.
    /// </summary>
    public string RedactedText => string.Join(" ", RedactedWords.Select(word => word.FoundText));
    /// <summary>
    /// True while ErrorMessage is null or empty, which is the default.
    /// </summary>
    public bool Succeeded => string.IsNullOrEmpty(ErrorMessage);
}

