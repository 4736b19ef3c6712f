/*
 * Turns the keywords of one category field into lookup values. SettingDefinitions registers three
 * free-text settings. LookupValuesAsync reads them through LoadSettings, logs on through the
 * connector, and picks a category, either from the Category setting or, failing that, from the
 * case definition number. It then finds the field by column name or by '#'-prefixed field number
 * and returns that field's keywords, sorted by name, with each keyword's Id as the value. Every
 * error path, including exceptions thrown inside the try block, ends in a LookupValuesResult with
 * an error status and a message.
 */
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Therefore.Common;
using PriraTor.Connectors.Therefore.Library;
using PriraTor.Connectors.Therefore.Library.Models;

namespace PriraTor.Connectors.Therefore.Service.Actions;

/// <summary>
/// Lookup Keywords.
/// </summary>
internal class LookupKeywords : ILookup
{
    private const string CATEGORY_PARAM_ID = "Category";
    /// <summary>
    /// The same key is used to register the setting here and to read it back in LoadSettings, so
    /// both uses must stay spelled alike.
    /// </summary>
    private const string CASE_DEFINITION_NO_PARAM_ID = "CaseDefintionNo";
    private const string CATEGORY_FIELD_PARAM_ID = "CategoryField";

    private readonly Connector _connector;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="connector">Connector instance.</param>
    public LookupKeywords(Connector connector)
    {
        _connector = connector;
    }

    /// <inheritdoc/>
    public bool SettingDefinitions(IContext context, ISettings lookup_settings)
    {
        lookup_settings.AddTextSetting(CATEGORY_PARAM_ID, CATEGORY_PARAM_ID,
            "Select the category of the field to retrieve keywords from", TextBoxValidations.None);
        // The box has no numeric validation, so any text can reach LoadSettings, where text that
        // is not a number is treated as no case definition.
        lookup_settings.AddTextSetting(CASE_DEFINITION_NO_PARAM_ID, "Case Definition No",
            "Select the case definition of the field to retrieve keywords from", TextBoxValidations.None);
        lookup_settings.AddTextSetting(CATEGORY_FIELD_PARAM_ID, "Category Field",
            "Select the category field (column name) to retrieve keywords from", TextBoxValidations.None);
        return true;
    }

    private static LookupKeywordsSettings LoadSettings(ISettings action_settings)
    {
        int? caseDefinitionNo = null;
        // TryParse leaves the value null for empty or non-numeric text such as "abc", while "12"
        // yields 12.
        if (int.TryParse(action_settings[CASE_DEFINITION_NO_PARAM_ID].Value, out var parsedCaseDefinitionNo))
        {
            caseDefinitionNo = parsedCaseDefinitionNo;
        }

        return new LookupKeywordsSettings
        {
            Category = action_settings[CATEGORY_PARAM_ID].Value,
            CategoryField = action_settings[CATEGORY_FIELD_PARAM_ID].Value,
            CaseDefintionNo = caseDefinitionNo,
        };
    }

    /// <inheritdoc/>
    public Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings,
        ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
    {
        try
        {
            var settings = LoadSettings(lookup_settings);
            var result = _connector.CreateClient(context, connection_settings, client_authorisation, out var client);
            if (result.Status != StatusCodes.Ok)
            {
                context.Logger.LogWarning("Error logging on");
                // The logon errors are returned after a leading "Error logging on" entry, and the
                // status from CreateClient is kept rather than replaced with Error.
                return Task.FromResult(new LookupValuesResult(result.Status, new[] { "Error logging on" }.Concat(result.Errors)));
            }

            ICategoryClient? category;
            // When both settings are filled in, Category takes precedence and the case definition
            // number is ignored.
            if (!string.IsNullOrEmpty(settings.Category))
            {
                var categoryRef = settings.Category;
                // For a reference value, only the first part produced by ObjectReferenceUtil.Split
                // is passed to GetCategory, and the second output is discarded.
                if (ObjectReferenceUtil.IsReference(categoryRef))
                {
                    ObjectReferenceUtil.Split(settings.Category, out categoryRef, out _);
                }

                var categoryResult = client.GetCategory(categoryRef);
                if (!categoryResult.Success)
                {
                    return Task.FromResult(new LookupValuesResult(StatusCodes.Error, categoryResult.ErrorMessage));
                }
                category = categoryResult.Value;
            }
            else if (settings.CaseDefintionNo.HasValue)
            {
                var caseDefinitionResult = client.GetCaseDefinition(settings.CaseDefintionNo.Value);
                if (!caseDefinitionResult.Success)
                {
                    return Task.FromResult(new LookupValuesResult(StatusCodes.Error, caseDefinitionResult.ErrorMessage));
                }
                // The case definition result is held as an ICategoryClient, so the field lookup
                // below works the same way for both sources.
                category = caseDefinitionResult.Value;
            }
            else
            {
                context.Logger.LogWarning("Category or Case Definition No is required");
                return Task.FromResult(new LookupValuesResult(StatusCodes.Error, "Category or Case Definition No is required"));
            }

            if (!string.IsNullOrEmpty(settings.CategoryField))
            {
                // "#7" parses to field number 7, and "Amount" becomes a column name. "#abc" makes
                // int.Parse throw, which the catch below turns into an error result.
                var fieldRef = CategoryFieldRef.Parse(settings.CategoryField);
                // The null-forgiving operator holds because CategoryField is non-empty here, so
                // Parse either set ColumnName to the input or took the '#' branch, which sets
                // FieldNumber.
                var field = string.IsNullOrEmpty(fieldRef.ColumnName)
                    ? category.GetFieldByFieldNumber(fieldRef.FieldNumber!.Value)
                    : category.GetFieldByColumnName(fieldRef.ColumnName);
                var keywords = field.GetKeywords();

                // If GetKeywords returns null, the chain yields null and the result falls back to
                // an empty sequence instead of an error.
                var lookupValues = keywords?.OrderBy(keyword => keyword.Name).Select(keyword => new LookupValue
                {
                    Name = keyword.Name,
                    Value = $"{keyword.Id}"
                });

                return Task.FromResult(new LookupValuesResult(
                    StatusCodes.Ok,
                    lookupValues ?? Enumerable.Empty<LookupValue>()));
            }

            // This check runs only after logon and category resolution have succeeded, so a
            // missing field setting is reported last.
            context.Logger.LogWarning("Category field name is required");
            return Task.FromResult(new LookupValuesResult(StatusCodes.Error, "Category field name is required"));
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return Task.FromResult(new LookupValuesResult(StatusCodes.Error, ex.Message));
        }
    }
}

/// <summary>
/// Holds the parsed lookup settings. CaseDefintionNo is null whenever the text did not parse as an
/// integer.
/// </summary>
internal record LookupKeywordsSettings
{
    /// <summary>
    /// Category of the field to retrieve keywords from
    /// </summary>
    public string? Category { get; init; }

    /// <summary>
    /// Case definition of the field to retrieve keywords from
    /// </summary>
    public int? CaseDefintionNo { get; init; }

    /// <summary>
    /// Category field (column name, or field number prefixed with '#')
    /// </summary>
    public string? CategoryField { get; init; }
}
