using System;
using Laserfiche.DocumentServices;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Laserfiche.Library
{
    /// <summary>
    /// The one OCR engine of the process, lent to one caller at a time: Acquire waits for it and starts it when none
    /// runs; Terminate drops an engine that failed, so the next caller starts a new one; Shutdown ends it when the
    /// connector unloads.
    /// </summary>
    internal static class OcrEngineManager
    {
        private static readonly object _sync = new object();
        private static readonly System.Threading.SemaphoreSlim _lend = new System.Threading.SemaphoreSlim(1, 1);
        private static OcrEngine _engine;

        public static OcrEngineWrapper Acquire(ILogger logger)
        {
            _lend.Wait();
            lock (_sync)
            {
                if (_engine == null)
                {
                    logger.LogInformation("Starting OCR engine");
                    _engine = new OcrEngine();
                }
                return new OcrEngineWrapper(_engine);
            }
        }

        public static void Shutdown(ILogger logger)
        {
            lock (_sync)
            {
                if (_engine != null)
                {
                    logger.LogInformation("Shutting down OCR engine");
                    _engine.Dispose();
                    _engine = null;
                }
            }
        }

        internal static void Release(OcrEngineWrapper wrapper, bool terminated)
        {
            lock (_sync)
            {
                if (terminated && ReferenceEquals(_engine, wrapper.Instance))
                {
                    _engine.Dispose();
                    _engine = null;
                }
            }
            _lend.Release();
        }
    }

    /// <summary>The OCR engine lent by OcrEngineManager until disposed.</summary>
    internal sealed class OcrEngineWrapper : IDisposable
    {
        private bool _terminated;
        private bool _released;

        public OcrEngineWrapper(OcrEngine instance)
        {
            Instance = instance;
        }

        public OcrEngine Instance { get; }

        /// <summary>The engine failed: it is dropped when given back.</summary>
        public void Terminate()
        {
            _terminated = true;
        }

        public void Dispose()
        {
            if (!_released)
            {
                _released = true;
                OcrEngineManager.Release(this, _terminated);
            }
        }
    }
}
