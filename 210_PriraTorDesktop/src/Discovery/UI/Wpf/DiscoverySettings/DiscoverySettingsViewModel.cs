/*
 * Holds the state that a discovery settings window binds to: the profile list, test results, the
 * test image, layout sizes, zoom level and a set of commands that are settable properties with no
 * logic here. The profile list is shown through its default collection view, whose Filter delegate
 * requires both a text match on name or conditional value and a match on the profile's conditional
 * action. Each filter setter recomputes FilterApplied and refreshes that view. The collection
 * setters move the CollectionChanged subscription onto the new collection, so properties such as
 * HasProfiles are re-notified on add or remove. TestTypes and SelectedTestType are required, so
 * object initializers must set them.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using PriraTor.Configuration.Models;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Toolkits;
using PriraTor.Primitives;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Discovery.UI.Wpf.DiscoverySettings;

internal sealed class DiscoverySettingsViewModel : ObservableObject
{
    private bool m_IsBusy;

    private string m_WindowTitle = string.Empty;
    private int m_SelectedProfileTab;
    private bool m_ZoomDiscoveryViewer;
    private bool m_BrowseOcrWordList;
    private bool m_CaptureOcrWords;
    private int m_SelectedTabIndex;
    private bool m_CanPasteProfile;
    private TestResultViewModel? m_SelectedTestResult;
    private ImageSource? m_TestImage;

    private ObservableCollection<DiscoveryProfileViewModel> m_Profiles;

    private string m_FilterPattern = string.Empty;
    private bool m_FilterApplied;
    private bool m_FilterMatchCase;
    private bool m_FilterIncludeName = true;
    private bool m_FilterIncludeValue = true;
    private bool m_FilterIncludeNoCondition = true;
    private bool m_FilterIncludeSkipCondition = true;
    private bool m_FilterIncludeProcessCondition = true;
    /// <summary>
    /// Starts as ordinal ignore-case; once FilterMatchCase changes, it becomes a current-culture
    /// comparison, either case-sensitive or case-insensitive.
    /// </summary>
    private StringComparison m_FilterComparison = StringComparison.OrdinalIgnoreCase;


    private ObservableCollection<TestResultViewModel> m_TestResults;

    private DiscoveryProfileViewModel? m_SelectedProfile;
    private TestTypeViewModel? m_SelectedTestType;
    private double m_ZoomLevel;
    private GridLength m_ImageSplitterHeight;
    private GridLength m_ImageSplitterRemainingHeight;
    private GridLength m_ProfileListWidth;
    private GridLength m_ProfileListRemainingWidth;

    /// <summary>
    /// Assigns through the properties rather than the fields, so the setters attach the
    /// CollectionChanged handlers and install the profile filter delegate.
    /// </summary>
    public DiscoverySettingsViewModel()
    {
        Profiles = [];

        TestResults = [];
    }

    /// <summary>
    /// Raising a change for Profiles makes bindings re-read the collection, and HasProfiles must be
    /// raised too because it is derived from Count.
    /// </summary>
    private void Profiles_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        //Notify any update to widgets that reference Profile collection
        NotifyPropertyChanged(nameof(Profiles));
        NotifyPropertyChanged(nameof(HasProfiles));
    }

    private void TestResults_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        //Notify any update to widgets that reference TestResults collection
        NotifyPropertyChanged(nameof(TestResults));
        NotifyPropertyChanged(nameof(HasTestResults));
    }

    public string WindowTitle
    {
        get => m_WindowTitle;
        set => SetProperty(ref m_WindowTitle, value);
    }

    public bool IsBusy
    {
        get => m_IsBusy;
        set => SetValueProperty(ref m_IsBusy, value);
    }

    public int SelectedProfileTab
    {
        get => m_SelectedProfileTab;
        set => SetValueProperty(ref m_SelectedProfileTab, value);
    }

    public bool ZoomDiscoveryViewer
    {
        get => m_ZoomDiscoveryViewer;
        set => SetValueProperty(ref m_ZoomDiscoveryViewer, value);
    }

    public bool BrowseOcrWordList
    {
        get => m_BrowseOcrWordList;
        set => SetValueProperty(ref m_BrowseOcrWordList, value);
    }

    public bool CaptureOcrWords
    {
        get => m_CaptureOcrWords;
        set => SetValueProperty(ref m_CaptureOcrWords, value);
    }

    public int SelectedTabIndex
    {
        get => m_SelectedTabIndex;
        set => SetValueProperty(ref m_SelectedTabIndex, value);
    }

    public bool CanPasteProfile
    {
        get => m_CanPasteProfile;
        set => SetValueProperty(ref m_CanPasteProfile, value);
    }

    public TestResultViewModel? SelectedTestResult
    {
        get => m_SelectedTestResult;
        set => SetProperty(ref m_SelectedTestResult, value);
    }

    public void ClearTestImage()
    {
        TestImageReference = null;
        TestImage = null;
    }

    /// <summary>
    /// Reference equality comes first, so two nulls or the same instance count as equal. If only
    /// one side is null, they differ. Otherwise two distinct references are equal when both
    /// PageNumber and Path match. For example, two separate references to page 2 of the same path
    /// give true.
    /// </summary>
    public bool EqualsTestImage(IFilePageReference? new_image_reference)
    {
        if (new_image_reference == TestImageReference)
            return true;
        if (new_image_reference is null || TestImageReference is null)
            return false;

        return new_image_reference.PageNumber == TestImageReference.PageNumber
            && new_image_reference.Path == TestImageReference.Path;
    }

    /// <summary>
    /// Only TestImage raises a change notification; TestImageReference is a plain auto-property
    /// that bindings are not told about.
    /// </summary>
    public void UpdateTestImage(IFilePageReference page_reference, ImageSource image)
    {
        TestImageReference = page_reference;
        TestImage = image;
    }

    public IFilePageReference? TestImageReference { get; private set; }

    public ImageSource? TestImage
    {
        get => m_TestImage;
        set => SetProperty(ref m_TestImage, value);
    }

    public bool HasProfiles => Profiles.Count > 0;
    public bool HasTestResults => TestResults.Count > 0;

    /// <summary>
    /// HasProfiles guards the index access. With a single profile that is selected, both this flag
    /// and SelectedProfileCanMoveDown are false, because that profile is both first and last.
    /// </summary>
    public bool SelectedProfileCanMoveUp => HasProfiles && HasSelectedProfile && Profiles[0] != SelectedProfile;
    public bool SelectedProfileCanMoveDown => HasProfiles && HasSelectedProfile && Profiles[^1] != SelectedProfile;

    public ObservableCollection<DiscoveryProfileViewModel> Profiles
    {
        get => m_Profiles;
        set
        {
            // Unsubscribes only when a different collection arrives, so reassigning the same
            // instance keeps exactly one handler attached.
            if (m_Profiles is not null && m_Profiles != value)
                m_Profiles.CollectionChanged -= Profiles_CollectionChanged;
            // The handler and the filter are attached only when SetProperty reports a change and
            // the new collection is not null.
            if (SetProperty(ref m_Profiles, value) && m_Profiles is not null)
            {
                m_Profiles.CollectionChanged += Profiles_CollectionChanged;
                // Controls bound directly to Profiles use this default view, so the filter applies
                // to them without a separate CollectionViewSource.
                CollectionViewSource.GetDefaultView(m_Profiles).Filter = OnFilterProfile;
            }
        }
    }

    /// <summary>
    /// Each view item is cast to DiscoveryProfileViewModel, and it is shown only if it passes both
    /// the text test and the condition test.
    /// </summary>
    private bool OnFilterProfile(object item) =>
        MatchesFilterPattern((DiscoveryProfileViewModel)item)
        && MatchesConditionalFilter((DiscoveryProfileViewModel)item);

    /// <summary>
    /// Example: pattern "inv", the name field on, the value field off, and ignore-case comparison.
    /// A profile named "Invoice" gives IndexOf 0, so it matches. When a pattern is set but neither
    /// field is included, the fallback return matches every profile. When the included fields lack
    /// the pattern, the profile is hidden.
    /// </summary>
    private bool MatchesFilterPattern(DiscoveryProfileViewModel profile_vm)
    {
        if (!string.IsNullOrEmpty(m_FilterPattern) &&
            (m_FilterIncludeName || m_FilterIncludeValue) &&
            ((m_FilterIncludeName && profile_vm.Name.IndexOf(m_FilterPattern, m_FilterComparison) > -1)
                || (m_FilterIncludeValue &&
                    profile_vm.ConditionalValueDisplay.IndexOf(m_FilterPattern, m_FilterComparison) > -1)))
            return true;

        // Match if no filter pattern or not filtering text
        return string.IsNullOrEmpty(m_FilterPattern) || (!m_FilterIncludeName && !m_FilterIncludeValue);
    }

    /// <summary>
    /// Profiles without conditional evaluation depend only on the no-condition toggle. For the
    /// others, the selected action decides, and action None also uses the no-condition toggle. An
    /// action outside Process, Skip and None matches nothing.
    /// </summary>
    private bool MatchesConditionalFilter(DiscoveryProfileViewModel profile_vm)
    {
        if (!profile_vm.EnableConditionalEvaluation)
            return m_FilterIncludeNoCondition;

        return
            (m_FilterIncludeProcessCondition && profile_vm.SelectedAction.Action == DiscoveryActionTypes.Process)
            || (m_FilterIncludeSkipCondition && profile_vm.SelectedAction.Action == DiscoveryActionTypes.Skip)
            || (m_FilterIncludeNoCondition && profile_vm.SelectedAction.Action == DiscoveryActionTypes.None);
    }

    public string FilterPattern
    {
        get => m_FilterPattern;
        set
        {
            if (SetProperty(ref m_FilterPattern, value))
                RefreshProfileFilter();
        }
    }

    /// <summary>
    /// Depends only on the name and value toggles, whose setters raise its change notification.
    /// </summary>
    public string FilterHint
    {
        get
        {
            if (m_FilterIncludeName && m_FilterIncludeValue)
                return "Filter on Name or Value";
            if (m_FilterIncludeName)
                return "Filter on Name";
            return m_FilterIncludeValue ? "Filter on Value" : "Text Filter Disabled";
        }
    }

    /// <summary>
    /// FilterApplied is true when any condition toggle is off, or when a non-empty pattern is
    /// active on at least one text field. Example: all toggles on and pattern "abc", but both name
    /// and value excluded, gives false. Refresh then re-runs OnFilterProfile over every profile.
    /// </summary>
    private void RefreshProfileFilter()
    {
        FilterApplied = !m_FilterIncludeProcessCondition ||
                        !m_FilterIncludeSkipCondition ||
                        !m_FilterIncludeNoCondition ||
                        ((m_FilterIncludeName || m_FilterIncludeValue) && !string.IsNullOrEmpty(m_FilterPattern));
        CollectionViewSource.GetDefaultView(m_Profiles).Refresh();

    }

    public bool FilterApplied
    {
        get => m_FilterApplied;
        set => SetValueProperty(ref m_FilterApplied, value);
    }

    /// <summary>
    /// Toggling this replaces the comparison and refreshes the view at once, so the visible list
    /// reflects the new case rule.
    /// </summary>
    public bool FilterMatchCase
    {
        get => m_FilterMatchCase;
        set
        {
            if (SetValueProperty(ref m_FilterMatchCase, value))
            {
                m_FilterComparison = value
                    ? StringComparison.CurrentCulture
                    : StringComparison.CurrentCultureIgnoreCase;

                RefreshProfileFilter();
            }
        }
    }

    /// <summary>
    /// FilterIncludeName and FilterIncludeValue also change which fields the pattern is checked
    /// against, so each one refreshes the view and re-raises FilterHint.
    /// </summary>
    public bool FilterIncludeName
    {
        get => m_FilterIncludeName;
        set
        {
            if (SetValueProperty(ref m_FilterIncludeName, value))
            {
                RefreshProfileFilter();
                NotifyPropertyChanged(nameof(FilterHint));
            }
        }
    }

    public bool FilterIncludeValue
    {
        get => m_FilterIncludeValue;
        set
        {
            if (SetValueProperty(ref m_FilterIncludeValue, value))
            {
                RefreshProfileFilter();
                NotifyPropertyChanged(nameof(FilterHint));
            }
        }
    }

    public bool FilterIncludeNoCondition
    {
        get => m_FilterIncludeNoCondition;
        set
        {
            if (SetValueProperty(ref m_FilterIncludeNoCondition, value))
                RefreshProfileFilter();
        }
    }

    public bool FilterIncludeSkipCondition
    {
        get => m_FilterIncludeSkipCondition;
        set
        {
            if (SetValueProperty(ref m_FilterIncludeSkipCondition, value))
                RefreshProfileFilter();
        }
    }

    public bool FilterIncludeProcessCondition
    {
        get => m_FilterIncludeProcessCondition;
        set
        {
            if (SetValueProperty(ref m_FilterIncludeProcessCondition, value))
                RefreshProfileFilter();
        }
    }

    /// <summary>
    /// Uses the same subscription swap as Profiles, but installs no view filter.
    /// </summary>
    public ObservableCollection<TestResultViewModel> TestResults
    {
        get => m_TestResults;
        set
        {
            if (m_TestResults is not null && m_TestResults != value)
                m_TestResults.CollectionChanged -= TestResults_CollectionChanged;
            if (SetProperty(ref m_TestResults, value) && m_TestResults is not null)
                m_TestResults.CollectionChanged += TestResults_CollectionChanged;
        }
    }

    /// <summary>
    /// The move flags and HasSelectedProfile are computed from the selection, so a change of
    /// selection must re-raise all three.
    /// </summary>
    public DiscoveryProfileViewModel? SelectedProfile
    {
        get => m_SelectedProfile;
        set
        {
            if (SetProperty(ref m_SelectedProfile, value))
            {
                NotifyPropertyChanged(nameof(SelectedProfileCanMoveUp));
                NotifyPropertyChanged(nameof(SelectedProfileCanMoveDown));
                NotifyPropertyChanged(nameof(HasSelectedProfile));
            }
        }
    }

    public bool HasSelectedProfile => m_SelectedProfile is not null;

    public required List<TestTypeViewModel> TestTypes { get; init; }

    /// <summary>
    /// Required yet nullable: an initializer must assign it, but null is an accepted value.
    /// </summary>
    public required TestTypeViewModel? SelectedTestType
    {
        get => m_SelectedTestType;
        set => SetProperty(ref m_SelectedTestType, value);
    }

    public double ZoomLevel
    {
        get => m_ZoomLevel;
        set => SetValueProperty(ref m_ZoomLevel, value);
    }

    /// <summary>
    /// The splitter and list sizes are GridLength values, so pixel, star and auto sizes can all be
    /// bound to grid rows and columns.
    /// </summary>
    public GridLength ImageSplitterHeight
    {
        get => m_ImageSplitterHeight;
        set => SetStructProperty(ref m_ImageSplitterHeight, value);
    }

    public GridLength ImageSplitterRemainingHeight
    {
        get => m_ImageSplitterRemainingHeight;
        set => SetStructProperty(ref m_ImageSplitterRemainingHeight, value);
    }

    public GridLength ProfileListWidth
    {
        get => m_ProfileListWidth;
        set => SetStructProperty(ref m_ProfileListWidth, value);
    }

    public GridLength ProfileListRemainingWidth
    {
        get => m_ProfileListRemainingWidth;
        set => SetStructProperty(ref m_ProfileListRemainingWidth, value);
    }

    /// <summary>
    /// All commands are null until something assigns them.
    /// </summary>
    public IDelegateCommand? SaveAndClose { get; set; }
    public IDelegateCommand? Cancel { get; set; }

    public IDelegateCommand? ImportProfiles { get; set; }
    public IDelegateCommand? ExportProfiles { get; set; }
    public IDelegateCommand? AddProfile { get; set; }
    public IDelegateCommand? InsertProfile { get; set; }
    public IDelegateCommand? DuplicateProfile { get; set; }
    public IDelegateCommand? CopyProfile { get; set; }
    public IDelegateCommand? PasteProfile { get; set; }
    public IDelegateCommand? DeleteProfile { get; set; }
    public IDelegateCommand? MoveProfileUp { get; set; }
    public IDelegateCommand? MoveProfileDown { get; set; }
    public IDelegateCommand? MoveProfileToTop { get; set; }
    public IDelegateCommand? MoveProfileToEnd { get; set; }
    public IDelegateCommand? ZoomToPercentage { get; set; }
    public IDelegateCommand? ZoomFitToWidth { get; set; }
    public IDelegateCommand? ZoomFitToHeight { get; set; }
    public IDelegateCommand? ZoomBestFit { get; set; }
    public IDelegateCommand? ClearFilter { get; set; }
    public IDelegateCommand? SelectAllFilters { get; set; }
    public IDelegateCommand? UnselectAllFilters { get; set; }
    public IDelegateCommand? CancelProfileTesting { get; set; }
}
