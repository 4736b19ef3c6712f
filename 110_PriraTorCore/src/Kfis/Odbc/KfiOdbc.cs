/*
 * Builds ODBC lookup settings from field, discovery profile and rego point configuration, runs
 * them against a data source, and post-processes what comes back. A typical path starts with one
 * of the Create*Settings methods, optionally substituting placeholders into the SQL. It then goes
 * through ExecuteFieldOdbcLookupAsync, which wraps ExecuteLookupAsync and may pull blob data from
 * the first row. It ends in ReplacePlaceholdersInLookupResult, which rewrites the string cells of
 * a single-row result. No state is kept between calls, and failures are logged and turned into a
 * failed DbQueryResult or an empty result instead of being thrown, so callers must check
 * Succeeded.
 */
using PriraTor.Primitives;
using static PriraTor.Core.Common.ApplicationInstance;
using System.Data;
using System.Text.RegularExpressions;
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.DataSource;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Data;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Placeholders;
using PriraTor.Data;
using PriraTor.Kfis.Data;
using PriraTor.Kfis.Data.Odbc;
using PriraTor.Placeholders;
using PriraTor.Placeholders.ExpressionEvaluators;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Kfis.Odbc;

public static class KfiOdbc
{
    /// <summary>
    /// Besides the data source, SQL and lookup type, this factory also carries the fallback search,
    /// image return type, output parameter and field value override settings. None of the other
    /// factories here set the output parameter fields, so their lookups get no output parameter
    /// from ExecuteFieldOdbcLookupAsync unless the settings type enables one on its own.
    /// </summary>
    public static OdbcLookupSettings CreateFieldOdbcLookupSettings(
        KfiFieldConfiguration field,
        bool replace_placeholders = false,
        PlaceholderReplacer? placeholder_replacer = null)
    {
        OdbcLookupSettings result = new()
        {
            DataSource = field.LookupDataSource.DeepClone(),
            LookupType = field.RebuildOdbcLookupList,
            SqlStatement = field.OdbcSQLStatement,
            FallbackSearch = field.OdbcFallbackSearch,
            ImageReturnType = field.OdbcImageRetrievalOption,
            UseOutputParameter = field.UseOdbcOutputParameter,
            OutputParameterName = field.OdbcOutputParameterName,
            OutputParameterSize = field.OdbcOutputParameterSize,
            OutputParameterType = field.OdbcOutputParameterType,
            FieldValueOverride = field.OdbcFieldValue
        };

        // Substitution is opt-in. When it is false, the statement is returned exactly as
        // configured, placeholders included, and a null statement stays null.
        if (replace_placeholders)
        {
            ReplacePlaceholdersInOdbcLookupSettings(result, placeholder_replacer);
        }

        return result;
    }

    public static OdbcLookupSettings CreateFieldOdbcValidationSettings(
        KfiFieldConfiguration field,
        bool replace_placeholders = false,
        PlaceholderReplacer? placeholder_replacer = null)
    {
        OdbcLookupSettings result = new()
        {
            DataSource = field.ValidateDataSource.DeepClone(),
            SqlStatement = field.ValidateOdbcSQLStatement,
            LookupType = field.RebuildValidateOdbcLookupList,
            ImageReturnType = field.ValidateOdbcImageRetrievalOption
        };

        if (replace_placeholders)
        {
            ReplacePlaceholdersInOdbcLookupSettings(result, placeholder_replacer);
        }

        return result;
    }

    public static OdbcLookupSettings CreateFieldOdbcOutputSettings(
        KfiFieldConfiguration field,
        bool replace_placeholders = false,
        PlaceholderReplacer? placeholder_replacer = null)
    {
        OdbcLookupSettings result = new()
        {
            DataSource = field.OutputDataSource.DeepClone(),
            SqlStatement = field.OutputOdbcSQLStatement,
            LookupType = field.RebuildOutputOdbcLookupList
        };

        if (replace_placeholders)
        {
            ReplacePlaceholdersInOdbcLookupSettings(result, placeholder_replacer);
        }

        return result;
    }

    public static OdbcLookupSettings CreateDiscoveryOdbcSettings(
        DiscoveryProfileConfiguration discovery_profile,
        bool replace_placeholders = false,
        PlaceholderReplacer? placeholder_replacer = null)
    {
        OdbcLookupSettings result = new()
        {
            DataSource = discovery_profile.LookupDataSource.DeepClone(),
            SqlStatement = discovery_profile.DiscoveryOdbcSQLStatement,
            LookupType = discovery_profile.RebuildDiscoveryOdbcLookupList
        };

        if (replace_placeholders)
        {
            ReplacePlaceholdersInOdbcLookupSettings(result, placeholder_replacer);
        }

        return result;
    }

