/*
 * Produces usable connection strings and password lists from cached settings. Stored connection
 * strings and password values are decrypted with the injected helper. GetConnectionString runs the
 * decrypted text through a filter built from the caller's builder plus the decrypted passwords. It
 * then takes the passwords member back out of that builder before returning.
 */
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;

namespace PriraTor.WebApps.Util.Query.ConnectionStringService
{
    public class ConnectionStringService : IConnectionStringService
    {
        private readonly SettingsManager _settingsManager;
        private readonly IEncryptionHelper _encryptionHelper;
        
        public ConnectionStringService(SettingsManager settingsManager, IEncryptionHelper encryptionHelper)
        {
            _settingsManager = settingsManager;
            _encryptionHelper = encryptionHelper;
        }
        
        /// <summary>
        /// Skips stores whose Value is null or empty, then decrypts each remaining value on every
        /// call and pairs it with the store name; no qualifying stores gives an empty list.
        /// </summary>
        public List<FilterPrimitive<string>> GetPasswords()
        {
            return _settingsManager.Cached.ConnectionPasswordStores
                .Where(p => !string.IsNullOrEmpty(p.Value))
                .Select(y => new FilterPrimitive<string>(y.Name, _encryptionHelper.Decrypt(y.Value))).ToList();
        }
        
        public async Task<FilterHelper> BuildFilterContext()
        {
            return new FilterHelper(new FilterContextBuilderFactory().Default()
                .AddGlobalPlaceholders(_settingsManager)
                .AddPasswords(GetPasswords()).Build());
        }
        
        public async Task<string> GetConnectionString(Guid? DataSourceId, FilterContextBuilder filterBuilder)
        {
            // An unknown id or an empty stored string leads to an early empty-string return,
            // before filterBuilder is touched.
            var dataSource = _settingsManager.Cached.ConnectionDataSources.Where(y => y.Id == DataSourceId).FirstOrDefault();

            string? connectionString = "";
            
            if (dataSource is not null && !string.IsNullOrEmpty(dataSource.ConnectionString))
            {
                connectionString = _encryptionHelper.Decrypt(dataSource.ConnectionString);
            }
            else
            {
                return "";
            }
            
            // The passwords are added to the caller's builder itself, not a copy, which is why the
            // finally below has to take them out again.
            var queryFilter = new FilterHelper(filterBuilder.AddPasswords(this.GetPasswords()).Build());

            try
            {
                return await queryFilter.Process(connectionString);
            }
            finally
            {
                // Runs even when Process throws, so the builder the caller keeps using no longer
                // carries the passwords member afterwards.
                filterBuilder.TryRemoveMember("passwords");
            }
        }
    }
}
