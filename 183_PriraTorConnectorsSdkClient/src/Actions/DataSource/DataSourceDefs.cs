/*
 * Result types for data-source actions, each pairing an ActionProviderResult code with a value and
 * an optional error message: a DataTable, a list of columns, or a search query builder. Each type
 * has three factories. Success sets Accepted and keeps the value. Cancelled sets Cancelled with a
 * fixed message and no value. Error sets Error with the caller's message and no value.
 * DataSourceOutputParameter describes one named output parameter by its type and size.
 */
using System.Collections.Generic;
using System.Data;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Sdk.Client.Actions.DataSource
{
    public class DataSourceOutputParameter
    {
        /// <summary>
        /// Required, so an object initializer must set it; Type and Size keep their default values
        /// when left out.
        /// </summary>
        public required string Name { get; set; }
        public DataSourceParameterTypes Type { get; set; }
        public int Size { get; set; }
    }

    public class DataSourceQueryResult : ActionProviderResult<DataTable>
    {
        /// <summary>
        /// The value defaults to null, so a result built by Cancelled or Error has a null Value and
        /// callers should read it only on Accepted.
        /// </summary>
        public DataSourceQueryResult(ActionProviderResult result, DataTable? value = null, string? error_message = null)
            : base(result, value, error_message)
        {
        }

        public static DataSourceQueryResult Success(DataTable value) =>
            new DataSourceQueryResult(ActionProviderResult.Accepted, value);

        public static DataSourceQueryResult Cancelled() =>
            new DataSourceQueryResult(ActionProviderResult.Cancelled, error_message: "Operation was cancelled.");

        public static DataSourceQueryResult Error(string error_message) =>
            new DataSourceQueryResult(ActionProviderResult.Error, error_message: error_message);
    }

    public class TableColumnsResult : ActionProviderResult<IList<DataColumn>>
    {
        public TableColumnsResult(ActionProviderResult result, IList<DataColumn>? value = null, string? error_message = null)
            : base(result, value, error_message)
        {
        }

        public static TableColumnsResult Success(IList<DataColumn> value) =>
            new TableColumnsResult(ActionProviderResult.Accepted, value);

        public static TableColumnsResult Cancelled() =>
            new TableColumnsResult(ActionProviderResult.Cancelled, error_message: "Operation was cancelled.");

        public static TableColumnsResult Error(string error_message) =>
            new TableColumnsResult(ActionProviderResult.Error, error_message: error_message);
    }

    // CreateSearchQueryBuilder

    public class CreateSearchQueryBuilderResult : ActionProviderResult<ISearchQueryBuilder>
    {
        /// <summary>
        /// The same pattern as the two results above, for a search query builder that is present
        /// only on a Success result.
        /// </summary>
        public CreateSearchQueryBuilderResult(ActionProviderResult result, ISearchQueryBuilder? value = null, string? error_message = null)
            : base(result, value, error_message)
        {
        }

        public static CreateSearchQueryBuilderResult Success(ISearchQueryBuilder value) =>
            new CreateSearchQueryBuilderResult(ActionProviderResult.Accepted, value);

        public static CreateSearchQueryBuilderResult Cancelled() =>
            new CreateSearchQueryBuilderResult(ActionProviderResult.Cancelled, error_message: "Operation was cancelled.");

        public static CreateSearchQueryBuilderResult Error(string error_message) =>
            new CreateSearchQueryBuilderResult(ActionProviderResult.Error, error_message: error_message);
    }
}
