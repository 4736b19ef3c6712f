/*
 * Forwards the solution name, the four-part solution key and the OEM license key to the engine
 * instance behind the shared pointer, and turns any non-zero result code into an exception from
 * the error factory.
 */
using System;

namespace Drarivan.SmartZoneICRSdk
{
    /// <summary>Passes the application's unlock values to the engine.</summary>
    public class Licensing
    {
        private readonly IntPtr _smartZonePtr;

        internal Licensing(IntPtr smartZonePtr)
        {
            _smartZonePtr = smartZonePtr;
        }

        public void SetSolutionName(string solutionName)
        {
            Check(WorkerImports.WorkerSetSolutionName(_smartZonePtr, solutionName));
        }

        public void SetSolutionKey(long key1, long key2, long key3, long key4)
        {
            Check(WorkerImports.WorkerSetSolutionKey(_smartZonePtr, key1, key2, key3, key4));
        }

        public void SetOEMLicenseKey(string oemLicenseKey)
        {
            Check(WorkerImports.WorkerSetOEMLicenseKey(_smartZonePtr, oemLicenseKey));
        }

        /// <summary>
        /// Zero is the only success code; any other value is thrown, so a failed call never returns
        /// normally.
        /// </summary>
        private static void Check(int result)
        {
            if (result != 0)
                throw Errors.ErrorFactory.FromErrorCode(result);
        }
    }
}
