using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System.Data.OleDb;


namespace PriraTor.Data.Windows.OleDb;

/// <summary>
/// Opens Access database files through OleDb, choosing the provider by process bitness.
/// </summary>
public class AccessDbConnectionFactory
{
    const string JET_OLEDB_4_PROVIDER = "Microsoft.Jet.OLEDB.4.0";
    const string ACE_OLEDB_12_PROVIDER = "Microsoft.ACE.OLEDB.12.0";
    private readonly ILogger _logger;

    /// <summary>
    /// Initializes a new instance of AccessDbConnectionFactory
    /// </summary>
    /// <param name="logger"></param>
    public AccessDbConnectionFactory(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Initializes a new instance of AccessDbConnectionFactory
    /// </summary>
    public AccessDbConnectionFactory() 
        : this(NullLogger.Instance)
    {
    }

    /// <summary>
    /// Opens a connection but does not throw an error
    /// </summary>
    /// <param name="database_path"></param>
    /// <returns></returns>
    public OleDbConnection? OpenNoThrow(string database_path)
    {
        try
        {
            return Open(database_path);
        }
        catch (Exception ex)
        {
            // Any failure, including a missing provider or a bad path, is logged and turned into a
            // null connection.
            _logger.LogError(ex, ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Opens an access database connection
    /// </summary>
    /// <param name="database_path"></param>
    /// <returns></returns>
    public OleDbConnection Open(string database_path)
    {
        // A 64-bit process gets the ACE 12 provider and a 32-bit one gets Jet 4, so the provider
        // follows process bitness.
        var provider_name = System.Environment.Is64BitProcess ? ACE_OLEDB_12_PROVIDER : JET_OLEDB_4_PROVIDER;

        var connection = new OleDbConnection($"Provider={provider_name}; Data Source={database_path}");

        // The connection is returned already open and the caller owns and disposes it.
        connection.Open();
        return connection;
    }
}
