/*
 * Backs the WPF dialog that edits one KFI field's discovery profiles as an ordered list of rows.
 * OnInitialise loads each stored profile into a row and keeps the stored object in _profiles by
 * Uid. ToViewModel and ToConfiguration convert between the two forms, and ToConfiguration lays a
 * row's edits over a deep copy of the stored profile. The list commands change only the rows and
 * _profiles; the repository changes only in SaveAndClose. RunTest runs recognition on a worker
 * thread against a cloned KFI, and ShowTestImage and the zoom methods display the chosen page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Images;
using PriraTor.Core.Kfis.Discovery.UI.Models;
using PriraTor.Desktop.Kfis.UI;
using PriraTor.Discovery;
using PriraTor.Discovery.Abstractions;
using PriraTor.Documents.Abstractions;
using PriraTor.Kfis.Models;
using PriraTor.Placeholders;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using MessageBox = System.Windows.MessageBox;

namespace PriraTor.Desktop.Discovery.UI.Wpf.DiscoverySettings;

/// <summary>
/// Edits the discovery profiles of one KFI field (the KFI field editor and the KFI panel open it). The profiles come
/// from the field's profile repository; Save and Close writes them back in the list's order and returns true, so the
/// caller keeps the field it passed in. Tests run the field's recognition over the viewed document with the profiles
/// as edited, before they are saved.
/// </summary>
internal sealed class DiscoverySettingsPresenter : PresenterWindow<DiscoverySettingsViewModel, DiscoverySettingsView>
{
    /// <summary>
    /// The whole KFI. It is only read: its field list feeds the near-field choices, and RunTest
    /// deep-clones it for each test.
    /// </summary>
    private readonly KfiConfiguration _kfi;
    /// <summary>
    /// The field being edited. Its Index picks the matching field in the test clone and is left out
    /// of the near-field choices.
    /// </summary>
    private readonly KfiFieldConfiguration _field;
    /// <summary>
    /// Enumerated once in OnInitialise to build the rows, and written to only in SaveAndClose.
    /// </summary>
    private readonly IDiscoveryProfileRepository _profileRepository;
    private readonly PlaceholderReplacer _placeholderReplacer;
    /// <summary>
    /// Shared with the caller, so a copy made here can be pasted in another field's dialog.
    /// CopyProfile replaces its list, and its count on opening sets CanPasteProfile.
    /// </summary>
    private readonly KfiClipboardData _clipboard;
    private readonly IItemProgressFactory _itemProgressFactory;
    private readonly AppContext _appContext;
    private readonly IApplicationInfo _applicationInfo;
    /// <summary>
    /// Null when no document is open. In that case no test types are offered, so RunTest only ever
    /// runs with a document and can use the null-forgiving operator on it.
    /// </summary>
    private readonly ActiveViewerDocument? _viewerDocument;
    private readonly IEventNotifier _eventNotifier;
    private readonly IMemoryServices _memoryServices;
    private readonly ILogger _logger;

    // The stored profile behind each row, so settings the rows don't show are kept on save.
    private readonly Dictionary<Guid, DiscoveryProfileConfiguration> _profiles = [];
    /// <summary>
    /// Holds a value only while a test runs. The cancel command calls Cancel on it, and RunTest's
    /// finally block disposes it and sets it back to null.
    /// </summary>
    private CancellationTokenSource? _testCancellation;

    /// <summary>
    /// Only stores its dependencies; the view model and all commands are built later, in
    /// OnInitialise.
    /// </summary>
    public DiscoverySettingsPresenter(
        KfiConfiguration kfi,
        KfiFieldConfiguration field,
        IDiscoveryProfileRepository profile_repository,
        PlaceholderReplacer placeholder_replacer,
        KfiClipboardData clipboard,
        IItemProgressFactory item_progress_factory,
        AppContext app_context,
        IApplicationInfo application_info,
        ActiveViewerDocument? viewer_document,
        IEventNotifier event_notifier,
        IWindowPositioner window_positioner,
        IMemoryServices memory_services,
        ILogger logger) : base(window_positioner)
    {
        _kfi = kfi;
        _field = field;
        _profileRepository = profile_repository;
        _placeholderReplacer = placeholder_replacer;
        _clipboard = clipboard;
        _itemProgressFactory = item_progress_factory;
        _appContext = app_context;
        _applicationInfo = application_info;
        _viewerDocument = viewer_document;
        _eventNotifier = event_notifier;
        _memoryServices = memory_services;
        _logger = logger;
    }

    protected override void OnInitialise()
    {
        // Each entry's command captures the viewer document, so the pages are read when the test
        // runs, not when the dialog opens.
        var test_types = new List<TestTypeViewModel>();
        // Tests need a document open in the viewer for this KFI.
        if (_viewerDocument?.ViewedPage is not null)
            test_types.Add(new TestTypeViewModel { Name = "Test Viewed Page", Execute = new DelegateCommand(() => RunTest([_viewerDocument.ViewedPage])) });
        // The property pattern also fails on a null page list, so a viewer with no pages offers
        // only the viewed-page test, or nothing.
        if (_viewerDocument?.DocumentPages is { Count: > 0 })
            test_types.Add(new TestTypeViewModel { Name = "Test All Pages", Execute = new DelegateCommand(() => RunTest(_viewerDocument.DocumentPages.ToArray())) });

        // Field indexes count from 0, so the field at index 0 is titled "Field 1". ZoomLevel is a
        // percentage and 100 means actual size. The list and the image splitter start at 2:3 and
        // 3:2 star ratios.
        ViewModel = new DiscoverySettingsViewModel
        {
            TestTypes = test_types,
            SelectedTestType = null,
            WindowTitle = $"{_applicationInfo.ApplicationName} - Discovery Settings for Field {_field.Index + 1} ({_field.Name})",
            ZoomLevel = 100,
            ProfileListWidth = new GridLength(2, GridUnitType.Star),
            ProfileListRemainingWidth = new GridLength(3, GridUnitType.Star),
            ImageSplitterHeight = new GridLength(3, GridUnitType.Star),
            ImageSplitterRemainingHeight = new GridLength(2, GridUnitType.Star),
            CanPasteProfile = _clipboard.DiscoveryProfiles.Count > 0,
        };

        // The rows take the repository's enumeration order, and SaveAndClose saves back in row
        // order, so moving rows changes the stored order.
        foreach (var profile in _profileRepository)
        {
            _profiles[profile.Uid] = profile;
            ViewModel.Profiles.Add(ToViewModel(profile));
        }
        // Null for an empty repository, which every command below treats as having no selection.
        ViewModel.SelectedProfile = ViewModel.Profiles.FirstOrDefault();

        ViewModel.SaveAndClose = new DelegateCommand(SaveAndClose);
        ViewModel.Cancel = new DelegateCommand(() => View.DialogResult = false);
        // Add appends at Count. Insert puts the new row at the selected row's index, pushing that
        // row down, or at 0 when nothing is selected.
        ViewModel.AddProfile = new DelegateCommand(() => InsertRow(NewProfile(), ViewModel.Profiles.Count));
        ViewModel.InsertProfile = new DelegateCommand(() => InsertRow(NewProfile(), SelectedIndexOr(0)));
        ViewModel.DuplicateProfile = new DelegateCommand(DuplicateProfile);
        ViewModel.CopyProfile = new DelegateCommand(CopyProfile);
        ViewModel.PasteProfile = new DelegateCommand(PasteProfile);
        ViewModel.DeleteProfile = new DelegateCommand(DeleteProfile);
        // Moving up from the first row gives -1 and moving down from the last gives Count;
        // MoveSelected clamps both back to the same index and does nothing.
        ViewModel.MoveProfileUp = new DelegateCommand(() => MoveSelected(SelectedIndexOr(0) - 1));
        ViewModel.MoveProfileDown = new DelegateCommand(() => MoveSelected(SelectedIndexOr(0) + 1));
        ViewModel.MoveProfileToTop = new DelegateCommand(() => MoveSelected(0));
        ViewModel.MoveProfileToEnd = new DelegateCommand(() => MoveSelected(ViewModel.Profiles.Count - 1));
        // Divides the percentage into a factor, so 150 gives 1.5. SetZoom ignores a level of zero
        // or below.
        ViewModel.ZoomToPercentage = new DelegateCommand(() => SetZoom(ViewModel.ZoomLevel / 100));
        ViewModel.ZoomFitToWidth = new DelegateCommand(() => FitZoom(width: true, height: false));
        ViewModel.ZoomFitToHeight = new DelegateCommand(() => FitZoom(width: false, height: true));
        ViewModel.ZoomBestFit = new DelegateCommand(() => FitZoom(width: true, height: true));
        // Empties the pattern and turns all three condition filters back on, but leaves the name
        // and value flags as they are.
        ViewModel.ClearFilter = new DelegateCommand(() => { ViewModel.FilterPattern = string.Empty; SetConditionFilters(true); });
        ViewModel.SelectAllFilters = new DelegateCommand(() => { SetConditionFilters(true); ViewModel.FilterIncludeName = true; ViewModel.FilterIncludeValue = true; });
        ViewModel.UnselectAllFilters = new DelegateCommand(() => { SetConditionFilters(false); ViewModel.FilterIncludeName = false; ViewModel.FilterIncludeValue = false; });
        // The command can run only while IsBusy is true, and IsBusy's property name is passed to
        // Register with it. IsBusy is also true while saving, when _testCancellation is null and
        // the call does nothing.
        ViewModel.CancelProfileTesting = Register(new DelegateCommand(() => _testCancellation?.Cancel(), () => ViewModel.IsBusy), nameof(ViewModel.IsBusy));
    }

    protected override void OnAttachViewEvents()
    {
    }

    protected override void OnAttachViewModelEvents()
    {
    }

    /// <summary>
    /// The base handler runs first, and then the two properties below get their extra handling.
    /// </summary>
    protected override void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs? e)
    {
        base.OnViewModelPropertyChanged(sender, e);
        switch (e?.PropertyName)
        {
            // The test list is a menu: picking a test runs it.
            case nameof(DiscoverySettingsViewModel.SelectedTestType) when ViewModel.SelectedTestType is not null && !ViewModel.IsBusy:
                // RunTest's finally block sets SelectedTestType back to null. Picking the same
                // test again is therefore a real change, and the null change from the reset falls
                // outside the when clause. A pick made while busy is ignored.
                ViewModel.SelectedTestType.Execute.Execute(null);
                break;
            case nameof(DiscoverySettingsViewModel.SelectedTestResult):
                // A null result gives a null page, which ShowTestImage ignores, so the current
                // image stays.
                ShowTestImage(ViewModel.SelectedTestResult?.Page);
                break;
        }
    }

    /// <summary>
    /// Returns the caller's fallback when nothing is selected, so each command picks its own
    /// default: 0 for insert, the last index for paste.
    /// </summary>
    private int SelectedIndexOr(int none) =>
        ViewModel.SelectedProfile is null ? none : ViewModel.Profiles.IndexOf(ViewModel.SelectedProfile);

    /// <summary>
    /// Each call makes a separate profile, so repeated adds never share an object.
    /// </summary>
    private static DiscoveryProfileConfiguration NewProfile()
    {
        var profile = DiscoveryProfileConfiguration.Create();
        profile.Name = "New Profile";
        return profile;
    }

    private void InsertRow(DiscoveryProfileConfiguration profile, int index)
    {
        // Registered before the row is built, so ToConfiguration finds this object and starts from
        // all of its settings rather than a bare profile holding only the Uid.
        _profiles[profile.Uid] = profile;
        var row = ToViewModel(profile);
        // Clamping keeps any index in 0..Count. For example, Count appends, and a larger index
        // also appends.
        ViewModel.Profiles.Insert(Math.Clamp(index, 0, ViewModel.Profiles.Count), row);
        ViewModel.SelectedProfile = row;
    }

    private void DuplicateProfile()
    {
        if (ViewModel.SelectedProfile is not { } row)
            return;
        // Built from the row, not the stored profile, so unsaved edits are carried into the copy.
        // As with paste, CloneAsNew gives the copy its own Uid.
        var copy = ToConfiguration(row).CloneAsNew($"Copy of {row.Name}");
        // The copy is placed straight after its source row and becomes the selection.
        InsertRow(copy, ViewModel.Profiles.IndexOf(row) + 1);
    }

    private void CopyProfile()
    {
        if (ViewModel.SelectedProfile is not { } row)
            return;
        // Clearing first makes the clipboard hold just this one profile.
        _clipboard.DiscoveryProfiles.Clear();
        // The extra DeepClone keeps the clipboard entry apart from the object ToConfiguration
        // returns.
        _clipboard.DiscoveryProfiles.Add(ToConfiguration(row).DeepClone());
        ViewModel.CanPasteProfile = true;
    }

    /// <summary>
    /// Pasted profiles are new ones (new Uid), so the same copy can be pasted into several fields.
    /// </summary>
    private void PasteProfile()
    {
        // Pastes after the selected row, or after the last row when none is selected. With 4 rows
        // and the second selected, the index is 2; with none selected it is 3 + 1 = 4, the end.
        int index = SelectedIndexOr(ViewModel.Profiles.Count - 1) + 1;
        foreach (var profile in _clipboard.DiscoveryProfiles)
            InsertRow(profile.CloneAsNew(profile.Name), index++);
    }

    private void DeleteProfile()
    {
        if (ViewModel.SelectedProfile is not { } row)
            return;
        // Only the row is removed; its _profiles entry stays. The stored profile is deleted on
        // save because its Uid is no longer among the rows.
        int index = ViewModel.Profiles.IndexOf(row);
        ViewModel.Profiles.RemoveAt(index);
        // Selects the row that moved into the gap, or the new last row. For example, deleting
        // index 3 of 4 rows leaves 3 rows and selects index 2.
        ViewModel.SelectedProfile = ViewModel.Profiles.Count == 0 ? null : ViewModel.Profiles[Math.Min(index, ViewModel.Profiles.Count - 1)];
    }

    private void MoveSelected(int new_index)
    {
        if (ViewModel.SelectedProfile is not { } row)
            return;
        // Clamped to 0..Count-1, so a one-row list always resolves to 0 and returns early.
        int old_index = ViewModel.Profiles.IndexOf(row);
        new_index = Math.Clamp(new_index, 0, ViewModel.Profiles.Count - 1);
        if (new_index == old_index)
            return;
        ViewModel.Profiles.Move(old_index, new_index);
        // The move states are read from the list's ends; raising the selection again refreshes them.
        ViewModel.SelectedProfile = null;
        ViewModel.SelectedProfile = row;
    }

    private void SetConditionFilters(bool include)
    {
        // The three condition filters always move together in this dialog.
        ViewModel.FilterIncludeNoCondition = include;
        ViewModel.FilterIncludeSkipCondition = include;
        ViewModel.FilterIncludeProcessCondition = include;
    }

    /// <summary>
    /// Writes every row to the repository (new rows added, the others updated, removed rows deleted) and saves in
    /// the list's order. The dialog stays open when saving fails.
    /// </summary>
    private async void SaveAndClose()
    {
        try
        {
            // Raising IsBusy here also lets the busy state reach the view while the save is
            // awaited.
            ViewModel.IsBusy = true;
            // Taken as a snapshot so the deletes, writes and ordering below all see the same rows.
            var rows = ViewModel.Profiles.ToList();
            var kept = rows.Select(r => r.Uid).ToHashSet();
            // Materialised with ToList before deleting, so the repository isn't changed while it
            // is being enumerated. Any stored Uid with no row is deleted.
            foreach (var uid in _profileRepository.Select(p => p.Uid).Where(uid => !kept.Contains(uid)).ToList())
                _profileRepository.Delete(uid);

            foreach (var row in rows)
            {
                var profile = ToConfiguration(row);
                // New, duplicated and pasted rows have Uids the repository lacks, so they are
                // added; loaded rows are updated.
                if (_profileRepository.ContainsUid(profile.Uid))
                    _profileRepository.Update(profile);
                else
                    _profileRepository.Add(profile);
            }

            // The Uid list gives the saved order, which is the list's order from top to bottom.
            await _profileRepository.SaveChangesWithOrdering(rows.Select(r => r.Uid).ToList());
            _logger.LogInformation("Saved {count} discovery profiles for field {field}", rows.Count, _field.Name);
            // Setting DialogResult closes the dialog and makes ShowDialog return true. It is
            // reached only when every step above succeeded.
            View.DialogResult = true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            // The exception skips DialogResult, so the dialog stays open with the rows as edited.
            MessageBox.Show(View, ex.Message, $"{_applicationInfo.ApplicationName} - Save Discovery Profiles Failed", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        finally
        {
            ViewModel.IsBusy = false;
        }
    }

    /// <summary>
    /// Runs the field's recognition over the given pages with the profiles as they stand in the list, and lists
    /// every match found (the profile's chosen match marked primary).
    /// </summary>
    private async void RunTest(ViewerDocumentPage[] pages)
    {
        // A new source for each run, so cancelling one test never affects the next.
        _testCancellation = new CancellationTokenSource();
        var cancellation_token = _testCancellation.Token;
        try
        {
            ViewModel.IsBusy = true;
            ViewModel.TestResults.Clear();
            ViewModel.ClearTestImage();

            // A copy of the KFI whose field holds the edited profiles; the live KFI is not touched.
            var test_kfi = _kfi.DeepClone();
            // The clone's field is found by position, with _field.Index used as the list index.
            var test_field = test_kfi.Fields[_field.Index];
            // ToConfiguration runs for every row in list order, so the test uses unsaved edits and
            // the current ordering.
            test_field.DiscoveryProfiles = ViewModel.Profiles.Select(ToConfiguration).ToList();
            // Turned off on the test copy, so recognition leaves the profile sync setting off.
            test_field.SyncDiscoveryProfilesToAuthorityServer = false;

            // The owner wrapper is built on the UI thread from the view's handle before the work
            // moves to the thread pool.
            var owner = new SimpleNativeWindow(GetViewHandle());
            // A token given to Task.Run stops only a task that has not yet started; once it is
            // running, recognition gets the same token.
            var result = await Task.Run(() =>
            {
                // A new imaging object for each test. It is unlocked before use and disposed when
                // the lambda returns.
                using var imagxpress = new ImagXpress();
                ExternalLicensingProxy.Instance.Unlock(imagxpress);
                var service = new DiscoveryFieldService(test_kfi, test_field, _viewerDocument!, imagxpress, _appContext, _placeholderReplacer, _eventNotifier, _memoryServices, _logger);
                return service.PerformFieldRecognition(pages, owner, cancellation_token);
            }, cancellation_token);

            // A null page-result list is treated as empty, so the list stays empty and the first
            // page is shown instead.
            foreach (var page_result in result.DiscoveryPageResults ?? [])
            {
                // Read once per page; every match row on that page carries the same pixel sizes.
                var image_info = page_result.PageReference.GetImageInfo(_logger);
                foreach (var profile_result in page_result.ProfileResults)
                foreach (var match in profile_result.Matches)
                {
                    ViewModel.TestResults.Add(new TestResultViewModel
                    {
                        Page = page_result.PageReference,
                        PageNumber = page_result.PageNumber,
                        Area = match.Area,
                        ProfileName = profile_result.Profile.Name,
                        IsPrimaryMatch = match == profile_result.PrimaryMatch,
                        Text = match.Text,
                        Confidence = match.MinimumCharacterConfidence,
                        ImagePixelWidth = image_info.ImageWidth,
                        ImagePixelHeight = image_info.ImageHeight,
                    });
                }
            }

            // Prefers the first primary match and falls back to the first row. Setting it raises a
            // change that shows that result's page.
            ViewModel.SelectedTestResult = ViewModel.TestResults.FirstOrDefault(r => r.IsPrimaryMatch) ?? ViewModel.TestResults.FirstOrDefault();
            if (ViewModel.SelectedTestResult is null)
                ShowTestImage(pages.FirstOrDefault()?.DocumentPage.PageReference);
        }
        catch (OperationCanceledException)
        {
            // Cancelling is expected, so it is logged but shows no message.
            _logger.LogInformation("Discovery profile test cancelled");
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            ViewModel.IsBusy = false;
            // Clearing the selection here lets the user pick the same test again to run it again.
            ViewModel.SelectedTestType = null;
            _testCancellation.Dispose();
            _testCancellation = null;
        }
    }

    private void ShowTestImage(IFilePageReference? page)
    {
        // Skips reloading when the page asked for is already on screen.
        if (page is null || ViewModel.EqualsTestImage(page))
            return;
        try
        {
            // OnLoad decodes at creation, so the file need not stay open. The frame index below is
            // clamped, so page 5 of a 3-frame file shows its last frame.
            var decoder = BitmapDecoder.Create(new Uri(page.Path), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
            // Page numbers count from 1.
            ImageSource image = decoder.Frames[Math.Clamp(page.PageNumber - 1, 0, decoder.Frames.Count - 1)];
            ViewModel.UpdateTestImage(page, image);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            // A page that fails to load leaves an empty image rather than the previous page.
            ViewModel.ClearTestImage();
        }
    }

    private void SetZoom(double zoom)
    {
        // Rejects zero and negative factors, such as a ZoomLevel of 0 typed into the percentage
        // box.
        if (zoom <= 0)
            return;
        View.TestImageScrollViewer.Zoom = zoom;
        // Stores the factor back as a percentage, so 0.8 shows as 80.
        ViewModel.ZoomLevel = zoom * 100;
    }

    private void FitZoom(bool width, bool height)
    {
        // The size guard keeps the divisions below away from zero.
        if (ViewModel.TestImage is not { } image || image.Width <= 0 || image.Height <= 0)
            return;
        var viewer = View.TestImageScrollViewer;
        double zoom_width = viewer.ViewportWidth / image.Width;
        double zoom_height = viewer.ViewportHeight / image.Height;
        // For example, an 800 by 600 viewport and a 1000 by 500 image give 0.8 by width and 1.2 by
        // height, so best fit uses 0.8.
        SetZoom(width && height ? Math.Min(zoom_width, zoom_height) : width ? zoom_width : zoom_height);
    }

    private DiscoveryProfileViewModel ToViewModel(DiscoveryProfileConfiguration profile)
    {
        // "(none)" comes first with Index -1, the same value ToConfiguration writes when no near
        // field is chosen. The other fields are numbered from 1, as in the title.
        var near_fields = new[] { new RelatedFieldViewModel { Index = -1, Name = "(none)" } }
            .Concat(_kfi.Fields.Where(f => f.Index != _field.Index).Select(f => new RelatedFieldViewModel { Index = f.Index, Name = $"{f.Index + 1}. {f.Name}" }))
            .ToArray();

        // Lists are copied and LookupDataSource is deep-cloned, so editing the row never changes
        // the stored profile. WordPositionYOption is cast from int here and cast back in
        // ToConfiguration.
        var row = new DiscoveryProfileViewModel
        {
            SearchZoneTypes = SearchZoneTypeViewModelsFactory.CreateAll(profile.CustomSearchArea).ToArray(),
            Uid = profile.Uid,
            Name = profile.Name,
            Enabled = profile.Enabled,
            CreatedBy = profile.CreatedBy,
            CreatedAt = profile.CreatedAt,
            LastModifiedBy = profile.LastModifiedBy,
            LastModifiedAt = profile.LastModifiedAt,
            UseInputReplaceRegex = profile.UseInputReplaceRegex,
            InputReplaceRegex = profile.InputReplaceRegex.ToList(),
            UseSkipRegex = profile.UseSkipRegex,
            SkipRegex = profile.SkipRegex,
            SkipWordsContaining = new ObservableCollection<TextItemViewModel>(profile.SkipWordsContaining.Select(w => new TextItemViewModel(w))),
            UseOutputReplaceRegex = profile.UseOutputReplaceRegex,
            OutputReplaceRegex = profile.OutputReplaceRegex.ToList(),
            AppendToOutput = profile.AppendToOutput,
            PrependToOutput = profile.PrependToOutput,
            TargetWordValidationRegex = profile.TargetWordValidationRegex,
            DateFrom = profile.DiscoveryDateFrom,
            DateTo = profile.DiscoveryDateTo,
            TargetWordMinimumLength = profile.TargetWordMinimumLength,
            TargetWordMaximumLength = profile.TargetWordMaximumLength,
            TargetWordMinimumHeight = profile.TargetWordMinimumHeight,
            TargetWordMaximumHeight = profile.TargetWordMaximumHeight,
            NumericRangeValidationMinimum = profile.NumericRangeValidationMinimum,
            NumericRangeValidationMaximum = profile.NumericRangeValidationMaximum,
            LeftOperand = profile.LeftOperand,
            UseOcrTextForLeftOperand = profile.UseOcrTextForLeftOperand,
            LocateWordsFromBottom = profile.LocateWordsFromBottom,
            DesignWord = profile.TargetWordInstanceNumberDesign,
            RuntimeWord = profile.TargetWordInstanceNumberRuntime,
            WordInstanceSearchSpansPages = profile.WordInstanceSearchSpansPages,
            PopulateDiscoverySearchStringsUsingODBC = profile.PopulateDiscoverySearchStringsUsingODBC,
            TargetWordContentContains = profile.TargetWordContentContains,
            UseOdbcSearchStringsAsRegex = profile.UseDiscoveryOdbcSearchStringsAsRegex,
            SubstituteOdbcMatchWithColumn = profile.DiscoverySubstituteOdbcMatchWithColumn,
            SimpleSearchStringDelimiters = profile.SimpleSearchStringDelimiters,
            TargetWordUseFindRegex = profile.TargetWordUseFindRegex,
            TargetWordFindRegex = profile.TargetWordFindRegex,
            InvoiceItemType = profile.DiscoveryInvoiceItemType,
            InvoiceItemTaxRatePercentage = profile.DiscoveryInvoiceItemTaxRatePercentage,
            PreferLargestGrossTotalWithMatchingNetOrTaxTotal = profile.PreferLargestGrossTotalWithMatchingNetOrTaxTotal,
            WordPositionYOption = (SearchDirections)profile.WordPositionYOption,
            WordPositionSearchNumberLimit = profile.WordPositionSearchNumberLimit,
            WordPositionDataTypeOption = profile.WordPositionDataTypeOption,
            WordPositionMinLength = profile.WordPositionMinLength,
            WordPositionMaxLength = profile.WordPositionMaxLength,
            SearchTerms = profile.SearchTerms,
            PartialSearchMatch = profile.PartialSearchMatch,
            UseSearchTermsAsRegex = profile.UseSearchTermsAsRegex,
            ResultIncludesFoundSearchTerms = profile.ResultIncludesFoundSearchTerms,
            TargetReturnWordCount = profile.TargetReturnWordCount,
            ResultWordsStopAtGap = profile.ResultWordsStopAtGap,
            MinimumNumberOfGapCharacters = profile.MinimumNumberOfGapCharacters,
            TargetWordContains = profile.TargetWordContains,
            RemoveWordsMatching = profile.RemoveWordsMatching,
            TargetWordSearchDirection = profile.TargetWordSearchDirection,
            SqlStatement = profile.DiscoveryOdbcSQLStatement,
            LookupDataSource = profile.LookupDataSource.DeepClone(),
            LookupType = profile.RebuildDiscoveryOdbcLookupList,
            AvailableNearFields = near_fields,
        };
        // Each selection falls back to the list's first entry when the stored value matches none
        // of them.
        row.SelectedValidationType = row.ValidationTypes.FirstOrDefault(v => v.Matches(profile.TargetWordDataType, profile.BusinessNumberValidationType)) ?? row.ValidationTypes[0];
        row.SelectedSearchZoneType = row.SearchZoneTypes.FirstOrDefault(z => z.AreaType == profile.DiscoverySearchArea) ?? row.SearchZoneTypes[0];
        // Records the loaded zone as the starting previous zone for the handler added below.
        row.PreviousSearchType = row.SelectedSearchZoneType;
        // A profile whose action is None has no condition; the action shown is then the first that has one.
        row.EnableConditionalEvaluation = profile.ActionType != DiscoveryActionTypes.None;
        // For example, a stored None makes EnableConditionalEvaluation false, so the first search
        // can't match and the first non-None action is shown. ToConfiguration writes None back
        // while evaluation stays off.
        row.SelectedAction = row.ActionTypes.FirstOrDefault(a => a.Action == profile.ActionType && row.EnableConditionalEvaluation)
            ?? row.ActionTypes.First(a => a.Action != DiscoveryActionTypes.None);
        row.SelectedComparison = row.ComparisonTypes.FirstOrDefault(c => c.Comparison == profile.ComparisonType) ?? row.ComparisonTypes[0];
        row.RightOperandList = profile.RightOperand.ToList();
        row.SelectedResultFilter = row.ResultFilters.FirstOrDefault(f => f.Value == profile.ValidResultsFilter) ?? row.ResultFilters[0];
        row.SelectedSearchType = row.SearchTypes.FirstOrDefault(t => t.Value == profile.SearchType) ?? row.SearchTypes[0];
        // A stored -1, or an index no longer among the other fields, selects "(none)".
        row.SelectedNearField = near_fields.FirstOrDefault(f => f.Index == profile.FoundNearField) ?? near_fields[0];

        // Whenever the zone type changes, the row applies its previous zone to an empty custom
        // zone; this handler lives as long as the row.
        row.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(DiscoveryProfileViewModel.SelectedSearchZoneType))
                row.ApplyPreviousSearchZoneToEmptyCustomZone();
        };
        return row;
    }

    /// <summary>
    /// The row's settings over a copy of its stored profile (a new profile for a row with none).
    /// </summary>
    private DiscoveryProfileConfiguration ToConfiguration(DiscoveryProfileViewModel row)
    {
        // Loaded, added, duplicated and pasted rows all have an entry, so the bare profile is used
        // only for a Uid that was never registered.
        var profile = _profiles.TryGetValue(row.Uid, out var stored) ? stored.DeepClone() : new DiscoveryProfileConfiguration { Uid = row.Uid };

        // CreatedBy, CreatedAt and the last-modified values are shown in the row but never written
        // back, so they keep the stored copy's values.
        profile.Name = row.Name;
        profile.Enabled = row.Enabled;
        profile.UseInputReplaceRegex = row.UseInputReplaceRegex;
        profile.InputReplaceRegex = row.InputReplaceRegex.ToList();
        profile.UseSkipRegex = row.UseSkipRegex;
        profile.SkipRegex = row.SkipRegex;
        profile.SkipWordsContaining = row.SkipWordsContaining.Select(w => w.Value).ToList();
        profile.UseOutputReplaceRegex = row.UseOutputReplaceRegex;
        profile.OutputReplaceRegex = row.OutputReplaceRegex.ToList();
        profile.AppendToOutput = row.AppendToOutput;
        profile.PrependToOutput = row.PrependToOutput;
        profile.TargetWordValidationRegex = row.TargetWordValidationRegex;
        profile.DiscoveryDateFrom = row.DateFrom;
        profile.DiscoveryDateTo = row.DateTo;
        profile.TargetWordMinimumLength = row.TargetWordMinimumLength;
        profile.TargetWordMaximumLength = row.TargetWordMaximumLength;
        profile.TargetWordMinimumHeight = row.TargetWordMinimumHeight;
        profile.TargetWordMaximumHeight = row.TargetWordMaximumHeight;
        profile.NumericRangeValidationMinimum = row.NumericRangeValidationMinimum;
        profile.NumericRangeValidationMaximum = row.NumericRangeValidationMaximum;
        // One validation choice sets both the data type and the business number type.
        profile.TargetWordDataType = row.SelectedValidationType.DataType;
        profile.BusinessNumberValidationType = row.SelectedValidationType.BusinessNumberType;
        profile.DiscoverySearchArea = row.SelectedSearchZoneType.AreaType;
        // The custom coordinates are written even when another area type is selected, so they
        // survive switching away and back.
        if (row.SearchZoneTypes.FirstOrDefault(z => z.IsCustom) is { } custom)
        {
            profile.CustomSearchArea = new DiscoveryCustomSearchArea
            {
                Left = custom.SearchLeft,
                Top = custom.SearchTop,
                Right = custom.SearchRight,
                Bottom = custom.SearchBottom,
            };
        }
        // Turning evaluation off writes None whatever action is selected, which is the reverse of
        // the mapping in ToViewModel.
        profile.ActionType = row.EnableConditionalEvaluation ? row.SelectedAction.Action : DiscoveryActionTypes.None;
        profile.LeftOperand = row.LeftOperand;
        profile.UseOcrTextForLeftOperand = row.UseOcrTextForLeftOperand;
        profile.ComparisonType = row.SelectedComparison.Comparison;
        profile.RightOperand = row.RightOperandList.ToList();
        profile.ValidResultsFilter = row.SelectedResultFilter.Value;
        profile.SearchType = row.SelectedSearchType.Value;
        // A null selection is stored as -1, the same as "(none)".
        profile.FoundNearField = row.SelectedNearField?.Index ?? -1;
        profile.LocateWordsFromBottom = row.LocateWordsFromBottom;
        profile.TargetWordInstanceNumberDesign = row.DesignWord;
        profile.TargetWordInstanceNumberRuntime = row.RuntimeWord;
        profile.WordInstanceSearchSpansPages = row.WordInstanceSearchSpansPages;
        profile.PopulateDiscoverySearchStringsUsingODBC = row.PopulateDiscoverySearchStringsUsingODBC;
        profile.TargetWordContentContains = row.TargetWordContentContains;
        profile.UseDiscoveryOdbcSearchStringsAsRegex = row.UseOdbcSearchStringsAsRegex;
        profile.DiscoverySubstituteOdbcMatchWithColumn = row.SubstituteOdbcMatchWithColumn;
        profile.SimpleSearchStringDelimiters = row.SimpleSearchStringDelimiters;
        profile.TargetWordUseFindRegex = row.TargetWordUseFindRegex;
        profile.TargetWordFindRegex = row.TargetWordFindRegex;
        profile.DiscoveryInvoiceItemType = row.InvoiceItemType;
        profile.DiscoveryInvoiceItemTaxRatePercentage = row.InvoiceItemTaxRatePercentage;
        profile.PreferLargestGrossTotalWithMatchingNetOrTaxTotal = row.PreferLargestGrossTotalWithMatchingNetOrTaxTotal;
        // The cast back to the stored int keeps the round trip with ToViewModel.
        profile.WordPositionYOption = (int)row.WordPositionYOption;
        profile.WordPositionSearchNumberLimit = row.WordPositionSearchNumberLimit;
        profile.WordPositionDataTypeOption = row.WordPositionDataTypeOption;
        profile.WordPositionMinLength = row.WordPositionMinLength;
        profile.WordPositionMaxLength = row.WordPositionMaxLength;
        profile.SearchTerms = row.SearchTerms;
        profile.PartialSearchMatch = row.PartialSearchMatch;
        profile.UseSearchTermsAsRegex = row.UseSearchTermsAsRegex;
        profile.ResultIncludesFoundSearchTerms = row.ResultIncludesFoundSearchTerms;
        profile.TargetReturnWordCount = row.TargetReturnWordCount;
        profile.ResultWordsStopAtGap = row.ResultWordsStopAtGap;
        profile.MinimumNumberOfGapCharacters = row.MinimumNumberOfGapCharacters;
        profile.TargetWordContains = row.TargetWordContains;
        profile.RemoveWordsMatching = row.RemoveWordsMatching;
        profile.TargetWordSearchDirection = row.TargetWordSearchDirection;
        profile.DiscoveryOdbcSQLStatement = row.SqlStatement;
        // A null source leaves the one from the cloned stored profile in place.
        if (row.LookupDataSource is not null)
            profile.LookupDataSource = row.LookupDataSource.DeepClone();
        profile.RebuildDiscoveryOdbcLookupList = row.LookupType;
        // Each call returns a separate object, so callers may change or store it without affecting
        // _profiles.
        return profile;
    }
}
