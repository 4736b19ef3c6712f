namespace PriraTor.Scanning.Twain
{
    using System;
    using System.Reflection;
    using Drarivan.TwainProSdk;

    // WorkerImports is a netstandard2.0 assembly with pinvoke imports to proctwain.exe
    // it's too much trouble to roll our own, so we just call WorkerSetAppWindow through
    // reflection
    // we don't normally care about this but Windows Vista and above have a problem
    // where any process with higher integrity than our process can create a valid
    // window handle but cannot interact with it, *largely* because our process doesn't
    // want to play with them (GetWindowThreadProcessId could give elevated privileges)
    // in the end, we leverage what was already available to us
    internal static class WorkerImportsHelper
    {
        private delegate int WorkerSetAppWindowDelegate(IntPtr twain_device_id, IntPtr window_handle);

        private static readonly Type _workerImportsType;
        private static readonly WorkerSetAppWindowDelegate _setAppWindowDelegate;

        static WorkerImportsHelper()
        {
            // Passing true makes GetType throw if the type is missing, so the static constructor
            // fails and the first use of this class throws TypeInitializationException.
            _workerImportsType = typeof(TwainDevice).Assembly.GetType(
                "Drarivan.TwainProSdk.WorkerImports", true);

            _setAppWindowDelegate = FindMethodAndCreateDelegate<WorkerSetAppWindowDelegate>(
                _workerImportsType, "WorkerSetAppWindow");
        }

        private static TDelegate FindMethodAndCreateDelegate<TDelegate>(
            Type type, string method_name) where TDelegate : Delegate
        {
            // The method may be public or non-public. Its signature must match the delegate
            // (IntPtr, IntPtr) returning int, or CreateDelegate throws.
            return (TDelegate)(type.GetMethod(
                method_name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) ??
                throw new Exception("Could not find method " + method_name)).
                CreateDelegate(typeof(TDelegate));
        }

        public static int SetAppWindow(IntPtr device_id, IntPtr window_handle)
        {
            return _setAppWindowDelegate(device_id, window_handle);
        }
    }
}
