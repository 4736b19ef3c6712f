using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.AuthorityServer.Licensing.Database
{
    /// <summary>
    /// Repository interface to query License Connection Request data
    /// </summary>
    public interface IAuditRepository
    {
        /// <summary>
        /// Gets all license connect requests.
        /// </summary>
        /// <returns></returns>
        IList<LicenseRequestLog> GetAll();

        /// <summary>
        /// Gets the license connect requests by date range.
        /// </summary>
        /// <param name="start_date">The start date.</param>
        /// <param name="end_date">The end date.</param>
        /// <returns></returns>
        IList<LicenseRequestLog> GetByDateRange(DateTime start_date, DateTime end_date);

        /// <summary>
        /// Gets aggregated counts of all license files for the specified date range.
        /// </summary>
        /// <param name="start_date">The start date.</param>
        /// <param name="end_date">The end date.</param>
        /// <returns></returns>
        IList<PriraTor.AuthorityServer.Database.Entities.LicenseLogStatistics> GetLicenseLogStatistics(DateTime start_date, DateTime end_date);

        /// <summary>
        /// Gets all changes in the license log status by date range.
        /// </summary>
        /// <param name="license_file_name">The filename of the license file.</param>
        /// <param name="start_date">The start date.</param>
        /// <param name="end_date">The end date.</param>
        /// <returns></returns>
        IList<LicenseRequestLog> GetLicenseConnectionStateChanges(string license_file_name, DateTime start_date, DateTime end_date);

        /// <summary>
        /// Gets all connection requests that were not granted.
        /// </summary>
        /// <param name="start_date">The start date.</param>
        /// <param name="end_date">The end date.</param>
        /// <returns></returns>
        IList<LicenseRequestLog> GetFailedConnections(DateTime start_date, DateTime end_date);

        /// <summary>
        /// Adds the connect request.
        /// </summary>
        /// <param name="request_log">The client details.</param>
        /// <returns></returns>
        bool AddLicenseRequestLog(LicenseRequestLog request_log);

        /// <summary>
        /// Deletes all records on or before the specified date.
        /// </summary>
        /// <param name="cutoff_date">The cutoff date.</param>
        void DeleteExpiredRecords(DateTime cutoff_date);

        /// <summary>
        /// Gets the size of the database in bytes
        /// </summary>
        /// <returns></returns>
        int GetDatabaseSizeInBytes();
    }
}
