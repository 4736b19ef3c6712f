/*
 * Holds the state of the main presenter, which binds a MainViewModel to a UserControl through its
 * base class. It implements a set of view-manager interfaces, so one object answers document, job,
 * scanning, redaction, annotation and colour callbacks. Injected services sit in readonly fields,
 * while batch, job and undo state stays mutable. Two properties pass straight through to
 * _appViewManager on each read.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Extensions;
using PriraTor.Core.Documents.Serialisers;
using PriraTor.Core.Drawing.Abstractions;
using PriraTor.Core.Jobs.Activators;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.Serialisers;
using PriraTor.Core.Jobs.ViewManagers;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Kfis.SearchAndRedact;
using PriraTor.Core.Primitives.Extensions;
using PriraTor.Core.Routing;
using PriraTor.Core;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Commands;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;
using PriraTor.Desktop.Routing;
using PriraTor.Desktop.Settings.UI;
using PriraTor.Desktop.Settings.UI.ConfigManager;
using PriraTor.Desktop.UI.Wpf.ViewModels;
using PriraTor.Kfis.ViewManagers;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using PriraTors.Server.Extensions;
using MediatR;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using NodaTime;
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents.Events;
using PriraTor.Core.Images;
using PriraTor.Core.Images.Primitives;
using PriraTor.Core.Scanning;
using PriraTor.Desktop.Common.Extensions;
using PriraTor.Desktop.Jobs.Extensions;
using PriraTor.Desktop.Kfis.UI.Wpf;
using PriraTor.Desktop.Kfis.UI.Wpf.Dialogs;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
using Microsoft.Win32;
using WPFLocalizeExtension.Engine;
using AppContext = PriraTor.Core.Common.AppContext;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
    partial class MainPresenter : PresenterBaseDeprecated<MainViewModel, UserControl>,
        IActiveDocumentViewManager,
        IJobViewManager,
        IJobProfileViewManager,
        IOdbcImageViewer,
        IKfiUserPrompts,
        IScannerSelectionViewManager,
        IScanViewManager,
        ISearchAndRedactProvider,
        IAnnotationViewer,
        IColourAndBrightnessListener
    {
        /// <summary>
        /// AppContext here is the PriraTor.Core.Common type given by the alias above, not
        /// System.AppContext, which the plain System import would otherwise make ambiguous.
        /// </summary>
        private readonly AppContext _appContext;
        private readonly IKfiGlobalsService _kfiGlobalVariables;
        private readonly IApplicationInfo _applicationInfo;
        private readonly IAppViewManager _appViewManager;
        /// <summary>
        /// Lazy defers building the DispatcherTimer until Value is first read, so no timer exists
        /// before then.
        /// </summary>
        private readonly Lazy<DispatcherTimer> _lazyRemainingFilesTimer;
        private readonly string _documentationBaseUrl;
        private readonly IRouteTimeoutMonitor _routeTimeoutMonitor;
        private readonly IMediator _mediator;
        private readonly IEventNotifier _eventNotifier;
        private readonly IMemoryServices _memoryServices;

        /// <summary>
        /// These fields are not readonly, so they can be replaced while the presenter lives.
        /// </summary>
        private Batch _documentBatch;
        private JobContext _jobContext;
        private bool _loadingUndoSnapshot;
        private PageMeasureLegend _pageMeasureLegend;
        private string _previousSaveAsFolder;
        /// <summary>
        /// It is kept mutable because a CancellationTokenSource cannot be un-cancelled once Cancel
        /// has run, so a new source is needed in its place.
        /// </summary>
        private CancellationTokenSource _jobCts;
        private readonly ConfigManagerPositionReservations _configManagerPositionReservations;
        private IBatchManager _batchManager;
        private readonly ILogger _logger;
        private PriraTor.Desktop.Common.ColourAndBrightness _currentColourAndBrightness;



        /// <summary>
        /// These get-only auto-properties can only be set in a constructor, so the child presenters
        /// stay the same for the life of this presenter.
        /// </summary>
        public AnnotationToolbarPresenter AnnotationToolbarPresenter { get; }
        public VirtualisedThumbnailsPresenter ThumbnailsPresenter { get; }
        public KfiPanelPresenter KfiPanelPresenter { get; }

        /// <summary>
        /// The expression body is re-evaluated on every read, so it always returns the factory
        /// _appViewManager holds at that moment and never a cached copy.
        /// </summary>
        private WinFormsItemProgressFactory ItemProgressFactory => _appViewManager.ItemProgressFactory;

        /// <summary>
        /// This is the Windows Forms owner-handle interface, the type WinForms dialogs accept as
        /// their owner, taken fresh from _appViewManager on each read.
        /// </summary>
        public System.Windows.Forms.IWin32Window ViewWin32Window => _appViewManager.WindowHandle;
    }
}
