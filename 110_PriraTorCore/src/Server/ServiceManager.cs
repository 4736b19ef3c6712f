/*
 * Controls Windows services through the Service Control Manager. Start, Stop and Restart use
 * ServiceController and only log their errors, so callers learn nothing of a failure or timeout.
 * The other static helpers each open their own manager in a using block, open or create a
 * ServiceWrapper over its handle with just the rights they need, and dispose both before
 * returning. An instance owns one manager handle, which is closed once by Dispose or by the
 * finalizer.
 */
using System;
using System.ServiceProcess;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Interop;
using static PriraTor.Core.Interop.NativeMethods;

namespace PriraTor.Core.Server
{
    internal class ServiceManager : IDisposable
    {
        /// <summary>
        /// Null machine and database names open the local machine's default database. A failed open
        /// only logs a warning; the instance still works with a zero handle, so callers check
        /// HasHandle.
        /// </summary>
        public ServiceManager(ILogger logger, ServiceManagerRights rights = ServiceManagerRights.Connect)
        {
            _logger = logger;
            _serviceManagerHandle = UnsafeNativeMethods.OpenSCManager(null, null, rights);
            if (_serviceManagerHandle == IntPtr.Zero)
                logger.LogWarning("Failed to open service manager handle");
        }

        public bool HasHandle => _serviceManagerHandle != IntPtr.Zero;

        #region SERVICE CONTROL

