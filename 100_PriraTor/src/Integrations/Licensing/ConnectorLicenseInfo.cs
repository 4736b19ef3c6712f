namespace PriraTor.Integrations.Licensing
{
    /// <summary>
    /// What the application licence allows one connector to do (filled by the core's licence query).
    /// </summary>
    public sealed class ConnectorLicenseInfo
    {
        public bool IsLicensed { get; init; }
        public bool LicensedForBulkImport { get; init; }
        public bool LicensedForDataSourceLookup { get; init; }
        public bool LicensedForKfi { get; init; }
        public bool LicensedForOutput { get; init; }
        public bool LicensedForRouting { get; init; }
        public bool LicensedForUpload { get; init; }
    }
}