    public static OdbcLookupSettings CreateRegoPointOdbcLookupSettings(
        KfiPointConfiguration rego_point,
        bool replace_placeholders = false,
        PlaceholderReplacer? placeholder_replacer = null)
    {
        // The lookup type is fixed to Database instead of being read from configuration.
        // ReplacePlaceholdersInOdbcLookupSettings only substitutes for the SQL and ODBC types, so
        // for a rego point it leaves the placeholders in place and only turns a null statement
        // into an empty one.
        OdbcLookupSettings result = new()
        {
            DataSource = rego_point.DataSource.DeepClone(),
            SqlStatement = rego_point.OdbcSQLStatement,
            LookupType = OdbcLookupTypes.Database
        };

        if (replace_placeholders)
        {
            ReplacePlaceholdersInOdbcLookupSettings(result, placeholder_replacer);
        }

        return result;
    }

    /// <summary>
    /// Rewrites SqlStatement in place on the settings object it is given. A null statement always
    /// ends up as an empty string, even when no substitution runs because the type is neither SQL
    /// nor ODBC or because no replacer was passed.
    /// </summary>
    public static void ReplacePlaceholdersInOdbcLookupSettings(
        OdbcLookupSettings lookup_settings,
        PlaceholderReplacer? placeholder_replacer)
    {
        string sql_statement = lookup_settings.SqlStatement ?? string.Empty;

        if ((lookup_settings.LookupType == OdbcLookupTypes.SQL ||
             lookup_settings.LookupType == OdbcLookupTypes.ODBC) &&
            placeholder_replacer != null)
        {
            // The single-quote escape mode is requested because the replaced values are spliced
            // into SQL text, where a value such as O'Brien placed inside name = '{f1}' would
            // otherwise end the literal early.
            sql_statement = placeholder_replacer
                .Replace(sql_statement,
                    PlaceholderEscapes.SingleQuotes,
                    null);
        }

        lookup_settings.SqlStatement = sql_statement;
    }

    /// <summary>
    /// Mutates and returns the same result instance. Placeholders are resolved only when the query
    /// succeeded with RowsAffected equal to exactly 1, so zero or several rows pass through
    /// unchanged. A failed result is also returned unchanged, but if its error message is non-empty
    /// it is first raised as a warning notification tagged with the application instance name.
    /// </summary>
    public static DbQueryResult ReplacePlaceholdersInLookupResult(
        DbQueryResult lookup_result,
        KfiConfiguration kfi,
        string odbc_blob_file,
        PlaceholderReplacer placeholder_replacer,
        IEventNotifier event_notifier,
        ILogger logger)
    {
        if (lookup_result.Succeeded)
        {
            if (lookup_result.RowsAffected == 1)
            {
                DataRow lookup_row = lookup_result.DataTable!.Rows[0];

                foreach (DataColumn column in lookup_result.DataTable
                             .Columns.Cast<DataColumn>()
                             .Where(column => column.DataType == typeof(string)))
                {
                    // Since we are going to replace the placeholders with
                    // processed values, that might be different (bigger) from
                    // the original ones (e.g. {f1} placeholder will be
                    // replaced with the actual value of the field 1), the
                    // actual column length should be modified to hold it (we'll
                    // update it later after processing placeholders)

                    try
                    {
                        // A read-only column rejects cell assignment, so the column is unlocked
                        // before the cell is written at the end of this block.
                        column.ReadOnly = false;

                        // Each cell goes through two passes. It is first converted to a string and
                        // run through a short-format converter built for this KFI, created fresh
                        // for every string column. The result then goes through the placeholder
                        // replacer with no escaping, because the value here is cell data rather
                        // than SQL text.
                        string? value_result = PlaceholderConverterFactory
                            .CreateShortFormatConverter(kfi, logger)
                            .Convert(lookup_row[column]
                                .ConvertTo<string>());

                        string? value_result2 = placeholder_replacer
                            .Replace(value_result!, null, null);

                        // A MaxLength of -1 means the column has no length limit. The column is
                        // widened only when a limit exists and the new text exceeds it; for
                        // example, MaxLength 10 with a 25-character replaced value raises the
                        // limit to 25.
                        if (column.MaxLength > -1)
                        {
                            if (column.MaxLength < value_result2?.Length)
                            {
                                column.MaxLength = value_result2!.Length;
                            }
                        }

                        lookup_row[column] = value_result2;
                    }
                    catch (Exception e)
                    {
                        // A failure on one column is logged and the loop moves on to the remaining
                        // columns; the cell that failed keeps whatever value it held before the
                        // failing step.
                        logger.LogError("{ex}", e);
                    }
                }
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(lookup_result.ErrorMessage))
            {
                event_notifier.NotifyWarning(new NotificationEvent(
                    lookup_result.ErrorMessage,
                    ApplicationInfo.ApplicationInstanceName));
            }
        }

        return lookup_result;
    }

