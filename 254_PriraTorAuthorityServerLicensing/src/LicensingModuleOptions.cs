namespace PriraTor.AuthorityServer.Licensing
{
    /// <summary>
    /// Options bound for the licensing module.
    /// </summary>
    public class LicensingModuleOptions
    {
        /// <summary>
        /// Determines how many months of audit logs are stored in the database.
        /// </summary>
        public required int AuditDatabaseArchiveMonths { get; set; }
        
    }
}
