/*
 * Reports whether the file storage database is reachable, what kind of connection it uses and
 * where it lives. A failure to reach it becomes an "Offline" status carrying the exception message
 * rather than an error response.
 */
using PriraTor.WebApps.Administration.API.Models.Authentication;
using PriraTor.WebApps.Administration.API.Requests.Pages;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using MediatR;
using Microsoft.Data.Sqlite;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.API.Requests.Handlers
{
    public class GetDatabaseStatusHandler : IRequestHandler<GetDatabaseStatusRequest, GetDatabaseStatusModel>
    {
        private FileStorageContext _fileStorageContext;

        public GetDatabaseStatusHandler(FileStorageContext fileStorageContext)
        {
            _fileStorageContext = fileStorageContext;
        }

        public async Task<GetDatabaseStatusModel> Handle(GetDatabaseStatusRequest request, CancellationToken cancellationToken)
        {
            var responseModel = new GetDatabaseStatusModel();
            var connected = false;

            try
            {
                // EF Core's EnsureCreatedAsync creates the database and its schema if they are
                // absent. A status check can therefore create them. Any exception, including
                // cancellation, is caught below.
                await _fileStorageContext.Database.EnsureCreatedAsync(cancellationToken);
                connected = true;
            }
            catch (Exception e)
            {
                connected = false;
                responseModel.Error = e.Message;
            }


            if (connected)
            {
                responseModel.Status = "Online";
            }
            else
            {
                responseModel.Status = "Offline";
            }


            // The connection class name, for example "SqlConnection" or "SqliteConnection".
            responseModel.DatabaseType = _fileStorageContext.Database.GetDbConnection().GetType().Name;

            if (_fileStorageContext.Database.GetDbConnection() is SqlConnection)
            {
                responseModel.Location = _fileStorageContext.Database.GetDbConnection().DataSource;
            }
            else
            {
                // Any connection that is not a SqlConnection is labelled as SQLite.
                responseModel.Location = $"SQLite Database";
            }
            
            
            return responseModel;
        }
    }
}