    /// <summary>
    /// Runs the lookup with optional blob extraction, then resolves placeholders in a single-row
    /// result. The kfi, placeholder_replacer and event_notifier arguments are used only by the
    /// second step.
    /// </summary>
    public static async Task<DbQueryResult>
        ExecuteFieldOdbcLookupReturningPlaceholdersAsync(
            IDataSourceLookupHandlerFactory handler_factory,
            OdbcLookupSettings lookup_settings,
            KfiConfiguration kfi,
            string? value,
            string odbc_blob_file,
            PlaceholderReplacer placeholder_replacer,
            IEventNotifier event_notifier,
            CancellationToken cancellation_token,
            ILogger logger)
    {
        DbQueryResult lookup_result =
            await ExecuteFieldOdbcLookupAsync(
                    handler_factory,
                    lookup_settings,
                    value,
                    odbc_blob_file,
                    cancellation_token,
                    logger)
                .ConfigureAwait(false);

        return ReplacePlaceholdersInLookupResult(lookup_result,
            kfi,
            odbc_blob_file,
            placeholder_replacer,
            event_notifier,
            logger);
    }

    /// <summary>
    /// Retrieves ODBC lookup values for the specified factory and lookup
    /// settings, returning a status and list of lookup values.
    /// </summary>
    /// <remarks>The method executes the ODBC lookup asynchronously using the
    /// provided lookup settings. If the lookup succeeds, the method returns a
    /// status indicating success and a list of values resulting from the
    /// lookup. If an exception occurs during the lookup process, the method
    /// logs the error and returns a status indicating failure.</remarks>
    /// <param name="lookup_settings">The settings used to configure the ODBC
    /// lookup operation.</param>
    /// <param name="cancellation_token">The cancellation token used to cancel
    /// the ODBC lookup operation.</param>
    /// <returns>A tuple containing the status of the ODBC lookup operation and
    /// the list of looked-up values.</returns>
    public static async Task<(bool status, IList<string>? values)>
        GetFieldValuesViaOdbc(
            IDataSourceLookupHandlerFactory handler_factory,
            OdbcLookupSettings lookup_settings,
            CancellationToken cancellation_token,
            ILogger logger)
    {
        try
        {
            // Neither a current value nor a blob file is passed, so the query runs with an empty
            // current value and without blob extraction. On success the flattened results are
            // copied to an array, which is null when FlattenedResults is null.
            DbQueryResult lookup_result = await
                ExecuteFieldOdbcLookupAsync(
                        handler_factory,
                        lookup_settings,
                        null,
                        null, // no blob
                        cancellation_token,
                        logger)
                    .ConfigureAwait(false);

            if (lookup_result.Succeeded)
            {
                return (true, lookup_result.FlattenedResults?.ToArray());
            }

            return (false, null);
        }
        catch (Exception e)
        {
            logger.LogError("{ex}", e);
            return (false, null);
        }
    }

    /// <summary>
    /// Any exception raised while building the parameters, querying or extracting blob data,
    /// including one caused by cancellation, is logged and returned as a failed DbQueryResult
    /// carrying the exception message.
    /// </summary>
    public static async Task<DbQueryResult> ExecuteFieldOdbcLookupAsync(
        IDataSourceLookupHandlerFactory handler_factory,
        OdbcLookupSettings lookup_settings,
        string? value,
        string? odbc_blob_file,
        CancellationToken cancellation_token,
        ILogger logger)
    {
        try
        {
            // The SQL is trimmed here, which also lets IsNonQuerySqlStatement match the leading
            // keyword when the configured statement starts with whitespace. A null value or
            // statement becomes an empty string.
            var lookup_parameters = new DataSourceLookupParameters
            {
                DataSource = lookup_settings.DataSource,
                CurrentValue = value ?? string.Empty,
                SqlQuery = lookup_settings.SqlStatement?.Trim() ?? string.Empty
            };

            // An output parameter is attached only when it is enabled in the settings; its type is
            // translated from the ODBC setting into the data source parameter type.
            if (lookup_settings.UseOutputParameter)
            {
                lookup_parameters.OutputParameter = new DataSourceOutputParameter
                {
                    Name = lookup_settings.OutputParameterName,
                    Type = OdbcParameterTypeConverter
                        .ToDataSourceParameterType(
                            lookup_settings.OutputParameterType),
                    Size = lookup_settings.OutputParameterSize
                };
            }

            DbQueryResult lookup_result =
                await ExecuteLookupAsync(handler_factory,
                        lookup_parameters,
                        cancellation_token,
                        logger)
                    .ConfigureAwait(false);

            // Don't try to extract blob data from non-query statements
            // since it will always fail!

            if (lookup_result.Succeeded &&
                !string.IsNullOrEmpty(odbc_blob_file) &&
                !IsNonQuerySqlStatement(lookup_parameters.SqlQuery))
            {
                lookup_result = new SqlBlob(logger)
                    .ExtractFromFirstRow(lookup_result, odbc_blob_file!);
            }

            return lookup_result;
        }
        catch (Exception e)
        {
            logger.LogError("{ex}", e);
            return new DbQueryResult(e.Message);
        }
    }

