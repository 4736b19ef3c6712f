/*
 * Registers the ODBC connector, its connection settings and its actions, and acts as the
 * connection factory every action receives. Each action factory passes this instance in, so all
 * actions open connections through OpenConnection, which reads the settings, resolves placeholders
 * and opens a new connection on each call. Callers own the returned connection and must dispose
 * it. On failure they get null plus the error text. The DSN setting is filled through a browse
 * dialog built from OdbcSourcesPresenter and OdbcSourcesView.
 */
using PriraTor.Connectors.Odbc.Client.Actions;
using PriraTor.Connectors.Odbc.Data.Windows.Odbc;
using PriraTor.Connectors.Odbc.UI.Presenters;
using PriraTor.Connectors.Odbc.UI.Views;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Data.Odbc;

namespace PriraTor.Connectors.Odbc.Client;

public class Connector : IConnector, IOdbcConnectionFactory, IConnectionTestFeature
{
  public string Id { get { return "Odbc"; } }

  public string DisplayName { get { return "ODBC"; } }

  public string Description { get { return "Connector for ODBC data sources"; } }

  public string? DocumentationPath { get { return null; } }

  public ActionResult Heartbeat(IBasicContext context)
  {
    return ActionResult.Accept;
  }

  public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
  {
    // Registering the shared UI services is the only load step, and Accept is returned
    // unconditionally.
    service_collection.AddSharedUI();

    return ActionResult.Accept;
  }

  public void RegisterActions(IBasicContext context, IConnectorActions actions)
  {
    // BulkImportDocuments is registered once per interface, each with its own factory, so job and
    // routing uses get separate instances under the same description.
    actions.RegisterType<Sdk.Client.Actions.IJobImportDocuments, BulkImportDocuments>(
      () => new BulkImportDocuments(this),
      new ActionDescription(nameof(BulkImportDocuments), "Bulk Import Documents", "Bulk import files from a table."));

    actions.RegisterType<Sdk.Client.Actions.IRoutingImportDocuments, BulkImportDocuments>(
      () => new BulkImportDocuments(this),
      new ActionDescription(nameof(BulkImportDocuments), "Bulk Import Documents", "Bulk import files from a table."));

    actions.RegisterType<Sdk.Client.Actions.IDataSourceLookup, DataSourceLookup>(
      () => new DataSourceLookup(this),
      new ActionDescription(nameof(Sdk.Client.Actions.IDataSourceLookup.QueryRows), "Query Rows", null));

    actions.RegisterType<Sdk.Client.Actions.IUploadDocument, UploadDocument>(
      () => new UploadDocument(this),
      new ActionDescription(nameof(Sdk.Client.Actions.IUploadDocument.UploadDocument), "Upload Document", "Uploads document and/or metadata to an ODBC compliant database"));

  }

  /// <summary>
  /// These ids both define the settings and read them back in ReadConnectionParameters.
  /// </summary>
  private const string DATA_SOURCE = "DataSourceName";
  private const string USER_ID = "UserId";
  private const string PASSWORD = "Password";
  private const string CONNECTION_SUFFIX = "ConnectionStringSuffix";
  private const string CONNECTION_TIMEOUT = "ConnectionTimeout";

  public bool SettingDefinitions(IContext context, ISettings setting_definitions)
  {
    setting_definitions.AddBrowseSetting(DATA_SOURCE, "DSN", "The ODBC data source name.");
    setting_definitions.AddTextSetting(USER_ID, "User", "The ODBC username.");
    // The password setting uses its id as its label.
    setting_definitions.AddPasswordSetting(PASSWORD, PASSWORD, "The ODBC password.");
    setting_definitions.AddTextSetting(CONNECTION_SUFFIX, "Connection String Suffix", "Enter addition ODBC connection string settings (ie \"SUPPRESS_WARNINGS=1;\")");
    setting_definitions.AddTextSetting(CONNECTION_TIMEOUT, "Connection Timeout", "Enter the maximum time in seconds that will be allowed to establish the connection, default is 100, 0 is unlimited.", ConnectorTextBoxValidations.Integer, "100");

    setting_definitions.SettingBrowsing += OnSettingBrowsing;


    return true;
  }

