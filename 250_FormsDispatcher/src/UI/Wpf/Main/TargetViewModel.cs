/*
 * Holds the dispatch target state for WPF binding: the lists of forms pages, campaigns and share
 * links, the selected id in each, and the generated URL. Every setter goes through SetProperty so
 * bound views update on change. The refresh commands are assigned by the owner.
 */
using System.Collections.Generic;
using Forms_Dispatcher.UI.Wpf.Framework;

namespace Forms_Dispatcher.UI.Wpf.Main;

/// <summary>
/// Target of the dispatch: the forms page, its campaign and share link, and the URL sent with each token.
/// </summary>
internal class TargetViewModel : ObservableObject
{
    private IReadOnlyList<FormPageModel> _formsPages;
    private string _selectedFormsPageId;
    private IReadOnlyList<CampaignModel> _campaigns;
    private string _selectedCampaignId;
    private IReadOnlyList<ShareLinkModel> _shareLinks;
    private string _selectedShareLinkId;
    private string _generatedUrl;

    public IReadOnlyList<FormPageModel> FormsPages
    {
        get => _formsPages;
        set => SetProperty(ref _formsPages, value);
    }

    public string SelectedFormsPageId
    {
        get => _selectedFormsPageId;
        set
        {
            // SetProperty reports whether the value changed, so HasFormsPageSelected is announced
            // only on a real change; as a computed property it raises nothing itself.
            if (SetProperty(ref _selectedFormsPageId, value))
            {
                NotifyPropertyChanged(nameof(HasFormsPageSelected));
            }
        }
    }

    /// <summary>
    /// Null and empty ids both count as no selection.
    /// </summary>
    public bool HasFormsPageSelected => !string.IsNullOrEmpty(SelectedFormsPageId);

    public IReadOnlyList<CampaignModel> Campaigns
    {
        get => _campaigns;
        set => SetProperty(ref _campaigns, value);
    }

    public string SelectedCampaignId
    {
        get => _selectedCampaignId;
        set => SetProperty(ref _selectedCampaignId, value);
    }

    public IReadOnlyList<ShareLinkModel> ShareLinks
    {
        get => _shareLinks;
        set => SetProperty(ref _shareLinks, value);
    }

    public string SelectedShareLinkId
    {
        get => _selectedShareLinkId;
        set => SetProperty(ref _selectedShareLinkId, value);
    }

    public string GeneratedUrl
    {
        get => _generatedUrl;
        set => SetProperty(ref _generatedUrl, value);
    }

    /// <summary>
    /// Settable so the owner can wire the commands after construction; they stay null until then.
    /// </summary>
    public IDelegateCommand RefreshFormsPages { get; set; }

    public IDelegateCommand RefreshCampaigns { get; set; }

    public IDelegateCommand RefreshShareLinks { get; set; }
}