    /// <summary>
    /// A handler is created from the data source on every call, so no connection state is held
    /// here. The full SQL text is logged at information level before it runs. A Success outcome
    /// becomes a table-backed DbQueryResult, and any other outcome becomes one holding the
    /// handler's error message.
    /// </summary>
    public static async Task<DbQueryResult> ExecuteLookupAsync(
        IDataSourceLookupHandlerFactory handler_factory,
        DataSourceLookupParameters lookup_parameters,
        CancellationToken cancellation_token,
        ILogger logger)
    {
        try
        {
            logger.LogInformation("SQL Query = " + lookup_parameters.SqlQuery);

            var query_result = await handler_factory
                .Create(lookup_parameters.DataSource)
                .ExecuteLookupAsync(
                    lookup_parameters.CurrentValue,
                    lookup_parameters.SqlQuery,
                    lookup_parameters.OutputParameter,
                    cancellation_token)
                .ConfigureAwait(false);

            return query_result.Result == ActionProviderResult.Success
                ? new DbQueryResult(query_result.DataTable)
                : new DbQueryResult(query_result.ErrorMessage);
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            return new DbQueryResult(ex.Message);
        }
    }

    private static bool IsNonQuerySqlStatement(string sql_statement)
    {
        string[] non_query_commands =
        [
            "INSERT INTO",
            "UPDATE",
            "DELETE FROM"
        ];

        // This is a case-insensitive prefix check on the already trimmed statement. For example,
        // 'update Orders set x = 1' matches UPDATE, while a statement that begins with a comment
        // or with WITH does not, so it is treated as a query.
        return non_query_commands.Any(command =>
            sql_statement.StartsWith(command,
                StringComparison.InvariantCultureIgnoreCase));
    }

    private static DataTable CreateValidValueTable(string value)
    {
        var table = new DataTable();
        table.Columns.Add("OriginalValue", typeof(string));
        table.Rows.Add(value);

        return table;
    }

    /// <summary>
    /// Extracts database column information from a specified table.
    /// </summary>
    /// <remarks>This method retrieves column details from the specified
    /// table. It returns an empty list if an error occurs or if no column
    /// information is available.</remarks>
    /// <param name="search_settings">Database search settings used for table
    /// lookup.</param>
    /// <param name="logger">Logger used to log errors.</param>
    /// <returns>List of database column information.</returns>
    public static List<DbColumnInfo> ExtractDbColumnInfoFromTable(
        IDataSourceLookupHandlerFactory handler_factory,
        DbSearchSettings search_settings,
        ILogger logger)
    {
        try
        {
            var result = handler_factory.Create(search_settings.DataSource)
                .GetTableColumns(search_settings.TableName ?? string.Empty);

            if (result.Result == ActionProviderResult.Success)
            {
                // Each column's position in the handler's list becomes its ordinal, so the third
                // column gets index 2. Its name has line breaks and NUL characters removed, and
                // its CLR type is mapped to a DbDataTypes value.
                return result.Columns
                    .Select((c, i) =>
                        new DbColumnInfo(
                            CleanExtractDbColumnName(c.ColumnName),
                            GetColumnType(c.DataType),
                            i))
                    .ToList();
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }

        return [];
    }

    private static string CleanExtractDbColumnName(string column_name)
    {
        // A null name becomes empty, and a name ending in CR LF loses those two characters.
        return Regex.Replace(column_name ?? string.Empty, @"[\n\r\0]", string.Empty);
    }

    /// <summary>
    /// Only exact type matches are mapped, so any type not listed here, such as long, bool or
    /// byte[], falls through to NVarChar.
    /// </summary>
    private static DbDataTypes GetColumnType(Type common_type)
    {
        if (common_type == typeof(string))
        {
            return DbDataTypes.NVarChar;
        }

        if (common_type == typeof(int))
        {
            return DbDataTypes.Int;
        }

        if (common_type == typeof(uint))
        {
            return DbDataTypes.UInt;
        }

        if (common_type == typeof(decimal))
        {
            return DbDataTypes.Decimal;
        }

        if (common_type == typeof(float))
        {
            return DbDataTypes.Float;
        }

        if (common_type == typeof(double))
        {
            return DbDataTypes.Double;
        }

        if (common_type == typeof(DateTime))
        {
            return DbDataTypes.SqlDateTime;
        }

        return DbDataTypes.NVarChar;
    }
}
