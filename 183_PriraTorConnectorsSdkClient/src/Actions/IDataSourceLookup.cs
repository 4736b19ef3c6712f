using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Sdk.Client.Actions
{
    /// <summary>
    /// Provides a standardised interface for configuring a Data Source Lookup.
    /// </summary>
    public interface IDataSourceLookup : IActionProvider
    {
        /// <summary>
        /// Returns the columns of one table, used when configuring a lookup against that data
        /// source.
        /// </summary>
        Task<DataSource.TableColumnsResult> GetTableColumnsAsync( IContext context, ISettings connection_settings, ISettings lookup_settings, string table_name, CancellationToken cancellation_token );

        /// <summary>
        /// Supplies the quoting and row-limiting rules a lookup query must follow for this data
        /// source.
        /// </summary>
        Task<DataSource.CreateSearchQueryBuilderResult> CreateSearchQueryBuilderAsync( IContext context, ISettings connection_settings, ISettings lookup_settings, CancellationToken cancellation_token );

        /// <summary>
        /// Runs the configured lookup query; current_value is the value being looked up and
        /// output_parameter selects what is returned.
        /// </summary>
        /// <summary>
        /// The name the ODBC connector (218) registers its lookup action under.
        /// </summary>
        const string QueryRows = nameof(QueryRows);

        Task<DataSource.DataSourceQueryResult> ExecuteLookupAsync( IContext context, ISettings connection_settings, ISettings lookup_settings, string current_value, string query, DataSource.DataSourceOutputParameter output_parameter, CancellationToken cancellation_token );
    }
}