  private void OnSettingBrowsing(object? sender, SettingBrowsingEventArgs e)
  {
    // The current setting value is handed to the presenter. On OK the selected name replaces it,
    // and on any other dialog result the browse is cancelled.
    var presenter = new OdbcSourcesPresenter(
      e.Context.Logger,
      e.CurrentSetting.Value);

    presenter.AttachView(new OdbcSourcesView());

    if (presenter.View.ShowDialog().GetValueOrDefault())
    {
      e.NewValue = presenter.SelectedDataSourceName;
    }
    else
    {
      e.Cancel = true;
    }
  }

  public ActionResult Unload(IBasicContext context)
  {
    return ActionResult.Accept;
  }

  private OdbcConnectionParameters ReadConnectionParameters(IContext context, ISettings connection_settings)
  {
    // Every text value goes through ReplacePlaceholders, and only the password also resolves
    // secure placeholders. A null result becomes an empty string, except Suffix, which may stay
    // null.
    var connection_parameters = new OdbcConnectionParameters
    {
      DataSource = context.ReplacePlaceholders(connection_settings[DATA_SOURCE].Value) ?? string.Empty,
      UserId = context.ReplacePlaceholders(connection_settings[USER_ID].Value) ?? string.Empty,
      Password = context.ReplacePlaceholders(connection_settings[PASSWORD].Value,
        new()
        {
          IncludeSecurePlaceholders = true
        }) ?? string.Empty,
      Suffix = context.ReplacePlaceholders(connection_settings[CONNECTION_SUFFIX].Value),
      Timeout = connection_settings[CONNECTION_TIMEOUT].ValueAsInt32()
    };

    return connection_parameters;
  }

  /// <summary>
  /// On success the second item is null. On failure it holds the exception message.
  /// </summary>
  public (OdbcConnection? connection, string? connection_string) OpenConnection(IContext context, ISettings connection_settings)
  {
    try
    {
      var connection_parameters = ReadConnectionParameters(context, connection_settings);

      // A new factory is created on every call and nothing is cached, so each caller gets its own
      // connection to dispose.
      var connection_factory = new OdbcConnectionFactory(context.Logger);

      var connection = connection_factory.Open(connection_parameters);

      return (connection, null);
    }
    catch (OdbcException ex)
    {
      // ODBC errors log only their message, while other exceptions log the full exception. Both
      // are reported to the user and never rethrown, so callers must check for a null connection.
      context.Logger.LogWarning("Opening ODBC connection failed with - {message}", ex.Message);
      context.LogUserErrorMessage("Opening ODBC connection failed. Error = {message}", ex.Message);

      return (null, ex.Message);
    }
    catch (Exception ex)
    {
      context.Logger.LogWarning(ex, "{ex}", ex);
      context.LogUserErrorMessage("Connect Exception. Error = {message}", ex.Message);

      return (null, ex.Message);
    }
  }

  /// <summary>
  /// Runs synchronously and wraps its result in a completed Task. Success returns (true, empty
  /// string), and failure returns false with the error text.
  /// </summary>
  public Task<(bool, string?)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
  {
    OdbcConnection? connection = null;

    try
    {
      (connection, var error_message) = OpenConnection(context, connection_settings);

      if (connection is null)
      {
        return Task.FromResult((false, (string?)error_message));
      }

      return Task.FromResult((true, (string?)string.Empty));
    }
    catch (OperationCanceledException)
    {
      throw;
    }
    catch (Exception ex)
    {
      return Task.FromResult((false, (string?)ex.Message));
    }
    finally
    {
      // The test only shows that the connection opens, so it is closed right away on every path.
      connection?.Dispose();
    }
  }
}
