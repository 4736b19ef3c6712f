/*
 * Declares the state shared by the main viewer presenter, a partial class that implements the
 * view-manager interfaces for the active document, jobs, job profiles, ODBC images, KFI prompts,
 * scanner selection, scanning, search-and-redact, annotations and colour/brightness changes.
 * Injected services are held in readonly fields, while mutable fields track the open batch, job,
 * undo-snapshot loading, save-as folder, job cancellation and current colour settings. Window
 * handle and progress factory are read through the app view manager on every access.
 */
using System.Windows;
using System;
using System.Threading;
using System.Windows.Forms;
using PriraTor.Core.Routing;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Hosting;
using MediatR;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Persistence;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Logging;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Common.Persistence;
using PriraTor.Core.ImageProcessing.Zoom;
using PriraTor.Core.Documents.Enums;
using PriraTor.Core.Documents.Exceptions;
using PriraTor.Core.Abstractions.ProgressModels;
using PriraTor.Core.Routing.Persistence;
using PriraTor.Kfis.ViewManagers;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Core.Kfis;
using System.Windows.Controls;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Settings.Models;
using PriraTor.Desktop.UI.Wpf.Common;
using PriraTor.Desktop.Scanning.Devices.ViewManagers;
using PriraTor.Desktop.UI.Wpf.Annotations.Annotators;
using PriraTor.Desktop.Common;
using SysWindowsForms = System.Windows.Forms;
using PriraTor.Collections;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
using PriraTor.Desktop.Settings.UI;
using Forms = PriraTor.Windows.Forms;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.UI.Wpf.BusyIndicator;
using PriraTor.Desktop.UI.Wpf.KeyboardCommands;
using PriraTor.Desktop.UI.Wpf.SearchAndRedact;
using PriraTor.Desktop.Settings.UI.ConfigManager;
using PriraTor.Core.Abstractions;
using PriraTor.Desktop.UI.Wpf.Util.Windows;
using PriraTor.UI.Wpf.Behaviours;
using PriraTor.UI.Wpf.Common;
using PriraTor.Desktop.Routing.Monitoring;
using PriraTor.Core.Configuration;
using PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;
using PriraTor.Images;
using PriraTor.Core.Images;

namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
    internal partial class MainPresenter : PresenterBaseDeprecated<MainViewModel, System.Windows.Controls.UserControl>, IActiveDocumentViewManager,
        IJobViewManager, IJobProfileViewManager, IOdbcImageViewer, IKfiUserPrompts, IScannerSelectionViewManager, IScanViewManager, ISearchAndRedactProvider, 
        IAnnotationViewer, IColourAndBrightnessListener
    {
        /// <summary>
        /// Fully qualified because `using System;` also brings `System.AppContext` into scope, so a
        /// bare `AppContext` would be ambiguous.
        /// </summary>
        private readonly PriraTor.Core.Common.AppContext _appContext;
        private readonly IGlobalCountersService _globalCounters;
        private readonly IKfiGlobalsService _kfiGlobalVariables;
        private readonly IApplicationInfo _applicationInfo;
        private readonly IAppViewManager _appViewManager;
        /// <summary>
        /// Wrapped in Lazy so the DispatcherTimer is only constructed the first time `.Value` is
        /// read, not when the presenter is built.
        /// </summary>
        private readonly Lazy<System.Windows.Threading.DispatcherTimer> _lazyRemainingFilesTimer;
        private readonly string _documentationBaseUrl;
        private readonly IRouteTimeoutMonitor _routeTimeoutMonitor;
        private readonly IMediator _mediator;
        private readonly IEventNotifier _eventNotifier;
        private readonly IMemoryServices _memoryServices;
        private readonly ConfigManagerPositionReservations _configManagerPositionReservations;
        /// <summary>
        /// Not readonly, unlike the other injected services, so it can be reassigned after
        /// construction.
        /// </summary>
        private IBatchRepository _batchRepository;
        private readonly ILogger _logger;
        private Batch _documentBatch;
        private Job _job;
        private bool _loadingUndoSnapshot;
        private PageMeasureLegend _pageMeasureLegend;
        private string _previousSaveAsFolder;
        /// <summary>
        /// Mutable so a new source can be stored per job; a CancellationTokenSource cannot be reset
        /// once cancelled.
        /// </summary>
        private CancellationTokenSource _jobCts;
        private ColourAndBrightness _currentColourAndBrightness;

        /// <summary>
        /// Get-only, so it can only be assigned in a constructor and stays fixed for the
        /// presenter's lifetime.
        /// </summary>
        public AnnotationToolbarPresenter AnnotationToolbarPresenter { get; }
        public VirtualisedThumbnailsPresenter ThumbnailsPresenter { get; }
        public KfiPanelPresenter KfiPanelPresenter { get; }
        /// <summary>
        /// Expression-bodied, so each read goes to `_appViewManager` and returns whatever factory
        /// it exposes at that moment.
        /// </summary>
        private WinFormsItemProgressFactory ItemProgressFactory => _appViewManager.ItemProgressFactory;
        /// <summary>
        /// Re-read from `_appViewManager` on every access; as an IWin32Window it can serve as the
        /// owner handle for WinForms dialogs.
        /// </summary>
        public System.Windows.Forms.IWin32Window ViewWin32Window => _appViewManager.WindowHandle;
    }
}
