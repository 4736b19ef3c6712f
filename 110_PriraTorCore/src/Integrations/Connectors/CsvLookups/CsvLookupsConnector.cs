/*
 * Exposes CSV-backed lookups as a connector whose registered actions all share one lookups
 * provider. DataSourceLookup loads the lookups at the start of every operation. It then discovers
 * table columns, runs read queries, or runs modification queries against the backing database.
 * Modifications lock the tables named in the query and save each of them only after the statement
 * succeeds. DataSourceSearchQueryBuilder quotes names for the same backing database and picks the
 * row-limiting keyword from the backing's concrete type.
 */
using System.Data;
using PriraTor.Core.Data;
using PriraTor.Data;
using PriraTor.Data.CsvDb;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.DataSource;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations.Connectors.CsvLookups;

/// <summary>
/// Heartbeat, Load, Unload and SettingDefinitions do no work and always report success, so action
/// registration is the connector's only behavior.
/// </summary>
public class CsvLookupsConnector : PriraTor.Connectors.Sdk.Client.IConnector
{
		/// <summary>
		/// Set once by the constructor and handed to every action the registration factories build,
		/// so all actions work on the same lookups object.
		/// </summary>
		private readonly ICsvLookupsProvider _lookupsProvider;

		public CsvLookupsConnector(
				ICsvLookupsProvider lookups_provider
		)
		{
				_lookupsProvider = lookups_provider;
		}
		
		public string Id => "CsvLookups";
		public string DisplayName => "KFI Lookups";
		public string Description => "Provider data source functionality for KFI Lookups";
		public string DocumentationPath => string.Empty;
		
		ActionResult IConnector.Heartbeat(IBasicContext context)
		{
				return ActionResult.Success;
		}

		ActionResult IConnector.Load(IBasicContext context, IServiceCollection service_collection)
		{
				return ActionResult.Success;
		}

		ActionResult IConnector.Unload(IBasicContext context)
		{
				return ActionResult.Success;
		}
		
		bool IConnector.SettingDefinitions(IContext context, ISettings setting_definitions)
		{
				return true;
		}
		
		void IConnector.RegisterActions(IBasicContext context, IConnectorActions actions)
		{
				// Each factory call builds a new action object, but every one of them receives
				// this connector's provider rather than a copy.
				actions.RegisterType<IDataSourceLookup, DataSourceLookup>(
						() => new DataSourceLookup(_lookupsProvider),
						new("QueryRows", "Query Rows"));

				actions.RegisterType<IUploadDocument, UploadDocument>(
						() => new UploadDocument(_lookupsProvider),
						new("UploadDocument", "Upload Document",
								"Uploads document and/or metadata to an ODBC compliant database"));
		}
}

internal class DataSourceLookup : IDataSourceLookup
{
		private readonly ICsvLookupsProvider _lookupsProvider;

		public DataSourceLookup(ICsvLookupsProvider lookups_provider)
		{
				_lookupsProvider = lookups_provider;
		}
		
		public bool SettingDefinitions(IContext context, ISettings setting_definitions)
		{
				return true;
		}

		public Task<TableColumnsResult> GetTableColumnsAsync(IContext context, ISettings connection_settings, ISettings lookup_settings, string table_name,
				CancellationToken cancellation_token)
		{
				return Task.FromResult(GetTableColumnsCore(context, connection_settings, table_name));
		}

		private TableColumnsResult GetTableColumnsCore(IContext context, ISettings connection_settings, string table_name)
		{
				try
				{
						// A false result from Load ends the call with an error result before the
						// backing database is touched.
						if (_lookupsProvider.Lookups.Load() == false)
						{
								return TableColumnsResult.Error("Failed to open lookups");
						}

						var backing_database = _lookupsProvider.Lookups.BackingDatabase;
						
						try
						{
								// Formats the user-supplied name for the backing database; if a
								// date-keyword exception is thrown, it is logged and the name is
								// used exactly as given.
								table_name = new SqlNameFormatter(context.Logger).FormatUserSqlObjectName(backing_database.SqlIdentifierFormatter,
										backing_database.Connection, table_name);
						}
						catch (SqlDateKeywordException ske)
						{
								new PriraTor.Data.Windows.SqlDateLogging(context.Logger).LogKeywordException(backing_database.Connection, ske);
						}
						
						// The condition 0 = 1 matches no row, so only the schema comes back; for
						// example, a table with columns Code and Label yields those two
						// DataColumns and no data.
						using var result = backing_database.ExecuteQuery("select * from " + table_name + " where 0 = 1");

						if (result.Succeeded)
						{
								return TableColumnsResult.Success(result.DataTable.Columns.Cast<DataColumn>().ToArray());
						}

						return TableColumnsResult.Error(result.ErrorMessage ?? string.Empty);
				}
				catch (Exception e)
				{
						// Any exception, including one from Load, is logged and turned into an
						// error result carrying its message.
						context.Logger.LogError("{ex}", e);
						return TableColumnsResult.Error(e.Message);
				}
		}

		public Task<CreateSearchQueryBuilderResult> CreateSearchQueryBuilderAsync(IContext context, ISettings connection_settings,
				ISettings lookup_settings, CancellationToken cancellation_token)
		{
				return Task.FromResult(CreateSearchQueryBuilderCore(context, connection_settings));
		}

