/*
 * Enforces single running instances with named system-wide mutexes. PriraTorMutex wraps one mutex
 * whose name starts with Global\, which puts it in the global kernel namespace shared by all
 * sessions. Acquire waits for ownership, and Locked records the result. PriraTorMutexFactory
 * chooses which mutexes a process should hold from the execution mode, the license type and the
 * routing mode. It builds their names from the service name, the user name and the instance
 * number.
 */
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using PriraTor.Core.StartupAndExit;

namespace PriraTor.Core.Common
{
    public class PriraTorMutex : IDisposable
    {
        private Mutex? _mutex;
        private bool _isDisposed;

        public string Name { get; }
        public string AdditionalName { get; }
        public bool Locked { get; private set; }

        public PriraTorMutex(string additional_name)
        {
            AdditionalName = additional_name;
            // For example, the additional name Client_2 gives Global\PriraTor_Highlander_Client_2.
            Name = "Global\\PriraTor_Highlander_" + additional_name;

        }

        public bool Acquire(int milliseconds_timeout = 2500)
        {
            // Releases any handle left from an earlier call first, so repeated Acquire calls do
            // not leak handles.
            Close();

            // Grants Everyone full control so processes running under other accounts can open the
            // same mutex.
            var securityIdentifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            var allowEveryoneRule =  new MutexAccessRule(securityIdentifier, MutexRights.FullControl, AccessControlType.Allow);
            var securitySettings = new MutexSecurity();
            securitySettings.AddAccessRule(allowEveryoneRule);

            _mutex = MutexAcl.Create(initiallyOwned: false, name: Name, out bool _, securitySettings);

            bool acquired = false;
            try
            {
                acquired = _mutex.WaitOne(milliseconds_timeout, false);
            }
            catch (AbandonedMutexException)
            {
                // An abandoned mutex, left by a process that exited while owning it, is still
                // handed to this thread, so it counts as acquired.
                acquired = true;
            }

            Locked = acquired;
            return acquired;
        }

        public void Close()
        {
            _mutex?.Dispose();
            _mutex = null;

            Locked = false;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed != true)
            {
                if (disposing)
                {
                    _mutex?.Dispose();
                    _mutex = null;

                    Locked = false;
                }

                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }
    }

    public sealed class PriraTorMutexFactory
    {
        private readonly AppContext _appContext;
        private readonly IApplicationInfo _applicationInfo;

        public PriraTorMutexFactory(AppContext app_context, IApplicationInfo application_info)
        {
            _appContext = app_context ?? throw new ArgumentNullException(nameof(app_context));
            _applicationInfo = application_info ?? throw new ArgumentNullException(nameof(application_info));
        }

        /// <summary>
        /// Works as an iterator, so no mutex is created until the result is enumerated. Execution
        /// modes other than Server, Client and BarcodePrinting yield nothing.
        /// </summary>
        public IEnumerable<PriraTorMutex> Create(string service_name, bool concurrent_client_license, bool dual_routing_mode)
        {
            bool createServerMutex = _appContext.Startup.Mode == ExecutionMode.Server;

            if (_appContext.Startup.Mode == ExecutionMode.Client || _appContext.Startup.Mode == ExecutionMode.BarcodePrinting)
            {
                if (concurrent_client_license)
                {
                    yield return CreateConcurrentClientMutex();
                }
                else
                {
                    yield return CreateClientMutex();
                }

                // Client modes also take the server mutex unless dual routing is on. For example,
                // Client mode without dual routing yields a client mutex and then a server mutex.
                createServerMutex = dual_routing_mode == false;
            }

            if (createServerMutex)
            {
                if (string.IsNullOrEmpty(service_name)) service_name = "PriraTor Server"; 
                yield return CreateServerMutex(service_name);
            }
        }

        public PriraTorMutex CreateClientMutex()
        {
            return new PriraTorMutex($"Client_{_applicationInfo.InstanceNumber}");
        }

        private PriraTorMutex CreateConcurrentClientMutex()
        {
            // Adding the user name lets different users on one machine each hold a client mutex
            // for the same instance number.
            return new PriraTorMutex($"Client_{System.Environment.UserName}_{_applicationInfo.InstanceNumber}");
        }

        private PriraTorMutex CreateServerMutex(string service_name)
        {
            // Spaces are stripped from the service name, so "PriraTor Server" with instance 1 gives
            // "Global\PriraTor_Highlander_PriraTorServer1".
            return new PriraTorMutex($"{service_name.Replace(" ",string.Empty)}{_applicationInfo.InstanceNumber}");
        }
    }
}
