/*
 * Exposes the SDK's non-public static ErrorHandler.HandleError method as a callable delegate. The
 * static constructor finds that type in the assembly that defines TwainDevice and binds the
 * delegate once. A missing type or method therefore surfaces as a TypeInitializationException on
 * first use.
 */
using System;

namespace PriraTor.Scanning.Twain;

/// <summary>
/// Provide access to internal methods and classes of the Twain control library using Reflection.
/// </summary>
internal static class ErrorHandlerHelper
{
    private delegate void HandleErrorDelegate(nint twain_device_id, int error_number);

    private static readonly Type _errorHandlerType;

    private static readonly HandleErrorDelegate _handleErrorDelegate;

    static ErrorHandlerHelper()
    {
        _errorHandlerType = typeof(Drarivan.TwainProSdk.TwainDevice).Assembly.GetType("Drarivan.TwainProSdk.ErrorHandler", throwOnError: true);

        // Get the error handling methods
        _handleErrorDelegate = FindMethodAndCreateDelegate<HandleErrorDelegate>(_errorHandlerType, "HandleError");
    }

    /// <summary>
    /// Searches both public and non-public static methods. It throws if the method is absent, and
    /// CreateDelegate throws if the signature does not match TDelegate.
    /// </summary>
    private static TDelegate FindMethodAndCreateDelegate<TDelegate>(Type type, string method_name) where TDelegate : Delegate
    {
        var method = type.GetMethod(method_name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
            ?? throw new Exception($"Could not find method {method_name}");
        return (TDelegate)method.CreateDelegate(typeof(TDelegate));
    }

    public static void HandleError(nint twain_device_id, int error_number)
    {
        _handleErrorDelegate(twain_device_id, error_number);
    }
}