		private CreateSearchQueryBuilderResult CreateSearchQueryBuilderCore(IContext context, ISettings connection_settings)
		{
				// Unlike the other operations, this method has no try/catch, so an exception from
				// Load reaches the caller.
				if (_lookupsProvider.Lookups.Load() == false)
				{
						return CreateSearchQueryBuilderResult.Error("Failed to open lookups");
				}

				return CreateSearchQueryBuilderResult.Success(new DataSourceSearchQueryBuilder(context.Logger,
						_lookupsProvider.Lookups.BackingDatabase));
		}
		
		public Task<DataSourceQueryResult> ExecuteLookupAsync(IContext context, ISettings connection_settings, ISettings lookup_settings,
				string current_value, string query, DataSourceOutputParameter output_parameter, CancellationToken cancellation_token)
		{
				return Task.FromResult(ExecuteLookupCore(context, connection_settings, lookup_settings, current_value, query, output_parameter));
		}

		private DataSourceQueryResult ExecuteLookupCore(IContext context, ISettings connection_settings, ISettings lookup_settings,
				string current_value, string query, DataSourceOutputParameter output_parameter)
		{
				try
				{
						if (_lookupsProvider.Lookups.Load() == false)
						{
								return DataSourceQueryResult.Error("Failed to open lookups");
						}

						// A case-insensitive prefix match picks the modification path, so "update
						// Colors set ..." counts as a modification; every other query text is run
						// as a read.
						if (new[] {"INSERT INTO", "UPDATE", "DELETE FROM"}.Any(command => query.StartsWith(command, StringComparison.InvariantCultureIgnoreCase)))
						{
								// The table names parsed from the query text decide both which
								// lookups are locked and which ones are saved afterwards.
								var table_names = _lookupsProvider.Lookups.ExtractTableNamesFromQuery(query).ToArray() ?? [];

								// The lock is held across both the statement and the saves, and is
								// released when the using block ends.
								using (_lookupsProvider.Lookups.LockTables(table_names))
								{
										var result = _lookupsProvider.Lookups.BackingDatabase.ExecuteNonQuery(query);

										if (result.Succeeded)
										{
												foreach (var table in table_names)
												{
														context.Logger.LogInformation($"Saving changes to lookup '{table}'");
														// Saves run only after the statement succeeds, so a
														// failed modification leaves every lookup unsaved.
														_lookupsProvider.Lookups.Save(table);
												}
												// Returns a one-row table whose single OriginalValue
												// column holds current_value, not the affected rows;
												// for example, current_value "RED" gives one row
												// containing "RED".
												return DataSourceQueryResult.Success(CreateValidValueTable(current_value));
										}
										else
										{
                            // The error text carries both the database message and the full query.
                            return DataSourceQueryResult.Error($"Unable to run lookup modification - {result.ErrorMessage} - {query}");
                        }
								}
						}
						else
						{
								return MapDbQueryResultToDataSourceQueryResult(_lookupsProvider.Lookups.BackingDatabase.ExecuteQuery(query));
						}
				}
				catch (Exception e)
				{
						context.Logger.LogError("{ex}", e);
						return DataSourceQueryResult.Error(e.Message);
				}
		}
		
		/// <summary>
		/// A null error message from the database result becomes an empty string.
		/// </summary>
		private static DataSourceQueryResult MapDbQueryResultToDataSourceQueryResult(PriraTor.Data.DbQueryResult db_result)
		{
				if (db_result.Succeeded)
				{
						return DataSourceQueryResult.Success(db_result.DataTable);
				}

				return DataSourceQueryResult.Error(db_result.ErrorMessage ?? string.Empty);
		}

		private static DataTable CreateValidValueTable(string value)
		{
				var valid_value_table = new DataTable();

				valid_value_table.Columns.Add("OriginalValue", typeof(string));
				
				valid_value_table.Rows.Add(value);
				
				return valid_value_table;
		}
}

internal class DataSourceSearchQueryBuilder : ISearchQueryBuilder
{
		private readonly ILogger _logger;
		private readonly CsvDatabaseBacking _csvDatabase;
		
		public DataSourceSearchQueryBuilder(ILogger logger, CsvDatabaseBacking csv_database)
		{
				_logger = logger;
				_csvDatabase = csv_database;
		}
		
		/// <summary>
		/// Columns go through FormatSqlObjectName, while tables use FormatUserSqlObjectName; on a
		/// date-keyword exception, the name is logged and returned unquoted.
		/// </summary>
		public string QuoteColumnName(string column_name)
		{
				try
				{
						return new SqlNameFormatter(_logger).FormatSqlObjectName(_csvDatabase.SqlIdentifierFormatter,
								_csvDatabase.Connection, column_name);
				}
				catch (SqlDateKeywordException ske)
				{
						new PriraTor.Data.Windows.SqlDateLogging(_logger).LogKeywordException(_csvDatabase.Connection, ske);
						return column_name;
				}
		}

		public string QuoteTableName(string table_name)
		{
				try
				{
						return new SqlNameFormatter(_logger).FormatUserSqlObjectName(_csvDatabase.SqlIdentifierFormatter,
								_csvDatabase.Connection, table_name);
				}
				catch (SqlDateKeywordException ske)
				{
						new PriraTor.Data.Windows.SqlDateLogging(_logger).LogKeywordException(_csvDatabase.Connection, ske);
				}
				return table_name;
		}

		/// <summary>
		/// The SQLite-translated backing gets Limit, and every other backing type gets Top.
		/// </summary>
		public RowLimitingKeywords RowLimitingKeyword => _csvDatabase switch
		{
				PriraTor.Data.CsvDb.Sqlite.CsvDatabaseTranslatedSqliteBacking => RowLimitingKeywords.Limit,
				_ => RowLimitingKeywords.Top,
		};
}
