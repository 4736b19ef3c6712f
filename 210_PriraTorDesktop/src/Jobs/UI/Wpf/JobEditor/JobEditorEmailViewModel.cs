/*
 * Holds the email step's editable settings as bindable properties: client type, recipients,
 * subject, message, the auto-send flag and whether the tab is visible. Value-type fields go
 * through SetValueProperty and strings through SetProperty. Strings start empty rather than null.
 * Nothing here validates addresses or makes one field depend on another.
 */
using System.Windows;
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

internal class JobEditorEmailViewModel : ObservableObject
{
    private EmailClientTypes _clientType;

    private string _to = string.Empty;

    private string _cc = string.Empty;

    private string _subject = string.Empty;

    private string _message = string.Empty;

    private bool _autoSendWithDefaults;

    private bool _tabVisible;

    public JobEditorEmailViewModel()
    {
    }

    public EmailClientTypes ClientType
    {
        get { return _clientType; }
        set { SetValueProperty(ref _clientType, value); }
    }

    public string To
    {
        get { return _to; }
        set { SetProperty(ref _to, value); }
    }

    public string Cc
    {
        get { return _cc; }
        set { SetProperty(ref _cc, value); }
    }

    public string Subject
    {
        get { return _subject; }
        set { SetProperty(ref _subject, value); }
    }

    public string Message
    {
        get { return _message; }
        set { SetProperty(ref _message, value); }
    }

    public bool AutoSendWithDefaults
    {
        get { return _autoSendWithDefaults; }
        set { SetValueProperty(ref _autoSendWithDefaults, value); }
    }

    /// <summary>
    /// Has no initializer and is not set in this class, so it stays null until a caller assigns it.
    /// </summary>
    public IDelegateCommand CloseCommand { get; set; }

    public bool TabVisible
    {
        get { return _tabVisible; }
        set { SetValueProperty(ref _tabVisible, value); }
    }
}
