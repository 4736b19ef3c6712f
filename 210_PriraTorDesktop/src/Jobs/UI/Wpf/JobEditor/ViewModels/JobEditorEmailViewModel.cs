/*
 * Exposes a job's email settings as bindable properties for one job editor tab, each setter going
 * through ObservableObject so bound controls refresh. Value-type fields use SetValueProperty and
 * strings use SetProperty. CloseCommand and TabVisible are assigned from outside, which lets the
 * owner close the tab and show or hide it.
 */
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;

internal class JobEditorEmailViewModel : ObservableObject
{
    private EmailClientTypes _clientType;
    private string _to;
    private string _cc;
    private string _subject;
    private string _message;
    private bool _autoSendWithDefaults;

    public EmailClientTypes ClientType
    {
        get => _clientType;
        set => SetValueProperty(ref _clientType, value);
    }

    public string To
    {
        get => _to;
        set => SetProperty(ref _to, value);
    }

    public string Cc
    {
        get => _cc;
        set => SetProperty(ref _cc, value);
    }

    public string Subject
    {
        get => _subject;
        set => SetProperty(ref _subject, value);
    }

    public string Message
    {
        get => _message;
        set => SetProperty(ref _message, value);
    }

    public bool AutoSendWithDefaults
    {
        get => _autoSendWithDefaults;
        set => SetValueProperty(ref _autoSendWithDefaults, value);
    }

    /// <summary>
    /// Settable so the owning editor can attach the command after construction; it stays null until
    /// then.
    /// </summary>
    public IDelegateCommand CloseCommand { get; set; }
    private bool _tabVisible;

    public bool TabVisible
    {
        get => _tabVisible;
        set => SetValueProperty(ref _tabVisible, value);
    }
}
