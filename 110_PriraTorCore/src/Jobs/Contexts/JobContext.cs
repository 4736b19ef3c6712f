/*
 * Mutable bag of state passed around while a job runs: the requested user action, the job
 * configuration and current batch, the main window in both WinForms and WPF form, the view
 * managers for each screen, a progress factory, KFI sessions, a profiled document count and queued
 * notifications. It holds no logic, and no member is set by this class itself.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Core.Jobs.ViewManagers;
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Session;
using PriraTor.Kfis.ViewManagers;

namespace PriraTor.Core.Jobs.Contexts
{
    public class JobContext
    {
        public JobActionOptions UserAction { get; set; }

        public JobConfiguration Job { get; set; }
        public BatchContext BatchContext { get; set; }

        public IWin32Window MainWindowHandle { get; set; }

        public Window MainWindow { get; set; }

        public IItemProgressFactory ItemProgressFactory { get; set; }

        public IJobViewManager ViewManager { get; set; }
        public IJobProfileViewManager ProfileViewManager { get; set; }
        public IKfiViewManager KfiViewManager { get; set; }
        public IScanViewManager ScanViewManager { get; set; }

        public IScannerSelectionViewManager ScannerSelectionViewManager { get; set; }

        public ImportFolderContext ImportFolderContext { get; set; }

        public KfiSessions KfiSessions { get; set; }

        public int ProfiledDocumentCount { get; set; }

        /// <summary>
        /// Each queued entry carries a title, a message and whether it should be shown centred.
        /// </summary>
        public Queue<(string Title, string Message, bool Centered)> PendingNotifications { get; set; }
    }
}
