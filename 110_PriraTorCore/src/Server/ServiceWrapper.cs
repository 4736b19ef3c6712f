/*
 * Wraps one native service handle from the Windows service control manager. The public constructor
 * opens an existing service, and CreateNew registers a new one. Delete, Update, UpdateDescription
 * and GetStatus all act on that handle. When they fail they log the Win32 error code and return
 * false or an empty status, whereas CreateNew throws. The handle is closed at most once, either by
 * Dispose or, if Dispose is never called, by the finalizer.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using PriraTor.Core.Interop;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Server;

internal class ServiceWrapper : IDisposable
{
    private readonly ILogger _logger;

    private bool _isDisposed = false;

    public string Name { get; private set; }

    /// <summary>
    /// Zero means no service is open; Dispose sets it back to zero after closing.
    /// </summary>
    private IntPtr _serviceHandle = IntPtr.Zero;

    /// <summary>
    /// Used only by CreateNew, whose object initializer then sets the handle and replaces the empty
    /// Name.
    /// </summary>
    private ServiceWrapper(ILogger logger)
    {
        Name = string.Empty;
        _logger = logger;
    }

    public ServiceWrapper(IntPtr service_manager_handle,
                          string name,
                          NativeMethods.ServiceRights desired_access,
                          bool warn_if_missing,
                          ILogger logger)
    {
        Name = name;
        _logger = logger;

        // With a zero manager handle the open call is skipped, so the wrapper stays without a
        // handle and HasHandle is false.
        if (service_manager_handle != IntPtr.Zero)
        {
            _serviceHandle
                = UnsafeNativeMethods.OpenService(service_manager_handle,
                                                  name,
                                                  desired_access);
        }

        // When warn_if_missing is false a failed open is silent, and the caller learns of it only
        // through HasHandle.
        if (_serviceHandle == IntPtr.Zero
            && warn_if_missing)
        {
            _logger.LogWarning($"Failed to open handle to service '{name}'");
        }
    }

    public static ServiceWrapper CreateNew(IntPtr service_manager_handle,
                                           string service_name,
                                           string display_name,
                                           string executable_path,
                                           NativeMethods.ServiceRights desired_access,
                                           int service_type,
                                           NativeMethods.ServiceBootFlag start_type,
                                           NativeMethods.ServiceError error_control,
                                           string load_order_group,
                                           IntPtr tag_id,
                                           string dependencies,
                                           string user,
                                           string password,
                                           ILogger logger)
    {
        // Arguments follow the native CreateService order, so executable_path is passed after
        // error_control even though it comes earlier in this method's parameter list.
        var service_handle = UnsafeNativeMethods.CreateService(service_manager_handle,
                                                               service_name,
                                                               display_name,
                                                               desired_access,
                                                               service_type,
                                                               start_type,
                                                               error_control,
                                                               executable_path,
                                                               load_order_group,
                                                               tag_id,
                                                               dependencies,
                                                               user,
                                                               password);

        if (service_handle == IntPtr.Zero)
        {
            // The parameterless Win32Exception picks up the last Win32 error, so the exception
            // carries the reason creation failed.
            throw new Win32Exception();
        }

        // The initializer can set the private handle field because it runs inside this class.
        return new ServiceWrapper(logger)
        {
            _serviceHandle = service_handle,
            Name = service_name,
        };
    }

    public bool HasHandle => _serviceHandle != IntPtr.Zero;

    /// <summary>
    /// Doesn't check if service is installed, that's the caller's responsibility
    /// </summary>
    public bool Delete()
    {
        // A failed delete is logged with the native error code and reports false.
        if (UnsafeNativeMethods.DeleteService(_serviceHandle) == 0)
        {
            // The error code is read right after the failed call, before logging, so no other
            // native call can overwrite it.
            var last_error = Marshal.GetLastWin32Error();
            _logger.LogWarning($"Could not delete service '{Name}' - error code {last_error}");
            return false;
        }

        return true;
    }

    public bool Update(string display_name,
                       string executable_path)
    {
        // Only the binary path and display name change. The null strings and the zero tag pointer
        // leave the load order group, tag, dependencies, account and password as they are.
        var result = UnsafeNativeMethods.ChangeServiceConfig(_serviceHandle,
                                                             uint.MaxValue, // don't change service type
                                                             uint.MaxValue, // don't change boot type
                                                             uint.MaxValue, // don't change error handling
                                                             executable_path,
                                                             null,
                                                             IntPtr.Zero,
                                                             null,
                                                             null,
                                                             null,
                                                             display_name);

        if (result == false)
        {
            var last_error = Marshal.GetLastWin32Error();
            _logger.LogWarning($"Could not update service '{Name}' - error code {last_error}");
            return false;
        }

        return true;
    }

    public bool UpdateDescription(string description)
    {
        // Info level 1 makes the native call read this struct as a description, so lpDescription
        // is its only field that matters here.
        NativeMethods.SERVICE_DESCRIPTION new_description;
        new_description.lpDescription = description;
        var result = UnsafeNativeMethods.ChangeServiceConfig2(_serviceHandle,
                                                              1, // description info level
                                                              ref new_description);

        if (result == false)
        {
            var last_error = Marshal.GetLastWin32Error();
            _logger.LogWarning($"Could not update service description '{Name}' - error code {last_error}");
            return false;
        }

        return true;
    }

    public NativeMethods.SERVICE_STATUS GetStatus()
    {
        var result = UnsafeNativeMethods.QueryServiceStatus(_serviceHandle, out var service_status);

        if (result == 0)
        {
            var last_error = Marshal.GetLastWin32Error();
            _logger.LogWarning($"Could not query status for service '{Name}' - error code {last_error}");
            // On failure a default status with every field zero is returned instead of throwing,
            // so the failure shows only in the log.
            return new NativeMethods.SERVICE_STATUS();
        }

        return service_status;
    }

    /// <summary>
    /// The _isDisposed flag makes repeated calls close the handle at most once. The disposing flag
    /// is not checked, because the only resource is the unmanaged handle, which must be released on
    /// both paths.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (HasHandle)
            {
                UnsafeNativeMethods.CloseServiceHandle(_serviceHandle);
                _serviceHandle = IntPtr.Zero;
            }

            _isDisposed = true;
        }
    }

    ~ServiceWrapper()
    {
        // Reached only when Dispose was never called; it still closes the native handle.
        Dispose(disposing: false);
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        // The handle is already closed, so the finalizer has nothing left to do.
        GC.SuppressFinalize(this);
    }
}
