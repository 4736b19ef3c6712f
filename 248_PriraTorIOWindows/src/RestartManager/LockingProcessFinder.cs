namespace PriraTor.IO.Windows.RestartManager;

public class LockingProcessFinder
{
    /// <summary>
    ///     Find out what process(es) have a lock on the specified file.
    /// </summary>
    /// <param name="path">Path of the file.</param>
    /// <returns>Processes locking the file</returns>
    /// <remarks>
    ///     See also:
    ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa373661(v=vs.85).aspx
    /// </remarks>
    public RM_PROCESS_INFO[] FindProcessesLockingResource(string path)
    {
        // Create a session key for iterating over it multiple times
        int session_key_value;

        var error_code = NativeMethods.RmStartSession(out session_key_value, 0, Guid.NewGuid().ToString());

        if ((int)error_code != 0)
        {
            throw new Exception("Could not begin Restart Manager session. Unable to find processes locking resource");
        }

        try
        {
            // Register the file so RM knows what we're keying on
            var resources = new[] { path };
            error_code = NativeMethods.RmRegisterResources(session_key_value, (UInt32)resources.Length, resources, 0,
                                                           null, 0, null);

            if ((int)error_code != 0)
            {
                throw new Exception("Could not register resource to find the processes locking it.");
            }

            // Starting buffer size; RmGetList reports the real count when 10 is too few.
            UInt32 pnProcInfo = 10;

            // Ask the list:
            do
            {
                var proc_info = new RM_PROCESS_INFO[pnProcInfo];
                UInt32 pnProcInfoNeeded;

                RM_REBOOT_REASON lpdwRebootReasons;
                // pnProcInfo goes in as the array capacity and comes back as the number filled.
                error_code = NativeMethods.RmGetList(session_key_value, out pnProcInfoNeeded, ref pnProcInfo, proc_info,
                                                     out lpdwRebootReasons);

                if ((int)error_code == 0)
                {
                    // Success, now wrap proc_info array with only number
                    // needed returned by RM...
                    Array.Resize(ref proc_info, (int)pnProcInfoNeeded);

                    return proc_info;
                }

                // Processes can appear between calls, so the loop retries with the new count until
                // it succeeds.
                if (error_code == RmResult.ERROR_MORE_DATA)
                {
                    // Need more data - try again.
                    pnProcInfo = pnProcInfoNeeded;
                }
                else
                {
                    throw new Exception("Could not find processes locking resource. Failed to get size of result.");
                }
            }
            while ((int)error_code != 0);
        }
        finally
        {
            // The session always ends, even after a throw, so RM session slots are not leaked.
            NativeMethods.RmEndSession(session_key_value);
        }

        return [];
    }
}
