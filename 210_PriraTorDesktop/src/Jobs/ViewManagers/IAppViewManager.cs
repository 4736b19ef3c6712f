/*
 * Declares the app-level view contract: WinForms and WPF window handles, a progress factory, view
 * switching, logout, closing with a reason, and async job and batch-manager actions. The
 * Application alias resolves the clash between the WPF and WinForms namespaces.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using PriraTor.Desktop.Common.Progress;
using Application = System.Windows.Application;

namespace PriraTor.Desktop.Jobs.ViewManagers
{
    /// <summary>
    /// Argument to IAppViewManager.Close, where each value names a separate shutdown cause.
    /// </summary>
    internal enum CloseReason
    {
        Abort,
        AutoClose,
        LoginAborted,
        UserRequested,
        StartupFailure
    }

    internal interface IAppViewManager
    {
        IWin32Window WindowHandle { get; }

        Window Window { get; }

        WinFormsItemProgressFactory ItemProgressFactory { get; }

        void ShowJobButtons();
        void ShowMainView();
        void LogOutUser();

        void WorkstationOptionsChanged();
        
        void Close(CloseReason reason);
        
        Task<JobActionResult> PerformJobActionOnMainView(JobActionOptions user_action);

        Task<bool> ShowBatchManagerForm();

        bool ProductIsLicensed();
    }
}
