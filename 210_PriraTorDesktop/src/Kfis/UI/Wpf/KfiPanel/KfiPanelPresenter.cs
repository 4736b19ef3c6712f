/*
 * Runs the KFI data-entry panel: it builds one input view model per field of the attached
 * KfiContext, turns user commands and keystrokes into profile actions, and mirrors field-state
 * changes back into those view models. Actions leave through BeginAction, which sets
 * ViewModel.IsProcessingLocked and hands the action to BeginActionCallback. The lock stays set
 * until ResumeInput or ProcessingUnlocked clears it, and any further action arriving while it is
 * set is dropped. AttachContexts must come before most members, because they dereference
 * KfiContext and Job without checks. Field-state notifications may arrive off the UI thread and
 * are marshalled onto the view's dispatcher, where a context id check drops any that belong to a
 * replaced context.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Documents.DocumentPropertyProviders;
using PriraTor.Core.Helpers;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.DocumentPropertyProviders;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Core.Kfis.Placeholders;
using PriraTor.Core.Settings.Models;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Core.Text;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.Kfis.Actions;
using PriraTor.Desktop.Jobs.UI.Wpf.DocumentProperties;
using PriraTor.Desktop.Settings.Models;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Kfis;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Managers;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.Placeholders;
using PriraTor.Kfis.Relationships;
using PriraTor.Kfis.UI;
using PriraTor.Kfis.ViewManagers;
using PriraTor.Placeholders;
using PriraTor.Primitives.Extensions;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using UnitConverter = PriraTor.Windows.Wpf.UnitConverter;
using static System.Windows.Input.Keyboard;
using Rectangle = System.Drawing.Rectangle;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;

namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;

internal class KfiPanelPresenter :
    PresenterBaseDeprecated<KfiPanelViewModel, System.Windows.Controls.UserControl>,
    IKfiViewManager, IKfiFieldViewManager
{
    /// <summary>
    /// Upper bound on the rows a wrapping field editor may use. OnKfiLoaded clamps explicit row
    /// counts to it and also uses it as the default maximum when no row count is configured.
    /// </summary>
    private const int MAX_LINES_LIMIT = 10;

    #region Fields
    private readonly AppContext _appContext;
    private readonly ILogger _logger;
    /// <summary>
    /// True only while SetFocusOnCurrentField runs. MoveToField checks it, so a move-to-field
    /// command raised while focus is being set in code does not start a new MoveToFieldAction.
    /// </summary>
    private bool _settingFocusOnField = false;
    /// <summary>
    /// The factory delegate runs only the first time a field or discovery form is opened. After
    /// that, the same instance is reused.
    /// </summary>
    private readonly Lazy<IItemProgressFactory> _itemProgressFactory;
    /// <summary>
    /// The provider is called on every read of ViewedImageScrollManager, so each scroll or reset
    /// acts on the image view current at that moment.
    /// </summary>
    private readonly Func<IViewedImage> _viewedImageProvider;
    private readonly IEventNotifier _eventNotifier;
    private readonly IMemoryServices _memoryServices;
    #endregion

    #region Events
    /// <summary>
    /// Raised when Escape reaches OnPreviewKeyDown.
    /// </summary>
    public event Action CancelRequested;
    /// <summary>
    /// Raised by OnPrintDocument while the panel is locked. Handlers run synchronously inside that
    /// lock.
    /// </summary>
    public event Action PrintDocument;
    #endregion

    #region Constructors
    /// <summary>
    /// Only app_context and get_item_progress_factory are null-checked; the other arguments are
    /// stored as given. Most commands are registered with the name of IsProcessingLocked, and their
    /// can-execute checks test that flag. HaltCommand is registered without the name and without a
    /// can-execute predicate.
    /// </summary>
    public KfiPanelPresenter(AppContext app_context,
                            Func<IItemProgressFactory> get_item_progress_factory,
                            Func<IViewedImage> viewed_image_provider,
                            IActiveDocumentViewManager active_document_view_manager,
                            IEventNotifier event_notifier,
                            IMemoryServices memory_services,
                            ILogger logger)
    {
        _appContext = app_context ?? throw new ArgumentNullException(nameof(app_context));
        if (get_item_progress_factory == null) throw new ArgumentNullException(nameof(get_item_progress_factory));
        _itemProgressFactory = new Lazy<IItemProgressFactory>(get_item_progress_factory);
        _viewedImageProvider = viewed_image_provider;
        ActiveDocument = active_document_view_manager;
        _eventNotifier = event_notifier;
        _memoryServices = memory_services;
        _logger = logger;

        // Create the ViewModel
        ViewModel = new KfiPanelViewModel();

        // Register Commands
        ViewModel.AddZoneCommand = Register(new DelegateCommand(EnabledAddZonePen, CanAddOrRecogniseZone),
            nameof(KfiPanelViewModel.IsProcessingLocked));
        // Has no can-execute predicate. It runs once the user has drawn a zone, and it relies on
        // CurrentField and CurrentZoneReference both being set by then.
        ViewModel.UserAddedZoneCommand = Register(new DelegateCommand(UserAddedZone), nameof(KfiPanelViewModel.IsProcessingLocked));
        ViewModel.DeleteDocumentCommand = Register(new DelegateCommand(DeleteDocument, CanDeleteDocument),
            nameof(KfiPanelViewModel.IsProcessingLocked));
        ViewModel.EmailDocumentCommand = Register(new DelegateCommand(EmailDocument, CanEmailDocument),
            nameof(KfiPanelViewModel.IsProcessingLocked));
        ViewModel.HaltCommand = Register(new DelegateCommand(AbortProcessing));
        ViewModel.KfiSelectionChangedCommand =
            Register(new DelegateCommand(OnKfiSelectionChanged, () => !ViewModel.IsProcessingLocked),
            nameof(KfiPanelViewModel.IsProcessingLocked));
        ViewModel.NextFieldCommand = Register(new DelegateCommand(() => { NextField(false); }, CanMoveToNextField),
            nameof(KfiPanelViewModel.IsProcessingLocked));
        ViewModel.OverrideValidationCommand = Register(new DelegateCommand(() => { NextField(true); }, CanMoveToNextField), nameof(KfiPanelViewModel.IsProcessingLocked));
        ViewModel.MoveToFieldCommand =
            Register(new DelegateCommand<KfiFieldInputViewModel>(f => { MoveToField(f); }, _ => !ViewModel.IsProcessingLocked),
                nameof(KfiPanelViewModel.IsProcessingLocked));
        // Not passed through Register. It handles panel-level keys (Escape and
        // Ctrl+Alt+Left/Right); per-field keys are wired separately in OnKfiLoaded.
        ViewModel.PreviewKeyDownCommand = new DelegateCommand<KeyEventArgs>(OnPreviewKeyDown);
        ViewModel.RecogniseZoneCommand =
            Register(new DelegateCommand(RecogniseZone, CanAddOrRecogniseZone),
                nameof(KfiPanelViewModel.IsProcessingLocked));
        ViewModel.PreviousFieldCommand = Register(new DelegateCommand(PreviousField, CanMoveToPreviousField), nameof(KfiPanelViewModel.IsProcessingLocked));
        ViewModel.PrintDocumentCommand = Register(new DelegateCommand(OnPrintDocument, CanPrintDocument),
            nameof(KfiPanelViewModel.IsProcessingLocked));
        ViewModel.RouteDocumentCommand = Register(new DelegateCommand(RouteDocument, CanRouteDocument), nameof(KfiPanelViewModel.IsProcessingLocked));
        ViewModel.ShowHiddenFieldsCommand = Register(new DelegateCommand(ShowHiddenFields, () => !ViewModel.IsProcessingLocked),
            nameof(KfiPanelViewModel.IsProcessingLocked));
        ViewModel.SubmitDocumentCommand = Register(new DelegateCommand(SubmitDocument, () => !ViewModel.IsProcessingLocked),
            nameof(KfiPanelViewModel.IsProcessingLocked));

        AttachViewModelEvents();
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// Receives every action that BeginAction lets through and is invoked without a null check. If
    /// it is unset, the resulting exception is caught and logged in BeginAction, and the lock is
    /// released.
    /// </summary>
    public Action<IKfiProfileAction> BeginActionCallback { get; set; }
    public KfiContext KfiContext { get; set; }
    public Job Job { get; set; }
    /// <summary>
    /// Checked first by the can-execute methods, so they return false instead of dereferencing a
    /// null KfiContext after DetachContexts.
    /// </summary>
    public bool IsContextAttached => KfiContext != null;

    bool IKfiViewManager.ShowingHiddenFields => ViewModel.ShowHiddenFields;
    #endregion

    #region Private Properties
    /// <summary>
    /// A new manager is built on every read from the current image view, the KFI's default image
    /// position and the FitToWindow setting (FitWidth when on, Percentage otherwise). Reading it
    /// with no KfiContext attached throws.
    /// </summary>
    private ViewedImageScrollManager ViewedImageScrollManager
    {
        get
        {
            var image_view = _viewedImageProvider();
            var window_position = KfiContext.KfiConfiguration.DefaultViewerImagePosition;
            var zoom_mode = _appContext.AppConfig.FitToWindow ? ZoomModes.FitWidth : ZoomModes.Percentage;
            return new ViewedImageScrollManager(image_view, window_position, zoom_mode, _logger);
        }
    }
    #endregion

    #region PresentationViewModel
    /// <summary>
    /// Only SplitterDistance is handled here; OnSplitterDistanceChanged writes the new distance
    /// back into the KFI configuration.
    /// </summary>
    protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        base.OnViewModelPropertyChanged(sender, e);

        if (e.PropertyName == nameof(KfiPanelViewModel.SplitterDistance)) OnSplitterDistanceChanged();
    }
    #endregion

    #region Implementation of IKfiViewManager
    public bool CanViewPages => true;

    public IActiveDocumentViewManager ActiveDocument { get; }

    /// <summary>
    /// The lock is forced on during the swap so can-execute checks report false, then restored to
    /// its earlier value rather than cleared. DetachContexts runs first so the old field view
    /// models are replaced. kfi_context must not be null, since its configuration name is read
    /// directly.
    /// </summary>
    public void AttachContexts(Job job, KfiContext kfi_context, bool allow_change_of_kfi, string[] available_kfi_names)
    {
        var processing_locked = ViewModel.IsProcessingLocked;
        ViewModel.IsProcessingLocked = true;
        try
        {
            DetachContexts();
            Job = job;
            KfiContext = kfi_context;
            ViewModel.AllowChangeOfKfi = allow_change_of_kfi;
            ViewModel.AvailableKfiNames = available_kfi_names;
            ViewModel.SelectedKfiName = kfi_context.KfiConfiguration.Name;

            // We may have missed KFI events if we launched PriraTor in profile mode.
            if (kfi_context.State.IsInitialised) OnKfiLoaded();
        }
        finally
        {
            ViewModel.IsProcessingLocked = processing_locked;
        }
    }

    /// <summary>
    /// Returns the view model to an empty state under a temporary lock, restoring the lock's
    /// earlier value afterwards. Job and KfiContext become null, so later calls that dereference
    /// them need a fresh AttachContexts.
    /// </summary>
    public void DetachContexts()
    {
        var processing_locked = ViewModel.IsProcessingLocked;
        ViewModel.IsProcessingLocked = true;
        try
        {
            Job = null;
            KfiContext = null;
            ViewModel.AllowChangeOfKfi = false;
            ViewModel.AvailableKfiNames = Array.Empty<string>();
            ViewModel.SelectedKfiName = string.Empty;
            ViewModel.AddZonePenEnabled = false;
            ViewModel.CurrentZoneReference = null;
            ViewModel.Fields = new List<KfiFieldInputViewModel>();
            ViewModel.ShowHiddenFields = false;
        }
        finally
        {
            ViewModel.IsProcessingLocked = processing_locked;
        }
    }

    /// <summary>
    /// Sets the same flag BeginAction sets. Any BeginAction call is then ignored until
    /// ProcessingUnlocked or ResumeInput clears it.
    /// </summary>
    public void ProcessingLocked()
    {
        ViewModel.IsProcessingLocked = true;
    }

    public void ProcessingUnlocked()
    {
        ViewModel.IsProcessingLocked = false;
    }

    /// <summary>
    /// Raised when the KFI's fields are ready; it rebuilds every field view model through
    /// OnKfiLoaded.
    /// </summary>
    void IKfiViewManager.FieldsInitialised()
    {
        OnKfiLoaded();
    }

    void IKfiViewManager.FieldSelected()
    {
        OnFieldSelected();
    }

    /// <summary>
    /// With no zone given, one is built from the page being viewed. ViewedPageIndex is zero-based
    /// and zone page numbers are one-based, hence the +1. The area is the field's display zone, or
    /// an empty rectangle when it has none.
    /// </summary>
    void IKfiViewManager.FieldZoneSelected(IKfiFieldContext field_context, FieldZone zone)
    {
        if (zone == null)
        {
            zone = new FieldZone
            {
                PageNumber = KfiContext.ViewManager.ActiveDocument.ViewedPageIndex + 1,
                Area = GetFieldDisplayZoneOrEmpty(field_context)
            };
        }

        // Zones hidden from the operator are still scrolled into view without zoom.
        // CurrentZoneReference is cleared, though, so no field zone is exposed to the view.
        if (field_context.FieldConfiguration.HideZoneFromOperator)
        {
            ViewedImageScrollManager.ScrollAreaIntoView(zone.Area, false);
            ViewModel.CurrentZoneReference = null;
        }
        else
        {
            SelectZoneInViewer(field_context, zone.PageNumber, zone.Area);
        }
    }

    /// <summary>
    /// Forwards to the job's profile view manager, so Job must already be attached.
    /// </summary>
    void IKfiViewManager.UpdateRegistrationPointStatus(bool using_rego_points, int minimum_points_required, int points_found,
                                                       bool has_rego_point_error)
    {
        Job.ProfileViewManager.UpdateRegistrationPointStatus(using_rego_points, minimum_points_required, points_found,
                                                             has_rego_point_error);
    }

    void IKfiViewManager.ResetViewToFirstPageOfActiveDocument()
    {
        Job.ProfileViewManager.ResetViewToFirstPageOfActiveDocument();
    }

    /// <summary>
    /// The snapshot is taken before the editor form opens, and the publish runs after ShowKfiForm
    /// returns. Changes made in the form are therefore compared against the settings as they were
    /// beforehand.
    /// </summary>
    public void ShowFieldForm(KfiFieldInputViewModel field_view_model)
    {
        var settings_change_tracker = new KfiSettingsChangePropagator(_appContext.Integrations.Connectors, _appContext.DependencyGraphManager, _logger, Job.KfiSessions, KfiContext);
        var document_details = KfiEditorUtil.GetActiveViewerDocumentInfoOrNull(Job.ViewManager, KfiContext);
        settings_change_tracker.SnapshotInUseKfis(_appContext.AppConfig.Kfis);
        KfiEditorUtil.ShowKfiForm(KfiForms.Editor, field_view_model.Index, _appContext, document_details, _itemProgressFactory.Value, Job.MainWindowHandle, _eventNotifier, _memoryServices, _logger);
        settings_change_tracker.PublishInUseKfiChanges(_appContext.AppConfig.Kfis);
    }

    /// <summary>
    /// Same snapshot, show and publish sequence as ShowFieldForm, but it opens the discovery form
    /// for the field's index.
    /// </summary>
    public void ShowDiscoveryForm(KfiFieldInputViewModel field_view_model)
    {
        var settings_change_tracker = new KfiSettingsChangePropagator(_appContext.Integrations.Connectors, _appContext.DependencyGraphManager, _logger, Job.KfiSessions, KfiContext);
        var document_details = KfiEditorUtil.GetActiveViewerDocumentInfoOrNull(Job.ViewManager, KfiContext);
        settings_change_tracker.SnapshotInUseKfis(_appContext.AppConfig.Kfis);
        KfiEditorUtil.ShowKfiForm(KfiForms.Discovery, field_view_model.Index, _appContext, document_details, _itemProgressFactory.Value, Job.MainWindowHandle, _eventNotifier, _memoryServices, _logger);
        settings_change_tracker.PublishInUseKfiChanges(_appContext.AppConfig.Kfis);
    }

    #region Private Methods
    /// <summary>
    /// Rebuilds the whole field list from the attached context on each call, timing the work and
    /// logging it in the finally block. The KFI's flags feed several can-execute checks, so those
    /// commands are re-queried first. The new list is assigned to ViewModel.Fields only once every
    /// field is built. OnFieldSelected runs last because it indexes that list.
    /// </summary>
    private void OnKfiLoaded()
    {
        var stop_watch = new Stopwatch();
        stop_watch.Start();
        _logger.LogInformation($"KFI: Name={KfiContext.KfiConfiguration.Name} FieldCount={KfiContext.Fields.Count}");
        try
        {
            ViewModel.ShowAddZoneButton = !KfiContext.KfiConfiguration.DisableAdhocOcrButton;
            ViewModel.ShowRecogniseZoneButton = !KfiContext.KfiConfiguration.DisableRecognitionButton;
            ViewModel.ShowShowHiddenFieldsButton = !KfiContext.KfiConfiguration.DisableShowButton;
            ViewModel.DeleteDocumentCommand.RaiseCanExecuteChanged();
            ViewModel.EmailDocumentCommand.RaiseCanExecuteChanged();
            ViewModel.HaltCommand.RaiseCanExecuteChanged();
            ViewModel.NextFieldCommand.RaiseCanExecuteChanged();
            ViewModel.PreviousFieldCommand.RaiseCanExecuteChanged();
            ViewModel.PrintDocumentCommand.RaiseCanExecuteChanged();
            ViewModel.RouteDocumentCommand.RaiseCanExecuteChanged();
            ViewModel.ShowHiddenFieldsCommand.RaiseCanExecuteChanged();
            ViewModel.SubmitDocumentCommand.RaiseCanExecuteChanged();

            // Captions are indented only in Single processing mode.
            var indent_captions = KfiContext.KfiConfiguration.KfiProcessingMode ==
                                  KfiProcessingModes.Single;

            var field_vms = new List<KfiFieldInputViewModel>();

            // Built once and shared by every field's browse-button query in the loop below.
            var kfi_placeholder_replacer = CreateKfiPlaceholderReplacer();

            foreach (var field_context in KfiContext.Fields)
            {
                var field = field_context.FieldConfiguration;

                // Example: a wrapping field with DisplayTextRowCount 25 clamps to 10, giving min =
                // max = 10; a count of 3 gives min = max = 3; a count of 0 gives min 1 and max 10.
                // A non-wrapping field gets min 1 and max 1.
                var min_lines = 1;
                int max_lines;
                if (field.DisplayAllowWrapping)
                {
                    if (field.DisplayTextRowCount > 0)
                    {
                        // Limit max lines count at 10
                        max_lines = field.DisplayTextRowCount.Clamp(1, MAX_LINES_LIMIT);
                        min_lines = max_lines;
                    }
                    else
                    {
                        // Ignore max lines count, just set some default of 10
                        max_lines = MAX_LINES_LIMIT;
                        min_lines = 1;
                    }
                }
                else
                {
                    max_lines = 1;
                }

                // When DisplayLength is not positive, MaxLength capped at 100 is used instead:
                // MaxLength 250 gives 100, MaxLength 40 gives 40. Locked is true when the field
                // accepts only list entries. The selection starts as an empty range at 0.
                var field_view_model = new KfiFieldInputViewModel
                    {
                        Index = field_context.Index,
                        AdhocZoneRecognitionAllowed = field.SupportsAdhocRecognition(),
                        AllowMultipleAdhocZoneSelections = field.AllowMultipleAdhocSelections,
                        CanShowDiscoveryFormMenuItem = field.RecognitionType ==
                                                       RecognitionTypes.DiscoveryForm,
                        Caption = BuildFieldCaption(field, field_context.State.TooltipMessage ?? string.Empty),
                        IsMandatory = field.IsMandatory,
                        DisplayIndentCount = field.DisplayIndentCount,
                        DisplayLength =
                            field.DisplayLength > 0 ? field.DisplayLength : Math.Min(field.MaxLength, 100),
                        BrowseButtonVisible = new FieldSupportsBrowsingQuery(KfiContext,
                                                                             field,
                                                                             kfi_placeholder_replacer,
                                                                             _appContext,
                                                                             _logger).Execute(),
                        EditControlVisible = field_context.State.Visible,
                        EditorControlType = DetermineEditorControlType(field_context),
                        IsReadOnly = field.DisableDataEntry,
                        FontSize = KfiContext.KfiConfiguration.FontSize,
                        IndentCaption = indent_captions,
                        LabelFontSize = KfiContext.KfiConfiguration.LabelFontSize,
                        ListItems = field_context.State.ListItems ?? [],
                        Locked = !field.AcceptNonListEntry,
                        MaxLength = field.MaxLength,
                        MinLines = min_lines,
                        MaxLines = max_lines,
                        RetainCheckBoxVisible = CanShowRetainCheckBox(field_context.State),
                        RetainChecked = field_context.State.Retain,
                        SelectedIndex = field_context.State.ListIndex,
                        TextSelectionRange = new TextSelectionRangeViewModel(0, 0),
                        Text = field_context.State.FieldValue,
                        Visible = field_context.State.Visible
                    };
                // Reads only its arguments, so it can run before this view model is in
                // ViewModel.Fields.
                RefreshFieldError(field_view_model, field_context, KfiContext);

                // Each lambda captures its own field_view_model, so the handler acts on that field
                // without looking up an index.
                field_view_model.BrowseCommand = new DelegateCommand(() => { BrowseForValue(field_view_model); });
                field_view_model.ShowFieldInfoCommand = new DelegateCommand(() => { ShowFieldInfo(field_view_model); });
                field_view_model.PreviewKeyDownCommand = new DelegateCommand<KeyEventArgs>(e =>
                {
                    OnFieldPreviewKeyDown(field_view_model, e);
                });
                field_view_model.RetainChangedCommand = new DelegateCommand<bool>(is_checked =>
                {
                    OnRetainChangedByUser(field_view_model, is_checked);
                });
                field_view_model.ResetCommand = new DelegateCommand(() => { ResetFieldValue(field_view_model); });
                field_view_model.RetainCheckAllCommand = new DelegateCommand(OnRetainCheckAll);
                field_view_model.RetainUncheckAllCommand = new DelegateCommand(OnRetainUncheckAll);
                field_view_model.ShowDiscoveryFormCommand = new DelegateCommand(() => { ShowDiscoveryForm(field_view_model); });
                field_view_model.ShowFieldFormCommand = new DelegateCommand(() => { ShowFieldForm(field_view_model); });

                // Routes Text and SelectedIndex edits to OnFieldTextChanged and
                // OnFieldSelectedIndexChanged.
                field_view_model.PropertyChanged += OnFieldViewModelPropertyChanged;
                field_vms.Add(field_view_model);
            }


            // LayoutMode is set before the splitter conversion, because the conversion measures
            // height in Single mode and width otherwise.
            ViewModel.LayoutMode = KfiContext.KfiConfiguration.KfiProcessingMode;
            var splitter_distance =
                ConvertPanelDimensionsToSplitterDistance(ViewModel.LayoutMode,
                                                         KfiContext.KfiConfiguration.PanelDimensions);
            // A null result means the view is not yet in a window, and the splitter is left as it
            // is. Setting it fires OnSplitterDistanceChanged, which writes the converted
            // dimensions back into the configuration.
            if (splitter_distance.HasValue) ViewModel.SplitterDistance = splitter_distance.Value;

            // Must be assigned before OnFieldSelected, which indexes this list with
            // CurrentFieldIndex.
            ViewModel.Fields = field_vms;

            // Resets the viewer before OnFieldSelected, so a freshly loaded KFI starts from the
            // default view.
            ViewedImageScrollManager.ResetToDefault();
            OnFieldSelected();
        }
        finally
        {
            stop_watch.Stop();
            _logger.LogInformation($"KFI: Contents populated in {stop_watch.ElapsedMilliseconds}ms");
        }
    }

    /// <summary>
    /// Each call starts from the job's replacer and adds a KFI-level handler and a field-level
    /// handler. The result is a new replacer that reflects the current KfiContext.
    /// </summary>
    private PlaceholderReplacer CreateKfiPlaceholderReplacer()
    {
        return Job.JobConfiguration.JobPlaceholderReplacer(_appContext, _logger)
            .RegisterHandler(new KfiPlaceholderHandler(KfiContext.KfiConfiguration))
            .RegisterHandler(new KfiFieldPlaceholderHandler(KfiContext, _logger));
    }

    /// <summary>
    /// Does nothing unless a context is attached and initialised. The EnsureFieldsInitialisedAction
    /// goes through BeginAction, so it is dropped if processing is locked at that moment.
    /// </summary>
    public void ReloadFields()
    {
        if (KfiContext?.State?.IsInitialised ?? false)
        {
            OnKfiLoaded();
            EnsureFieldsInitialised();
        }
    }

    /// <summary>
    /// In every mode other than Single the box is shown. In Single mode it is shown only for fields
    /// whose state is visible.
    /// </summary>
    private bool CanShowRetainCheckBox(IProcessingFieldState field_state)
    {
        return ViewModel.LayoutMode != KfiProcessingModes.Single || field_state.Visible;
    }
    
    /// <summary>
    /// Example: Name "Amount" with tooltip "required" gives "Amount (required)"; an empty tooltip
    /// gives just "Amount".
    /// </summary>
    private static string BuildFieldCaption(KfiFieldConfiguration field, string tooltip_message)
    {
        if (string.IsNullOrEmpty(tooltip_message)) return field.Name;

        return field.Name + " (" + tooltip_message + ")";
    }

    /// <summary>
    /// A combo box is used only with two or more list items, so a single item still gets a text
    /// box. Wrapping fields get a multiline box.
    /// </summary>
    private static EditorControlTypes DetermineEditorControlType(IKfiFieldContext field_context)
    {
        if ((field_context.State.ListItems?.Count ?? 0) > 1) return EditorControlTypes.ComboBox;

        if (field_context.FieldConfiguration.DisplayAllowWrapping) return EditorControlTypes.MultilineTextBox;

        return EditorControlTypes.TextBox;
    }

    /// <summary>
    /// Queued at Input priority, so it runs after the current handler returns. When there is no
    /// view or dispatcher, the callback is dropped.
    /// </summary>
    private void QueueInputOperation(Action callback)
    {
        View?.Dispatcher?.InvokeAsync(callback, DispatcherPriority.Input);
    }

    /// <summary>
    /// CurrentField is reassigned only when it is a different instance, which avoids a redundant
    /// change notification. A negative CurrentFieldIndex means no field is current; the warning is
    /// logged only when the KFI has fields.
    /// </summary>
    private void OnFieldSelected()
    {
        if (KfiContext.CurrentFieldIndex >= 0)
        {
            if (!ReferenceEquals(ViewModel.CurrentField, ViewModel.Fields[KfiContext.CurrentFieldIndex]))
                ViewModel.CurrentField = ViewModel.Fields[KfiContext.CurrentFieldIndex];

            QueueInputOperation(SetFocusOnCurrentField);
        }
        else
        {
            if (KfiContext.Fields.Any()) _logger.LogWarning("No field selected");

            ViewModel.CurrentField = null;
        }

        // These four commands depend on CurrentField or CurrentFieldIndex, so they are re-queried
        // after each selection.
        ViewModel.AddZoneCommand.RaiseCanExecuteChanged();
        ViewModel.RecogniseZoneCommand.RaiseCanExecuteChanged();
        ViewModel.PreviousFieldCommand.RaiseCanExecuteChanged();
        ViewModel.NextFieldCommand.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Runs later on the dispatcher. Setting IsFocused to true and then straight back to false
    /// sends a notification for each change, so the next focus request also raises one. The flag
    /// around it stops MoveToField from starting an action in response.
    /// </summary>
    private void SetFocusOnCurrentField()
    {
        _settingFocusOnField = true;
        try
        {
            var field = ViewModel.CurrentField;
            var display_index = field.Index + 1;
            _logger.LogInformation($"Focusing on input control for field #{display_index}");

            field.IsFocused = true;
            field.IsFocused = false;
        }
        finally
        {
            _settingFocusOnField = false;
        }
    }

    /// <summary>
    /// Writes only while an initialised context is attached, so splitter moves during detach or
    /// before loading do not overwrite the stored panel dimensions.
    /// </summary>
    private void OnSplitterDistanceChanged()
    {
        if (IsContextAttached && KfiContext.State.IsInitialised)
            KfiContext.KfiConfiguration.PanelDimensions =
                ConvertSplitterDistanceToPanelDimensions(ViewModel.LayoutMode, ViewModel.SplitterDistance);
    }

    /// <summary>
    /// Passes false for include_pending_field_value, so unsaved text in the current field is not
    /// attached to the switch action.
    /// </summary>
    private void OnKfiSelectionChanged()
    {
        var action = new SwitchKfiAction { KfiName = ViewModel.SelectedKfiName };
        BeginAction(action, false);
    }

    /// <summary>
    /// Both zone commands need an unlocked panel and a current field that allows ad hoc zone
    /// recognition.
    /// </summary>
    private bool CanAddOrRecogniseZone()
    {
        return !ViewModel.IsProcessingLocked &&
               (ViewModel.CurrentField?.AdhocZoneRecognitionAllowed ?? false);
    }

    private void EnabledAddZonePen()
    {
        //We mess about with this to guarantee it triggers the PropertyChanged event. 
        ViewModel.AddZonePenEnabled = false;
        ViewModel.AddZonePenEnabled = true;
    }

    /// <summary>
    /// Needs CurrentField and CurrentZoneReference to be set. The pen is turned off unless several
    /// ad hoc selections are allowed. The same CurrentZoneReference area is then sent for
    /// recognition.
    /// </summary>
    private void UserAddedZone()
    {
        var field = KfiContext.Fields[ViewModel.CurrentField.Index].FieldConfiguration;

        ViewedImageScrollManager.ScrollAreaIntoView(ViewModel.CurrentZoneReference.FieldZone.Area, field.ZoomInOnZone);
        if (!ViewModel.CurrentField.AllowMultipleAdhocZoneSelections) ViewModel.AddZonePenEnabled = false;

        RecogniseZone();
    }

    /// <summary>
    /// Deleting needs both the KFI and the job configuration to allow it.
    /// </summary>
    private bool CanDeleteDocument()
    {
        if (!IsContextAttached || ViewModel.IsProcessingLocked) return false;

        return !KfiContext.KfiConfiguration.DisableKfiDelete && !Job.JobConfiguration.DisableDelete();
    }

    /// <summary>
    /// Any answer other than Yes leaves the document untouched. The message is also written to the
    /// log.
    /// </summary>
    private void DeleteDocument()
    {
        var message = "Are you sure you really want to delete this image?";
        _logger.LogInformation(message);
        if (SafeMessageBox.Show(Job.MainWindow, message, ApplicationInstance.ApplicationInfo.ApplicationName, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
        {
            var action = new DeleteDocumentAction();
            BeginAction(action);
        }
    }

    private bool CanEmailDocument()
    {
        if (!IsContextAttached || ViewModel.IsProcessingLocked) return false;

        return !KfiContext.KfiConfiguration.DisableKfiEmail;
    }

    private void EmailDocument()
    {
        var action = new EmailDocumentAction();
        BeginAction(action);
    }

    /// <summary>
    /// Goes through BeginAction like every other action, so the lock check there applies to it.
    /// </summary>
    private void AbortProcessing()
    {
        var action = new AbortProfilingAction();
        BeginAction(action);
    }

    /// <summary>
    /// Shared by NextFieldCommand and OverrideValidationCommand; the two differ only in the
    /// OverrideValidation flag of the action.
    /// </summary>
    private bool CanMoveToNextField()
    {
        return IsContextAttached && KfiContext.State.IsInitialised && !ViewModel.IsProcessingLocked;
    }

    private void NextField(bool override_validation)
    {
        var action = new NextFieldAction { OverrideValidation = override_validation };
        BeginAction(action);
    }

    /// <summary>
    /// Ignored during a programmatic focus change, while locked, or when the field is already
    /// current. StopOnField is set so processing halts on the target field.
    /// </summary>
    private void MoveToField(KfiFieldInputViewModel field)
    {
        if (_settingFocusOnField) return;
        if (ViewModel.IsProcessingLocked) return;
        if (ReferenceEquals(field, ViewModel.CurrentField)) return;

        var action = new MoveToFieldAction { FieldIndex = field.Index, StopOnField = true };
        BeginAction(action);
    }

    /// <summary>
    /// Modifiers comes from the static Keyboard import and is compared for equality, so
    /// Ctrl+Alt+Shift+Left does not match. Exceptions are logged and not rethrown.
    /// </summary>
    private void OnPreviewKeyDown(KeyEventArgs e)
    {
        try
        {
            switch (e.Key)
            {
                case Key.Escape:
                    CancelRequested?.Invoke();
                    e.Handled = true;
                    break;

                case Key.Left:
                    if (Modifiers == (ModifierKeys.Control | ModifierKeys.Alt) && !ViewModel.IsProcessingLocked)
                    {
                        MoveToNextFieldWithHitValue(false);
                        e.Handled = true;
                    }

                    break;

                case Key.Right:
                    if (Modifiers == (ModifierKeys.Control | ModifierKeys.Alt) && !ViewModel.IsProcessingLocked)
                    {
                        MoveToNextFieldWithHitValue(true);
                        e.Handled = true;
                    }

                    break;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Walks from the next field in the given direction to the first field that is unprocessed, or
    /// processed with a value other than its BlankValue (compared case-insensitively). Example with
    /// five fields, current index 1, forwards: field 2 is processed and blank, field 3 is
    /// unprocessed. The walk stops after 3 with the index at 4, and the step back gives 3. With no
    /// hit, it lands on the last or first field.
    /// </summary>
    private void MoveToNextFieldWithHitValue(bool move_forwards)
    {
        try
        {
            var step_size = move_forwards ? 1 : -1;

            var current_field_index = ViewModel.CurrentField.Index + step_size;
            var found_hit_value = false;
            while (current_field_index >= 0 && current_field_index < KfiContext.Fields.Count && !found_hit_value)
            {
                var current_field_context = KfiContext.Fields[current_field_index];
                if (current_field_context.State.IsProcessed)
                {
                    found_hit_value = !string.Equals(current_field_context.State.FieldValue,
                                                     current_field_context.FieldConfiguration.BlankValue,
                                                     StringComparison.CurrentCultureIgnoreCase);
                }
                else
                {
                    found_hit_value = true;
                }

                current_field_index += step_size;
            }

            // The loop always steps once past the field it stopped on, so this step undoes it. If
            // the current field is already at the end, the index returns to the current field and
            // MoveToField ignores it.
            current_field_index -= step_size;
            var field_view_model = ViewModel.Fields[current_field_index];
            MoveToField(field_view_model);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Shortcuts match the modifier state exactly. Ctrl+E clears the text, and the Ctrl and
    /// Ctrl+Shift letter keys change case through TransformFieldTextOrSelectedText. Enter, Space
    /// and plus act only with no modifiers. Exceptions are logged and not rethrown.
    /// </summary>
    private void OnFieldPreviewKeyDown(KfiFieldInputViewModel field_view_model, KeyEventArgs e)
    {
        try
        {
            var field = KfiContext.Fields[field_view_model.Index].FieldConfiguration;

            if (Modifiers == ModifierKeys.Control)
                switch (e.Key)
                {
                    case Key.E:
                        field_view_model.Text = string.Empty;
                        e.Handled = true;
                        break;

                    case Key.L:
                        TransformFieldTextOrSelectedText(field_view_model, text => text.ChangeTo(CaseChanges.Lower));
                        e.Handled = true;
                        break;

                    case Key.T:
                        TransformFieldTextOrSelectedText(field_view_model, text => text.ChangeTo(CaseChanges.Proper));
                        e.Handled = true;
                        break;

                    case Key.U:
                        TransformFieldTextOrSelectedText(field_view_model, text => text.ChangeTo(CaseChanges.Upper));
                        e.Handled = true;
                        break;
                }

            else if (Modifiers == (ModifierKeys.Control | ModifierKeys.Shift))
                switch (e.Key)
                {
                    case Key.T:
                        TransformFieldTextOrSelectedText(field_view_model,
                                                         text => text.ChangeTo(CaseChanges.InvertProper));
                        e.Handled = true;
                        break;

                    case Key.U:
                        TransformFieldTextOrSelectedText(field_view_model, text => text.ChangeTo(CaseChanges.Invert));
                        e.Handled = true;
                        break;
                }

            else if (Modifiers == ModifierKeys.None)
                switch (e.Key)
                {
                    // Auto-complete runs only for non-empty date fields with AutoCompleteDate set.
                    // NotApplied leaves the key unhandled, so Enter keeps its usual effect. A
                    // parse failure shows a warning and consumes the key.
                    case Key.Enter:
                        if (field.IsDate && field.AutoCompleteDate && !string.IsNullOrEmpty(field_view_model.Text))
                        {
                            var autocomplete_result =
                                field.AutoCompleteDateText(field_view_model.Text ?? string.Empty, _logger);
                            switch (autocomplete_result.Status)
                            {
                                case AutoCompleteDateStatus.NotApplied:
                                    // Do nothing.
                                    break;

                                case AutoCompleteDateStatus.CompletedOk:
                                    field_view_model.Text = autocomplete_result.NewVaue;
                                    e.Handled = true;
                                    break;

                                case AutoCompleteDateStatus.FailedToParse:
                                    field_view_model.ErrorLevel = ErrorLevels.Warning;
                                    field_view_model.ErrorMessage = "Auto complete date failed";
                                    field_view_model.HasError = true;
                                    e.Handled = true;
                                    break;
                            }
                        }

                        break;

                    // On an OMR field, Space toggles the mark. On an empty date field it enters
                    // today's date, and on an empty numeric field with format "99:99" it enters
                    // the current time. If the field already has text, the method returns without
                    // handling the key, so the space is typed normally.
                    case Key.Space:
                        if (field.RecognitionType == RecognitionTypes.OmrMark)
                        {
                            ToggleOmrValue(field_view_model);
                            e.Handled = true;
                        }
                        else if (field.IsDate)
                        {
                            if (!string.IsNullOrEmpty(field_view_model.Text)) return; //Field has text, do nothing
                            _logger.LogInformation("Applying current date as field text");
                            field_view_model.Text = field.FormatCurrentDate();
                            e.Handled = true;
                        }
                        else if (field.IsNumeric && field.Format == "99:99")
                        {
                            if (!string.IsNullOrEmpty(field_view_model.Text)) return; //Field has text, do nothing

                            _logger.LogInformation("Applying current time as field text");
                            field_view_model.Text = FieldDateTimeFormatter.FormatCurrentTime();
                            e.Handled = true;
                        }

                        break;

                    // Both the keypad plus and the main plus key open the date offset popup. It is
                    // positioned below the control the key came from, and that control must be a
                    // FrameworkElement or the cast throws into the catch below.
                    case Key.Add:
                    case Key.OemPlus:

                        if (field.IsDate)
                        {
                            var input_control = (FrameworkElement)e.OriginalSource;
                            ShowDateOffsetPopup(field, field_view_model, input_control);
                            e.Handled = true;
                        }

                        break;
                }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Example: Text "hello world" with selection Start 6, Length 5 and an upper-case transform
    /// becomes "hello WORLD", and the selection is reset to (6, 5). With no selection, the whole
    /// text is transformed and the caret keeps its start, clamped to the new length. A selection
    /// running past the end logs a warning and changes nothing.
    /// </summary>
    private void TransformFieldTextOrSelectedText(KfiFieldInputViewModel field_view_model, Func<string, string> transform)
    {
        if (string.IsNullOrEmpty(field_view_model.Text)) return;

        if (field_view_model.TextSelectionRange != null && field_view_model.TextSelectionRange.Length > 0)
        {
            if (field_view_model.TextSelectionRange.Start + field_view_model.TextSelectionRange.Length <= field_view_model.Text.Length)
            {
                var new_field_text = new StringBuilder(field_view_model.Text);
                var original_selected_text = field_view_model.Text.Substring(field_view_model.TextSelectionRange.Start, field_view_model.TextSelectionRange.Length);
                var new_selected_text = transform(original_selected_text);
                new_field_text.Remove(field_view_model.TextSelectionRange.Start, field_view_model.TextSelectionRange.Length);
                new_field_text.Insert(field_view_model.TextSelectionRange.Start, new_selected_text);
                var selection_start_index = field_view_model.TextSelectionRange.Start;
                // Assigning Text reaches OnFieldTextChanged, which reapplies the field's IndexCase
                // when one is configured.
                field_view_model.Text = new_field_text.ToString();
                field_view_model.TextSelectionRange = new TextSelectionRangeViewModel(selection_start_index, new_selected_text.Length);
            }
            else
            {
                _logger.LogWarning("Invalid text selection range");
            }
        }
        else
        {
            var selection_start = field_view_model.TextSelectionRange?.Start ?? 0;
            field_view_model.Text = transform(field_view_model.Text);
            var new_field_text_length = field_view_model.Text.Length;
            var new_selection_start = selection_start.Clamp(0, new_field_text_length);
            field_view_model.TextSelectionRange = new TextSelectionRangeViewModel(new_selection_start, 0);
        }
    }

    /// <summary>
    /// Only Text and SelectedIndex changes are acted on; every other property is ignored.
    /// </summary>
    private void OnFieldViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        var field_view_model = sender as KfiFieldInputViewModel;

        switch (e.PropertyName)
        {
            case nameof(KfiFieldInputViewModel.Text):
                {
                    OnFieldTextChanged(field_view_model);
                }
                break;

            case nameof(KfiFieldInputViewModel.SelectedIndex):
                {
                    OnFieldSelectedIndexChanged(field_view_model);
                }
                break;
        }
    }

    /// <summary>
    /// Applies the field's configured IndexCase to every text edit. Failures are logged and not
    /// rethrown.
    /// </summary>
    private void OnFieldTextChanged(KfiFieldInputViewModel field_view_model)
    {
        try
        {
            var field = KfiContext.Fields[field_view_model.Index].FieldConfiguration;
            if (field.IndexCase != CaseChanges.None)
                field_view_model.Text = field_view_model.Text.ChangeTo(field.IndexCase);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Acts only on discovery fields that return a zone, with more than one result and a real
    /// selection. SelectedIndex is used directly as an index into DiscoveryResults, so list
    /// positions must match result positions.
    /// </summary>
    private void OnFieldSelectedIndexChanged(KfiFieldInputViewModel field_view_model)
    {
        try
        {
            var field_context = KfiContext.Fields[field_view_model.Index];
            var field = field_context.FieldConfiguration;

            if (field.RecognitionType == RecognitionTypes.DiscoveryForm
                && field.DiscoveryMatchReturnMode is DiscoveryMatchReturnMode.TextAndZone or DiscoveryMatchReturnMode.Zone
                && field_context.State.DiscoveryResults?.Count > 1
                && field_view_model.SelectedIndex > -1)
            {
                var discovery_result = field_context.State.DiscoveryResults[field_view_model.SelectedIndex];
                var match_display_manager = new RecognitionMatchDisplayManager(KfiContext.ViewManager, KfiContext.DocumentSummary, _logger);
                match_display_manager.DisplayMatch(field_context, discovery_result.Area, discovery_result.PageNumber);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Includes the pending field value, but passes false for user_committing_field, so no field is
    /// marked as user-committed.
    /// </summary>
    private void BrowseForValue(KfiFieldInputViewModel field_view_model)
    {
        var action = new BrowseForValueAction { FieldIndex = field_view_model.Index };
        BeginAction(action, true, false);
    }

    /// <summary>
    /// Same flags as browsing: the pending text travels with the reset, and no field is marked as
    /// user-committed.
    /// </summary>
    private void ResetFieldValue(KfiFieldInputViewModel field_view_model)
    {
        var action = new ResetFieldAction { FieldIndex = field_view_model.Index };
        BeginAction(action, true, false);
    }

    /// <summary>
    /// Shows one dialog built from a single provider over the KFI and field configuration and
    /// state.
    /// </summary>
    private void ShowFieldInfo(KfiFieldInputViewModel field_view_model)
    {
        var field_context = KfiContext.Fields[field_view_model.Index];

        var providers = new IDocumentPropertiesProvider[]
        {
            new FieldInfoPropertiesProvider(KfiContext.KfiConfiguration, KfiContext.State, field_context.FieldConfiguration, field_context.State)
        };

        var caption = "Field Information";

        DocumentPropertiesView.ShowDialog(providers, string.Empty, caption, _appContext, Job.MainWindowHandle, _logger);
    }

    /// <summary>
    /// A ViewedPageIndex of -1 means no page is being viewed, and the user is prompted instead.
    /// Otherwise the action copies the current field's index, the page, the zone area and a copy of
    /// the text selection. CurrentZoneReference and the field's TextSelectionRange must not be
    /// null.
    /// </summary>
    private void RecogniseZone()
    {
        if (ActiveDocument.ViewedPageIndex == -1)
        {
            KfiContext.UserPrompts.ZonePageMissingError("Please select a page within the active document before drawing a zone.");
        }
        else
        {
            var action = new RecogniseAdhocZoneAction
            {
                FieldIndex = ViewModel.CurrentField.Index,
                PageIndex = ActiveDocument.ViewedPageIndex,
                ZoneRectangle = ViewModel.CurrentZoneReference.FieldZone.Area,
                TextSelectionRange = new TextSelectionRange
                {
                    Start = ViewModel.CurrentField.TextSelectionRange.Start,
                    Length = ViewModel.CurrentField.TextSelectionRange.Length
                }
            };
            BeginAction(action, true, false);
        }
    }

    private void ToggleOmrValue(KfiFieldInputViewModel field_view_model)
    {
        var action = new ToggleOmrValueAction { FieldIndex = field_view_model.Index };
        BeginAction(action, true, false);
    }

    /// <summary>
    /// Returns false on the first field (index 0) as well as when detached, uninitialised or
    /// locked.
    /// </summary>
    private bool CanMoveToPreviousField()
    {
        if (!IsContextAttached || !KfiContext.State.IsInitialised || ViewModel.IsProcessingLocked) return false;

        return KfiContext.CurrentFieldIndex > 0;
    }

    /// <summary>
    /// Moves to the nearest earlier field whose view model is visible, which counts overrides and
    /// ShowHiddenFields. When none is visible, nothing happens.
    /// </summary>
    private void PreviousField()
    {
        for (var i = ViewModel.CurrentField.Index - 1; i >= 0; i--)
            if (ViewModel.Fields[i].Visible)
            {
                var action = new MoveToFieldAction { FieldIndex = i };
                BeginAction(action);
                break;
            }
    }

    private bool CanPrintDocument()
    {
        return IsContextAttached && !ViewModel.IsProcessingLocked && !KfiContext.KfiConfiguration.DisableKfiPrint &&
               !Job.JobConfiguration.DisablePrint();
    }

    /// <summary>
    /// Locks the panel while PrintDocument handlers run. Afterwards the flag is set to false, not
    /// back to its earlier value.
    /// </summary>
    private void OnPrintDocument()
    {
        ViewModel.IsProcessingLocked = true;
        try
        {
            PrintDocument?.Invoke();
        }
        finally
        {
            ViewModel.IsProcessingLocked = false;
        }
    }

    private bool CanRouteDocument()
    {
        if (!IsContextAttached || ViewModel.IsProcessingLocked) return false;

        return !KfiContext.KfiConfiguration.DisableKfiRoute;
    }

    private void RouteDocument()
    {
        var action = new RedirectDocumentAction();
        BeginAction(action);
    }

    /// <summary>
    /// Toggles the panel-wide flag and recomputes Visible for every field, so hidden fields appear
    /// or disappear together.
    /// </summary>
    private void ShowHiddenFields()
    {
        ViewModel.ShowHiddenFields = !ViewModel.ShowHiddenFields;
        foreach (var field in KfiContext.Fields) UpdateFieldVisibility(ViewModel.Fields[field.Index], field);
    }

    private void SubmitDocument()
    {
        var action = new SubmitDocumentAction();
        BeginAction(action);
    }

    private void EnsureFieldsInitialised()
    {
        BeginAction(new EnsureFieldsInitialisedAction());
    }

    /// <summary>
    /// Dispatcher.Invoke blocks until the empty delegate runs at Background priority. Work already
    /// queued at higher priorities therefore runs before this method returns.
    /// </summary>
    void IKfiViewManager.SubmitStarted()
    {
        View?.Dispatcher?.Invoke(() =>
        {
            // Force processing of the event queue.
        }, DispatcherPriority.Background);
    }
    
    /// <summary>
    /// Central gate for every action. If the panel is already locked, the action is dropped with a
    /// warning. On success the lock stays set until ResumeInput or ProcessingUnlocked clears it; if
    /// anything here throws, the lock is released in the catch.
    /// </summary>
    private void BeginAction(IKfiProfileAction profile_action, bool include_pending_field_value = true, bool user_committing_field = true)
    {
        if (ViewModel.IsProcessingLocked)
        {
            _logger.LogWarning($"Ignoring {profile_action.Type} while KFI processing is locked");
            
            return;
        }
        ViewModel.IsProcessingLocked = true;

        try
        {
            // Visibility overrides from the previous resume are removed before the action starts,
            // so ResumeInput decides afresh which hidden fields to show.
            foreach (var field in ViewModel.Fields)
                ResetFieldVisibility(field, KfiContext.Fields[field.Index]);

            if (include_pending_field_value && ViewModel.CurrentField != null)
            {
                ResetFieldItemSelectionIfTextChanged(ViewModel.CurrentField);
                // Uses ordinal comparison, so an edit that changes only the case still counts as a
                // pending value.
                if (!string.Equals(ViewModel.CurrentField.Text, KfiContext.Fields[ViewModel.CurrentField.Index].State.FieldValue))
                    profile_action.PendingFieldValue = new PendingFieldValue
                    {
                        FieldIndex = ViewModel.CurrentField.Index,
                        FieldValue = ViewModel.CurrentField.Text,
                        SelectedIndex = ViewModel.CurrentField.SelectedIndex
                    };

                // Zone edits are committed with the pending value, so a resized zone on the
                // current field is stored before the action runs.
                CommitCurrentFieldZoneChanges();
            }

            // UserCommitted later stops RefreshFieldError from suppressing no-result and
            // list-match warnings on these fields.
            if (user_committing_field && ViewModel.CurrentField != null)
                //Set UserCommitted flag on all fields until and including CurrentField
                for (var i = 0; i <= ViewModel.CurrentField.Index; i++)
                    ViewModel.Fields[i].UserCommitted = true;

            BeginActionCallback(profile_action);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            ViewModel.IsProcessingLocked = false;
        }
    }

    /// <summary>
    /// Runs only when the current field has a zone. Its area is compared with the user-drawn zone,
    /// or the configured zone when none is drawn. A differing area is stored as the user-drawn
    /// zone.
    /// </summary>
    private void CommitCurrentFieldZoneChanges()
    {
        try
        {
            if (ViewModel.CurrentField.FieldZone != null)
            {
                var field_context = KfiContext.Fields[ViewModel.CurrentField.Index];
                var current_zone_area = field_context.State.UserDrawnZoneRectangle ?? field_context.State.ZoneRectangle;
                if (ViewModel.CurrentField.FieldZone.Area != current_zone_area)
                {
                    _logger.LogDebug("Applying user zone rectangle changes to field #{FieldNumber}. OldValue={OldValue} NewValue={NewValue}", field_context.Number, current_zone_area, ViewModel.CurrentField.FieldZone.Area);
                    field_context.State.UserDrawnZoneRectangle = ViewModel.CurrentField.FieldZone.Area;
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    ///     Accessibility hack: Deselect item selection if text is later manually edited, otherwise the index may actually be
    ///     behind.
    /// </summary>
    private void ResetFieldItemSelectionIfTextChanged(KfiFieldInputViewModel field)
    {
        // Example: list items "Red" and "Blue" with SelectedIndex 1 and Text "blue" keep the
        // selection, since the comparison ignores case. Text "Bluish" resets it to -1, and so does
        // an index at or past the item count.
        try
        {
            if (field.SelectedIndex > -1)
            {
                var list_items_count = field.ListItems.Count;
                if (field.SelectedIndex < list_items_count)
                {
                    var current_selection_text = field.ListItems[field.SelectedIndex];
                    if (!string.Equals(field.Text, current_selection_text, StringComparison.CurrentCultureIgnoreCase))
                        field.SelectedIndex = -1;
                }
                else
                {
                    field.SelectedIndex = -1;
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Called when an action finishes. It re-shows fields that still need attention, refreshes
    /// every field's error, restores selection and focus, and updates the viewer zone. The finally
    /// block always clears the lock, even when something fails.
    /// </summary>
    public void ResumeInput(bool ready_to_submit)
    {
        try
        {
            // If we have a field selected, ensure its shown, even partially and even if the user explicitly hid it using
            // it's field hiding rules - as we always want the user to "fix" the current field
            if (ViewModel.CurrentField != null && !ready_to_submit)
                ShowHiddenField(ViewModel.CurrentField, KfiContext.Fields[ViewModel.CurrentField.Index]);

            // Check if other non-hidden fieds have failed validation and should be reshown.
            foreach (var context in KfiContext.Fields)
            {
                var field = ViewModel.Fields[context.Index];
                // Errors are recomputed for every field, not only the current one, since an action
                // can change validation anywhere.
                RefreshFieldError(field, context, KfiContext);

                // Dont check for hidden errors of already skipped fields
                if (field.HasError && !context.State.WasSkipped) ShowHiddenField(field, context);
            }

            OnFieldSelected();

            // Focus on current field
            if (ViewModel.CurrentField != null)
            {
                // Looks up by CurrentFieldIndex. OnFieldSelected has just made CurrentField match
                // that index.
                var field_context = KfiContext.Fields[KfiContext.CurrentFieldIndex];

                // A selection range stored on the field state is used once and then cleared, so
                // later resumes fall back to the field's default cursor location.
                if (field_context.State.TextSelectionRange != null)
                {
                    var r = field_context.State.TextSelectionRange;
                    ViewModel.CurrentField.TextSelectionRange = new TextSelectionRangeViewModel(r.Start, r.Length);
                    field_context.State.TextSelectionRange = null;
                }
                else
                {
                    SetDefaultFieldTextSelection(ViewModel.CurrentField, field_context);
                }

                // Opens the drop-down only on an empty combo box field. It is queued at the same
                // Input priority as the focus operation from OnFieldSelected, so it runs after it.
                if (field_context.FieldConfiguration.AutoDropDown &&
                    ViewModel.CurrentField.EditorControlType == EditorControlTypes.ComboBox
                    && string.IsNullOrEmpty(ViewModel.CurrentField.Text))
                    QueueInputOperation(() =>
                                        {
                                            _logger.LogInformation(
                                                $"Opening combobox drop down on field #{field_context.Number}");
                                            ViewModel.CurrentField.ShowDropDown = true;
                                        });

                // Background priority is lower than Input, so enabling the pen comes after focus
                // and drop-down handling. Unlike QueueInputOperation, this needs a non-null View.
                if (field_context.FieldConfiguration.ActivateAddZonePen)
                    View.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(EnabledAddZonePen));


                var zone = GetFieldDisplayZoneOrEmpty(field_context);
                SelectZoneInViewer(field_context, field_context.State.ZonePageNumber, zone);
            }

            // Focus moves to Submit only when the action reported the document ready. The
            // true-then-false pulse lets every later request raise a notification too.
            if (ready_to_submit)
                QueueInputOperation(() =>
                                    {
                                        _logger.LogInformation("Focusing on Submit button");
                                        ViewModel.FocusOnSubmit = true;
                                        ViewModel.FocusOnSubmit = false;
                                    });
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            ViewModel.IsProcessingLocked = false;
        }
    }

    /// <summary>
    /// Order of precedence: a user-drawn zone first. Then, for fields that need a search result,
    /// the search result area, or an empty rectangle if none was found. Otherwise the configured
    /// zone.
    /// </summary>
    private static Rectangle GetFieldDisplayZoneOrEmpty(IKfiFieldContext field_context)
    {
        if (field_context.State.UserDrawnZoneRectangle != null)
            return field_context.State.UserDrawnZoneRectangle.Value;

        if (field_context.FieldConfiguration.RequiresRecognitionSearchResultZone())
            return field_context.State.RecognitionSearchResultArea.GetValueOrDefault();

        return field_context.State.ZoneRectangle;
    }

    /// <summary>
    /// Forces a hidden field into view by setting OverrideVisibility. This is undone by
    /// ResetFieldVisibility at the next BeginAction.
    /// </summary>
    private void ShowHiddenField(KfiFieldInputViewModel field_view_model, IKfiFieldContext field_context)
    {
        if (!field_context.State.Visible && !field_view_model.OverrideVisibility)
        {
            field_view_model.OverrideVisibility = true;
            UpdateFieldVisibility(field_view_model, field_context);
        }
    }

    /// <summary>
    /// Clears an override set by ShowHiddenField and recomputes Visible. Fields without an override
    /// are left alone.
    /// </summary>
    private void ResetFieldVisibility(KfiFieldInputViewModel field_view_model, IKfiFieldContext field_context)
    {
        if (field_view_model.OverrideVisibility)
        {
            field_view_model.OverrideVisibility = false;
            UpdateFieldVisibility(field_view_model, field_context);
        }
    }

    /// <summary>
    /// A field shows if its state is visible, if it has an override, or if hidden fields are shown
    /// panel-wide.
    /// </summary>
    private void UpdateFieldVisibility(KfiFieldInputViewModel field_view_model, IKfiFieldContext field_context)
    {
        field_view_model.Visible = field_context.State.Visible || field_view_model.OverrideVisibility ||
                                   ViewModel.ShowHiddenFields;
    }

    /// <summary>
    /// Shows the first field error in ascending Level order that is not suppressed, then returns.
    /// If every field error is suppressed, or there are none, group errors are checked next. With
    /// neither, the error is cleared.
    /// </summary>
    private void RefreshFieldError(KfiFieldInputViewModel field_view_model, IKfiFieldContext field_context,
                                   KfiContext kfi_context)
    {
        if (field_context.HasValidationError())
        {
            var auto_submit_allowed_query = new AutoSubmitAllowedOnCurrentDocumentQuery(field_context, kfi_context.DocumentSummary);

            foreach (var error in field_context.State.ValidationResult.Errors.OrderBy(e => e.Level))
            {
                if (!field_view_model.UserCommitted)
                {
                    // Top priority. Suppress errors for unapplied quiet list fields on first pass. Keep internal error drilled through
                    if (error.Code == FieldErrorCodes.FieldCommandReturnedNoResult
                        || error.Code == FieldErrorCodes.FieldValueFailedListMatch)
                    {
                        // Before the user commits, a no-result or list-match error is hidden on a
                        // manually entered field, but only when it neither auto-moves nor allows
                        // auto-submit.
                        if (field_context.FieldConfiguration.IsManuallyEntered() && !field_context.FieldConfiguration.AutoMoveToNextField 
                            && !auto_submit_allowed_query.Query())
                        {
                            _logger.LogTrace("Suppressing field #{FieldIndex} warning {ErrorCode} on first pass", field_context.Index, error.Code);
                            continue;
                        }
                    }
                }


                field_view_model.ErrorMessage = error.Message;
                field_view_model.ErrorLevel = error.Level == PriraTor.Kfis.ErrorLevels.Error
                    ? ErrorLevels.Error
                    : ErrorLevels.Warning;
                field_view_model.HasError = true;
                return;
            }
        }

        //check for group errors and only show for the last field in the group
        for (var j = 0; j < kfi_context.State.Groups.Count; j++)
        {
            // Group states and OmrGroups are paired by position. A group's error is shown only on
            // the field whose number is the group's last member.
            var group_state = kfi_context.State.Groups[j];
            var group_configuration = kfi_context.KfiConfiguration.OmrGroups[j];
            if (field_context.Number == group_configuration.Members.Last() && group_state.HasValidationError)
                foreach (var error in group_state.ValidationResult.Errors.OrderBy(e => e.Level))
                {
                    field_view_model.ErrorMessage = error.Message;
                    field_view_model.ErrorLevel = error.Level == PriraTor.Kfis.ErrorLevels.Error
                        ? ErrorLevels.Error
                        : ErrorLevels.Warning;
                    field_view_model.HasError = true;
                    return;
                }
        }

        //default clear error
        field_view_model.ErrorMessage = string.Empty;
        field_view_model.HasError = false;
    }

    /// <summary>
    /// End places the caret after the text, Start places it at 0, and All selects the whole text
    /// (Text "ABC" gives (0, 3)). Other locations leave the selection unchanged.
    /// </summary>
    private void SetDefaultFieldTextSelection(KfiFieldInputViewModel field_view_model, IKfiFieldContext field_context)
    {
        try
        {
            switch (field_context.FieldConfiguration.DefaultCursorLocation)
            {
                case CursorLocations.End:
                    field_view_model.TextSelectionRange = new TextSelectionRangeViewModel(field_view_model.Text?.Length ?? 0, 0);
                    break;

                case CursorLocations.Start:
                    field_view_model.TextSelectionRange = new TextSelectionRangeViewModel(0, 0);
                    break;

                case CursorLocations.All:
                    field_view_model.TextSelectionRange = new TextSelectionRangeViewModel(0, field_view_model.Text?.Length ?? 0);
                    break;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Only a true dialog result is applied. An empty field is offset from today's formatted date,
    /// and a failed offset shows a warning instead of changing the text.
    /// </summary>
    private void ShowDateOffsetPopup(KfiFieldConfiguration field, KfiFieldInputViewModel field_view_model, FrameworkElement input_control)
    {
        var result = DateOffsetPopupView.ShowAndPositionDialogBelowControl(field_view_model.FontSize, field_view_model.LabelFontSize, input_control);

        if (result.DialogResult == true)
        {
            var text_to_offset = field_view_model.Text;
            if (string.IsNullOrEmpty(text_to_offset)) text_to_offset = field.FormatCurrentDate();

            var apply_offset_result = field.ApplyDateOffset(text_to_offset, result.OffsetDays, _logger);
            if (apply_offset_result.Success)
            {
                field_view_model.Text = apply_offset_result.NewValue;
            }
            else
            {
                // Show warning border
                field_view_model.ErrorLevel = ErrorLevels.Warning;
                field_view_model.ErrorMessage = "Offset date failed";
                field_view_model.HasError = true;
            }
        }
    }

    /// <summary>
    /// primary_axis_dips holds the window's current length in inches: height in Single mode, width
    /// otherwise. Example: a stored 4 in panel in a 12 in window becomes 4 × 18 / 12 = 6 in in an
    /// 18 in window. A window within 0.25 in of 12 keeps 4 in.
    /// </summary>
    private double? ConvertPanelDimensionsToSplitterDistance(KfiProcessingModes processing_mode,
        KfiPanelDimensions dimensions)
    {
        var window = Window.GetWindow(View);
        if (window is null) return null;

        double primary_axis_dips;
        if (processing_mode == KfiProcessingModes.Single)
            primary_axis_dips = UnitConverter.ConvertDipsToInches(window, window.ActualHeight);
        else
            primary_axis_dips = UnitConverter.ConvertDipsToInches(window, window.ActualWidth);

        double ratio;
        // A stored panel at least as long as its stored window falls back to a third of the
        // current window, rounded to 2 places: 18 in gives 6.00 in.
        if (dimensions.LengthInInches >= dimensions.WindowLengthInInches)
        {
            ratio = Math.Round(primary_axis_dips / 3, 2, MidpointRounding.ToEven);

            return UnitConverter.ConvertInchesToDips(window, ratio);
        }

        if (Math.Abs(dimensions.WindowLengthInInches - primary_axis_dips) < 0.25)
            return UnitConverter.ConvertInchesToDips(window, dimensions.LengthInInches);

        ratio = dimensions.LengthInInches * (primary_axis_dips / dimensions.WindowLengthInInches);

        return UnitConverter.ConvertInchesToDips(window, ratio);
    }

    /// <summary>
    /// Inverse of the conversion above: both the splitter distance and the window length are stored
    /// in inches. The view must be inside a window, because the result of GetWindow is used without
    /// a null check.
    /// </summary>
    public KfiPanelDimensions ConvertSplitterDistanceToPanelDimensions(KfiProcessingModes processing_mode,
        double distance)
    {
        var window = Window.GetWindow(View);
        double primary_axis_dips;
        if (processing_mode == KfiProcessingModes.Single)
            primary_axis_dips = window.ActualHeight;
        else
            primary_axis_dips = window.ActualWidth;

        var dimensions = new KfiPanelDimensions();
        dimensions.LengthInInches = UnitConverter.ConvertDipsToInches(window, distance);
        dimensions.WindowLengthInInches = UnitConverter.ConvertDipsToInches(window, primary_axis_dips);

        return dimensions;
    }

    /// <summary>
    /// An empty zone resets the viewer. Otherwise the zone is zoomed into when ZoomInOnZone is set,
    /// or for a discovery field with ZoomDiscoveryViewer. Without zoom, a ZoneCoordinates field
    /// shows its whole OMR group instead. CurrentZoneReference is always set to the field at the
    /// end.
    /// </summary>
    private void SelectZoneInViewer(IKfiFieldContext field_context, int page_number, Rectangle zone_rectangle)
    {
        if (zone_rectangle.IsEmpty)
        {
            ViewedImageScrollManager.ResetToDefault();
        }
        else
        {
            var field = field_context.FieldConfiguration;

            var zone_to_highlight = zone_rectangle;
            var should_zoom_in_on_zone = field.ZoomInOnZone ||
                                 (field.RecognitionType == RecognitionTypes.DiscoveryForm && field.ZoomDiscoveryViewer);
            if (!should_zoom_in_on_zone && field.ZoneCoordinates)
            {
                zone_to_highlight = DetermineGroupZoomRectangle(field_context, page_number, zone_rectangle, field);
            }

            ViewedImageScrollManager.ScrollAreaIntoView(zone_to_highlight, should_zoom_in_on_zone);
        }

        var field_view_model = ViewModel.Fields[field_context.Index];
        // page_number is one-based and is mapped to the viewer's page through
        // LookupBatchPageIndex. A page past InputPageCount no longer exists, so the field's zone
        // is cleared.
        if (page_number <= KfiContext.DocumentSummary.InputPageCount)
        {
            var batch_page_index = page_number - 1;
            var preview_page_number = KfiContext.ViewManager.ActiveDocument.LookupBatchPageIndex(batch_page_index) + 1;
            field_view_model.FieldZone = new FieldZoneViewModel { PageNumber = preview_page_number, Area = zone_rectangle };
        }
        else
        {
            _logger.LogWarning($"Unable to select zone page for field #{field_context.Index + 1}, page {page_number} no longer exists in this document");
            field_view_model.FieldZone = null;
        }
        ViewModel.CurrentZoneReference = field_view_model;
    }

    /// <summary>
    /// Finds an OMR group on the same page that has a positive bottom and right and contains this
    /// field. Its configured offset and size are scaled by how the actual zone compares with the
    /// configured one. Example: configured zone 100×50, actual 200×100 at (400,300), group at left
    /// 80 and top 40 relative to field left 100 and top 50, size 300×200. The result is
    /// (360,280,600,400).
    /// </summary>
    private Rectangle DetermineGroupZoomRectangle(IKfiFieldContext field_context, int page_number, Rectangle zone_rectangle, KfiFieldConfiguration field_configuration)
    {
        try
        {
            var group_configuration = KfiContext.KfiConfiguration.OmrGroups.FirstOrDefault(g =>
                g.GroupZonePageNumber == page_number
                && g.GroupZoneBottom > 0
                && g.GroupZoneRight > 0
                && g.Members.Contains(field_context.Number));

            if (group_configuration != null)
            {
                var field_zone_width = field_configuration.ZoneRight - field_configuration.ZoneLeft;
                var field_zone_height = field_configuration.ZoneBottom - field_configuration.ZoneTop;
                if (field_zone_width > 0 && field_zone_height > 0)
                {
                    var width_scale_factor = (double) zone_rectangle.Width / field_zone_width;
                    var height_scale_factor = (double) zone_rectangle.Height / field_zone_height;

                    var scaled_group_to_field_distance_x = RoundToInt((field_configuration.ZoneLeft - group_configuration.GroupZoneLeft) * width_scale_factor);
                    var scaled_group_to_field_distance_y = RoundToInt((field_configuration.ZoneTop - group_configuration.GroupZoneTop) * height_scale_factor);

                    return new Rectangle(zone_rectangle.X - scaled_group_to_field_distance_x,
                        zone_rectangle.Y - scaled_group_to_field_distance_y,
                        RoundToInt(group_configuration.Rectangle.Width * width_scale_factor),
                        RoundToInt(group_configuration.Rectangle.Height * height_scale_factor));
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        // Reached when no group matches, the configured field zone has no positive size, or the
        // calculation throws. In each case the original zone is kept.
        return zone_rectangle;
    }

    /// <summary>
    /// Midpoints round away from zero: 2.5 gives 3 and -2.5 gives -3.
    /// </summary>
    private static int RoundToInt(double value) =>
        Convert.ToInt32(Math.Round(value, MidpointRounding.AwayFromZero));

    /// <summary>
    /// The flag is set through KfiFieldManager, not on the view models. RetainChecked changes only
    /// when a Retain notification reaches OnKfiFieldPropertyChanged.
    /// </summary>
    private void OnRetainCheckAll()
    {
        _logger.LogInformation("Checking retain on all fields");

        KfiContext.Fields.ToList().ForEach(f =>
        {
            KfiFieldManager.SetRetainFlag(KfiContext, f, true);
        });
    }

    /// <summary>
    /// Mirror of OnRetainCheckAll, clearing the flag on every field through KfiFieldManager.
    /// </summary>
    private void OnRetainUncheckAll()
    {
        _logger.LogInformation("Unchecking retain on all fields");

        KfiContext.Fields.ToList().ForEach(f =>
        {
            KfiFieldManager.SetRetainFlag(KfiContext, f, false);
        });
    }

    /// <summary>
    /// Writes the user's checkbox change to the field state through KfiFieldManager, by the view
    /// model's index.
    /// </summary>
    private void OnRetainChangedByUser(KfiFieldInputViewModel field_view_model, bool new_value)
    {
        KfiFieldManager.SetRetainFlag(KfiContext, KfiContext.Fields[field_view_model.Index], new_value);
    }
    #endregion
    #endregion

    #region Implemetation of IKfiFieldViewManager
    /// <summary>
    /// Ignored until the KFI is initialised. The context id is captured so a queued callback can
    /// tell whether the context was replaced in the meantime. Off-thread calls are queued at
    /// DataBind priority; calls already on the UI thread run at once.
    /// </summary>
    void IKfiFieldViewManager.PropertyChanged(int field_index, string property_name)
    {
        if (!KfiContext.State.IsInitialised) return;

        var context_id = KfiContext.Id;
        if (View.Dispatcher.CheckAccess())
            OnKfiFieldPropertyChanged(context_id, field_index, property_name);
        else
        {
            var callback = () =>
            {
                OnKfiFieldPropertyChanged(context_id, field_index, property_name);
            };

            View.Dispatcher.InvokeAsync(callback, DispatcherPriority.DataBind);
        }
    }

    private void OnKfiFieldPropertyChanged(Guid context_id, int field_index, string property_name)
    {
        // Drops notifications for a context that has since been detached or replaced. A null
        // KfiContext also fails this comparison, so nothing below runs without one.
        if (context_id != KfiContext?.Id)
            return;

        _logger.LogTrace("Field property changed: Index={FieldIndex} Property={PropertyName}", field_index, property_name);

        var field_context = KfiContext.Fields[field_index];
        var field_view_model = ViewModel.Fields[field_index];
        
        switch (property_name)
        {
            case nameof(IProcessingFieldState.Visible):
                UpdateFieldVisibility(field_view_model, field_context);
                // We annoyingly need to do this since this control is the only one that normally has Visibility="Hidden"
                // for the purpose of ensuring it always renders at the correct size
                field_view_model.RetainCheckBoxVisible = CanShowRetainCheckBox(field_context.State);
                break;

            case nameof(IProcessingFieldState.FieldValue):
                field_view_model.Text = field_context.State.FieldValue;
                break;

            case nameof(IProcessingFieldState.ListItems):
                if (field_view_model.ListItems
                    .IsExactlyEqualToTreatingNullAsEmpty(field_context.State.ListItems))
                    // Exact duplicates fire when individual strings are modified. Ignore those events.
                    break;
                    
                // The list is copied, so later changes to the state's list do not alter the view
                // model's items without a notification.
                field_view_model.ListItems = field_context.State.ListItems?.ToList() ?? new List<string>();
                
                // Need to update input control type so it appears / disappears based on the presence of items in
                // list items collection.
                field_view_model.EditorControlType = DetermineEditorControlType(field_context);
                break;

            case nameof(IProcessingFieldState.ListIndex):
                field_view_model.SelectedIndex = field_context.State.ListIndex;
                break;

            case nameof(IProcessingFieldState.Retain):
                field_view_model.RetainChecked = field_context.State.Retain;
                break;

            case nameof(IProcessingFieldState.TooltipMessage):
                field_view_model.Caption = BuildFieldCaption(field_context.FieldConfiguration,
                                                             field_context.State.TooltipMessage ?? String.Empty);
                break;

            case nameof(IProcessingFieldState.ValidationResult):
                RefreshFieldError(field_view_model, field_context, KfiContext);
                break;
        }

        // A value change can affect browse availability of fields whose placeholders read this
        // value. Only dependents that reference this field's value have their browse button
        // recomputed, all with one shared replacer.
        if (property_name == nameof(IProcessingFieldState.FieldValue)
            && KfiContext.DependencyGraph.Fields.TryGetValue(field_index, out var field_node))
            try
            {
                var dependents = field_node.DependendOnBy
                    .Where(kvp => kvp.Value.HasFlag(FieldReferenceSources.FieldValue)).ToArray();
                if (dependents.Any())
                {
                    var placeholder_replacer = CreateKfiPlaceholderReplacer();
                    foreach (var dependent_by in dependents)
                    {
                        var dependent_field_configuration = KfiContext.Fields[dependent_by.Key].FieldConfiguration;
                        var supports_browsing_query = new FieldSupportsBrowsingQuery(KfiContext, dependent_field_configuration, placeholder_replacer, _appContext, _logger);
                        ViewModel.Fields[dependent_by.Key].BrowseButtonVisible = supports_browsing_query.Execute();
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
    }
    #endregion
}