        /// <summary>
        /// Does nothing when the service already runs; when the service is start-pending it skips
        /// Start and only waits. A timeout or an unknown service name throws inside the try and is
        /// only logged.
        /// </summary>
        public static void Start(string name, ILogger logger, int timeout_ms = 10000)
        {
            try
            {
                var controller = new ServiceController(name);
                if (controller.Status != ServiceControllerStatus.Running)
                {
                    if (controller.Status != ServiceControllerStatus.StartPending)
                    {
                        controller.Start();
                    }

                    var service_timeout = TimeSpan.FromMilliseconds(timeout_ms);
                    controller.WaitForStatus(ServiceControllerStatus.Running, service_timeout);
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Mirrors Start for the stopped state: a stop-pending service is only waited on, and
        /// errors, timeouts included, are logged, not thrown.
        /// </summary>
        public static void Stop(string name, ILogger logger, int timeout_ms = 10000)
        {
            try
            {
                var controller = new ServiceController(name);
                if (controller.Status != ServiceControllerStatus.Stopped)
                {
                    if (controller.Status != ServiceControllerStatus.StopPending)
                    {
                        controller.Stop();
                    }

                    var service_timeout = TimeSpan.FromMilliseconds(timeout_ms);
                    controller.WaitForStatus(ServiceControllerStatus.Stopped, service_timeout);
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Stop and start share one time budget of timeout_ms rather than getting one each.
        /// </summary>
        public static void Restart(string name, ILogger logger, int timeout_ms = 15000)
        {
            try
            {
                var controller = new ServiceController(name);

                var tickCount = System.Environment.TickCount;

                if (controller.Status != ServiceControllerStatus.Stopped)
                {
                    if (controller.Status != ServiceControllerStatus.StopPending)
                    {
                        controller.Stop();
                    }

                    var service_timeout = TimeSpan.FromMilliseconds(timeout_ms);
                    controller.WaitForStatus(ServiceControllerStatus.Stopped, service_timeout);
                }

                // System.Environment.TickCount is an int, and subtracting two ticks still gives the right
                // elapsed time across its wraparound.
                var current_timeout = System.Environment.TickCount - tickCount;
                // The part of the budget left after stopping goes to the start wait: with the
                // default 15000 ms and a stop taking 6000 ms, the start may wait 9000 ms.
                var remaining_timeout = timeout_ms - current_timeout;

                if (controller.Status != ServiceControllerStatus.Running)
                {
                    if (controller.Status != ServiceControllerStatus.StartPending)
                    {
                        controller.Start();
                    }

                    var remaining_service_timeout = TimeSpan.FromMilliseconds(remaining_timeout);
                    controller.WaitForStatus(ServiceControllerStatus.Running, remaining_service_timeout);
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
        }

        #endregion SERVICE CONTROL

        #region SCM

        public ServiceWrapper OpenService(string name, ServiceRights desired_access)
        {
            // The wrapper borrows this manager's handle, which Dispose closes, so each wrapper
            // must be disposed first, as the nested using blocks here do.
            return new ServiceWrapper(_serviceManagerHandle, name, desired_access, false, _logger);
        }

        public ServiceWrapper OpenExistingService(string name, ServiceRights desired_access)
        {
            return new ServiceWrapper(_serviceManagerHandle, name, desired_access, true, _logger);
        }

        /// <summary>
        /// The defaults register an own-process service that starts automatically with normal error
        /// handling, opened with rights to query and start it.
        /// </summary>
        public ServiceWrapper CreateService(
            string service_name, string display_name, string executable_path,
            ServiceRights desired_access = ServiceRights.QueryStatus | ServiceRights.Start,
            int service_type = NativeMethods.SERVICE_WIN32_OWN_PROCESS,
            ServiceBootFlag start_type = ServiceBootFlag.AutoStart,
            ServiceError error_control = ServiceError.Normal,
            string order_group = null,
            IntPtr tag_id = default(IntPtr),
            string dependencies = null,
            string user = null,
            string password = null)
        {
            return ServiceWrapper.CreateNew(_serviceManagerHandle, service_name, display_name, executable_path, desired_access,
                service_type, start_type, error_control, order_group, tag_id, dependencies, user, password, _logger);
        }

        public static bool Uninstall(string name, ILogger logger)
        {
            // Stops first; a stop failure is only logged, so deletion is still attempted, and the
            // result is whatever Delete returns.
            Stop(name, logger);
            using (var scm = new ServiceManager(logger, ServiceManagerRights.Connect))
                {
                using (var service = scm.OpenExistingService(name, ServiceRights.QueryStatus | ServiceRights.Stop | ServiceRights.StandardRightsRequired))
                {
                    return service.Delete();
                }
            }
        }

        public static bool IsInstalled(string name, ILogger logger)
        {
            using (var scm = new ServiceManager(logger, ServiceManagerRights.Connect))
            {
                using (var service = scm.OpenService(name, ServiceRights.QueryStatus))
                {
                    // Installation is judged only by whether opening the service for status
                    // queries yields a handle.
                    return service.HasHandle;
                }
            }
        }

        public static bool Install(string service_name, string display_name, string description, string executable_path, ILogger logger)
        {
            using (var scm = new ServiceManager(logger, ServiceManagerRights.Connect | ServiceManagerRights.CreateService))
            {
                using (var service = scm.OpenService(service_name, ServiceRights.QueryStatus))
                {
                    // The service open above runs even when the manager handle is zero; this check
                    // decides the result before that wrapper's handle is looked at.
                    if (!scm.HasHandle)
                        return false;

                    // already registered
                    if (service.HasHandle)
                        return true;

                    // Only reached for a new service; an existing one keeps its display name, path
                    // and description above, which Update changes.
                    using (var new_service = scm.CreateService(service_name, display_name, executable_path, ServiceRights.ChangeConfig | ServiceRights.QueryStatus | ServiceRights.Start))
                    {
                        // Success needs a handle for the new service and, only when a description
                        // is given, a successful description update; an empty description is
                        // skipped.
                        return new_service.HasHandle
                            && (string.IsNullOrEmpty(description) || new_service.UpdateDescription(description));
                    }
                }
            }
        }

        public static bool Update(string service_name, string display_name, string description, string executable_path, ILogger logger)
        {
            logger.LogInformation("Updating settings for existing service '" + service_name + "'");

            using (var scm = new ServiceManager(logger, ServiceManagerRights.Connect | ServiceManagerRights.CreateService))
            {
                using (var service = scm.OpenService(service_name, ServiceRights.ChangeConfig | ServiceRights.QueryStatus))
                {
                    if (!scm.HasHandle)
                        return false;

                    if (service.HasHandle)
                    {
                        // Unlike Install, an empty description is passed on here; only null skips
                        // the update.
                        return service.Update(display_name, executable_path)
                            // for backwards compatibility, don't clear the description 
                            && (description == null || service.UpdateDescription(description));
                    }

                    logger.LogWarning("Updating settings for existing service '" + service_name + "' failed - service does not exist");
                    return false;
                }
            }
        }

        /// <summary>
        /// Opens with ChangeConfig and fails with a warning when the service is missing; the log
        /// text is the same as Update's.
        /// </summary>
        public static bool UpdateDescription(string service_name, string description, ILogger logger)
        {
            logger.LogInformation("Updating settings for existing service '" + service_name + "'");

            using (var scm = new ServiceManager(logger, ServiceManagerRights.Connect | ServiceManagerRights.CreateService))
            {
                using (var service = scm.OpenService(service_name, ServiceRights.ChangeConfig | ServiceRights.QueryStatus))
                {
                    if (!scm.HasHandle)
                        return false;

                    if (service.HasHandle)
                    {
                        return service.UpdateDescription(description);
                    }

                    logger.LogWarning("Updating settings for existing service '" + service_name + "' failed - service does not exist");
                    return false;
                }
            }
        }

        /// <summary>
        /// Opens with query rights only and returns the wrapper's raw SERVICE_STATUS structure;
        /// GetServiceState below keeps just its current-state field.
        /// </summary>
        public static SERVICE_STATUS GetServiceStatus(string name, ILogger logger)
        {
            using (var scm = new ServiceManager(logger, ServiceManagerRights.Connect))
            {
                using (var service = scm.OpenExistingService(name, ServiceRights.QueryStatus))
                {
                    return service.GetStatus();
                }
            }
        }

        public static ServiceState GetServiceState(string name, ILogger logger)
        {
            return GetServiceStatus(name, logger).dwCurrentState;
        }

        #endregion SCM

        #region OBJECT DESTRUCTION

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a repeated Dispose a no-op. The same release runs for both the
            // disposing and finalizer paths, since only the unmanaged handle is freed.
            if (!_isDisposed)
            {
                if (HasHandle)
                {
                    UnsafeNativeMethods.CloseServiceHandle(_serviceManagerHandle);
                    // Zeroing the handle also makes HasHandle false for later callers.
                    _serviceManagerHandle = IntPtr.Zero;
                }

                _isDisposed = true;
            }
        }

        ~ServiceManager()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // The handle is already closed, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        #endregion OBJECT DESTRUCTION

        private ILogger _logger;
        private bool _isDisposed = false;
        private IntPtr _serviceManagerHandle = IntPtr.Zero;
    }
}
