using Microsoft.Extensions.Logging;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace PriraTor.Core.Common
{
    public class PriraTorMutexQuery
    {
        private readonly ILogger _logger;

        public PriraTorMutexQuery(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Determines if a mutex exists on the system, based on its name.
        /// </summary>
        /// <param name="name">Name of the mutex to open.</param>
        /// <returns>True if the named mutex exists, or False if it does not exist.</returns>
        public bool Exists(string name)
        {
            // Try to open the existing mutex.
            Mutex? mutex = null;
            try
            {
                return Mutex.TryOpenExisting(name, out mutex);
            }
            catch (UnauthorizedAccessException)
            {
                // Indicates mutex exists but is accessible only to user accounts with elevated privileges
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}",ex);
                return false;
            }
            finally
            {
                // Close any handle that might have been returned...
                if (mutex != null) mutex.Dispose();
            }
        }
    }
}
