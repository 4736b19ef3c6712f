/*
 * Static entry points to the records manager SDK: one-time initialisation of the SDK application,
 * listing the databases on a workgroup server, and creating clients. GetDatabases parses the
 * server URL, asks the SDK for the database ids on that host and port, then connects to each
 * database in turn to read its readable name. Errors are returned as FluentResults failures rather
 * than thrown.
 */
using PriraTor.Connectors.TrimNet.Library;
using Microsoft.Extensions.Logging;
using TRIM.SDK;

namespace PriraTor.Connectors.TrimNet.NetClient
{
    public static class RecordsManagerService
    {
        public static void EnsureInitalised(bool has_user_interface)
        {
            // Initialize runs only once per process. The UI flag is written only when it differs
            // from the requested value.
            if (!TrimApplicationBase.HasBeenInitialized)
            {
                TrimApplicationBase.Initialize();
            }

            // to toggle UI
            if (TrimApplication.HasUserInterface != has_user_interface)
            {
                TrimApplication.HasUserInterface = has_user_interface;
            }
        }

        /// <summary>
        /// Retrieve databases from TRIM workgroup server.
        /// </summary>
        /// <param name="workgroup_server_url">[TRIM Workgroup Server URL]</param>
        public static FluentResults.Result<IEnumerable<DatabaseInfo>> GetDatabases(ILogger logger, string workgroup_server_url)
        {
            try
            {
                var (_, host, port) = WorkgroupServerUrlParser.Parse(workgroup_server_url);

                logger.LogDebug("Getting database names: Host='{Host}' Port={Port}", host, port);

                StringArray db_ids = TrimApplication.GetDatabaseIds(host, port);

                var result = new List<DatabaseInfo>();
                foreach (string db_id in db_ids)
                {
                    logger.LogDebug("Database id = {DatabaseId}", db_id);

                    FluentResults.Result<string> name_result = GetDatabaseName(workgroup_server_url, db_id, logger);
                    // A failed name lookup does not fail the listing; the id is used as the name
                    // instead.
                    result.Add(new DatabaseInfo { Id = db_id, Name = name_result.IsSuccess ? name_result.Value : db_id });
                }

                return FluentResults.Result.Ok((IEnumerable<DatabaseInfo>)result);
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex.Message);
                // Any other failure, such as a port that int.Parse rejects or an SDK error while
                // listing ids, fails the whole result.
                return FluentResults.Result.Fail(new FluentResults.ExceptionalError(ex));
            }
        }

        private static FluentResults.Result<string> GetDatabaseName(string workgroup_server_url, string database_id, ILogger logger)
        {
            try
            {
                // Each id gets its own connection, so listing N databases opens N connections one
                // after another. The finally block disconnects even when reading Name throws, and
                // the using block then disposes the database.
                using (var db = new Database { Id = database_id, WorkgroupServerURL = workgroup_server_url })
                {
                    // WARNING: Calling db.Connect() is required to ensure that the Database.Name property returns the human readable name and not the unique identifier (UUID).
                    db.Connect();
                    try
                    {
                        return db.Name;
                    }
                    finally
                    {
                        db.Disconnect();
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogWarning("Get name of database id {DatabaseId} failed. Ex={Exception}", database_id, ex);

                // The error converts implicitly into a failed Result<string>, just as db.Name
                // converts into a successful one.
                return new FluentResults.ExceptionalError(ex);
            }
        }

        public static RecordsManagerClient CreateClient(ILogger logger)
        {
            return new RecordsManagerClient(logger);
        }
    }
}
