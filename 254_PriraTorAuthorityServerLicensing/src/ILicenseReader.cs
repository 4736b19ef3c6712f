namespace PriraTor.AuthorityServer.Licensing
{
    /// <summary>
    /// Reads a license string and works out the number of concurrent licenses is available
    /// </summary>
    public interface ILicenseReader
    {
        /// <summary>
        /// Gets the concurrent limit.
        /// </summary>
        /// <param name="license_text">The license text from the license file.</param>
        /// <returns></returns>
        public int GetConcurrentLimit(string license_text);
    }
}
