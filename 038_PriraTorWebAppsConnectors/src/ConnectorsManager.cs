/*
 * Keeps the loaded connectors in memory and pings them on a timer. LoadFromCatalogue builds a
 * Connector for each enabled entry in each catalogue assembly and registers it through
 * AddConnector, which drops duplicates and unlicensed connectors. Lookups, counting and
 * enumeration all read the same dictionary. The constructor starts a heartbeat timer, and Dispose
 * stops it, waiting for any running heartbeat, before disposing the connectors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Connectors.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Connectors
{
    public class ConnectorsManager : IConnectorsManager, IDisposable
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Keyed with the default comparer, so connector ids here are case-sensitive, unlike
        /// setting ids in ConnectorSettings.
        /// </summary>
        private readonly Dictionary<string, Connector> _connectors;
        private readonly ConnectorContainerBuilderFactory _containerBuilderFactory;

        private Timer _heartbeatTimer;

        private volatile bool _isDisposed;

        #region Construction

        public ConnectorsManager(ILoggerFactory loggerFactory, TimeSpan heartbeatInterval)
        {
            _logger = loggerFactory.CreateLogger<ConnectorsManager>();

            _connectors = new Dictionary<string, Connector>();

            _containerBuilderFactory = new ConnectorContainerBuilderFactory(loggerFactory);

            StartHeartbeatTimer(heartbeatInterval);
        }

        #endregion

        public int Count => _connectors.Count;

        public Connector this[int index] => _connectors.Values.ElementAt(index);

        /// <summary>
        /// This indexer throws KeyNotFoundException for an unknown id, and the int indexer throws
        /// ArgumentOutOfRangeException outside 0..Count-1.
        /// </summary>
        public Connector this[string id] => _connectors[id];

        public bool ContainsId(string id)
        {
            return _connectors.ContainsKey(id);
        }

        public bool TryGetById(string id, [NotNullWhen(true)] out Connector connector)
        {
            return _connectors.TryGetValue(id, out connector);
        }

        /// <summary>
        /// Loads the enabled connectors listed in the connector catalogue
        /// </summary>
        /// <param name="catalogue">The connector catalogue</param>
        /// <returns>True if the catalogue was processed without an unhandled error</returns>
        public bool LoadFromCatalogue(
            IEnumerable<AssemblyInfo> catalogue)
        {
            try
            {
                foreach (var assembly in catalogue)
                {
                    // Each assembly has its own try, so a connector that fails to construct or
                    // register skips the rest of that assembly but not later assemblies. False is
                    // returned only if enumerating the catalogue itself throws.
                    try
                    {
                        foreach (var connector in assembly.Connectors)
                        {
                            if (connector.Enabled)
                            {
                                // Only enabled connectors are loaded in to memory and exposed for use
                                var loadedConnector = new Connector(assembly, connector, _containerBuilderFactory, _logger);
                                AddConnector(loadedConnector);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, ex.ToString());
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }

            return false;
        }

        #region Connectors

        public bool AddConnector(Connector connector)
        {
            // Returns false without replacing anything when the id is taken or the connector is
            // unlicensed, so only the first licensed connector with a given id is kept.
            if (_connectors.ContainsKey(connector.Id))
            {
                _logger.LogWarning($"A connector has already been registered with id '{connector.Id}'");
                return false;
            }

            // Ignore unlicensed connectors
            if (!connector.IsLicensed)
            {
                _logger.LogDebug($"Connector '{connector.Id}' is not licensed and will be ignored");
                return false;
            }

            _connectors.Add(connector.Id, connector);

            _logger.LogInformation($"Added connector: Id='{connector.Id}' DisplayName='{connector.DisplayName}' Version='{connector.Version}'");

            return true;
        }

        public void UnloadAll()
        {
            try
            {
                // One try wraps the whole loop, so an exception from one Unload is logged and the
                // remaining connectors are left loaded.
                foreach (var connector in _connectors.Values)
                {
                    if (connector.IsLoaded)
                    {
                        connector.Unload();
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread for each timer tick. System.Threading.Timer does not wait
        /// for the previous callback, so a round slower than the interval can overlap the next one.
        /// </summary>
        private void HeartbeatTimerElapsed(object state)
        {
            _logger.LogInformation("Starting connector heartbeats");

            try
            {
                // Work on a copy of the connectors
                var connectors = new List<Connector>(_connectors.Values);

                // Parallel.ForEach enumerates the copy, so connectors added or removed mid-round
                // neither disturb nor join it. The per-connector try lets the other heartbeats run
                // when one fails.
                Parallel.ForEach(connectors, connector =>
                {
                    if (connector.IsLoaded)
                    {
                        try
                        {
                            var operationContext = new BasicContext(connector.GetLogger());

                            // Ping the connector using its heartbeat method
                            connector.SendHeartbeat(operationContext);
                        }
                        catch (Exception ex)
                        {
                            _logger.LogError(ex, ex.ToString());
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }

            _logger.LogInformation("Finished connector heartbeats");
        }

        private void StartHeartbeatTimer(TimeSpan interval)
        {
            // Intervals below one minute are raised to one minute, so 30 seconds becomes 60. The
            // log reports whole seconds, for example 90 for a 1.5 minute interval.
            if (interval.TotalMinutes < 1)
            {
                _logger.LogWarning($"Heartbeat interval is too short. Forcing to 1 minute");
                interval = TimeSpan.FromMinutes(1);
            }

            _logger.LogInformation($"Starting connector heartbeat timer: Interval={(int)interval.TotalSeconds} seconds");

            // Due time and period are both the interval, so the first heartbeat comes one interval
            // after construction, not immediately.
            _heartbeatTimer = new Timer(HeartbeatTimerElapsed, null, interval, interval);
        }

        private void StopHeartbeatTimer()
        {
            if (_heartbeatTimer == null)
            {
                // timer has not started yet, nothing to stop
                return;
            }

            using (var waitHandle = new AutoResetEvent(false))
            {
                _logger.LogInformation($"Stopping connector heartbeat timer");

                // Dispose(WaitHandle) signals the handle once queued callbacks have finished, and
                // WaitOne blocks until then. This ensures no heartbeat is still running when
                // Dispose goes on to dispose the connectors.
                _heartbeatTimer.Dispose(waitHandle);

                waitHandle.WaitOne();
            }
        }

        #endregion

        #region IEnumerable

        public IEnumerator<Connector> GetEnumerator()
        {
            return _connectors.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return (System.Collections.IEnumerator)_connectors.Values.GetEnumerator();
        }

        #endregion

        #region IDisposable

        public bool IsDisposed => _isDisposed;

        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    StopHeartbeatTimer();

                    // The dictionary is copied and cleared before disposing, so lookups during
                    // disposal find nothing. Each Dispose call has its own try, so one failure
                    // does not stop the rest.
                    var connectors = new List<Connector>(_connectors.Values);
                    _connectors.Clear();
                    foreach (var connector in connectors)
                    {
                        try
                        {
                            connector.Dispose();
                        }
                        catch (Exception ex)
                        {
                            _logger.LogError(ex, ex.ToString());
                        }
                    }
                }

                // The flag is set even when disposing is false, and a second call to Dispose does
                // nothing.
                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
        }

        #endregion
    }
}
