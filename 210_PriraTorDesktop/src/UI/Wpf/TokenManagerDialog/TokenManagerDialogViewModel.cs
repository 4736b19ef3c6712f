/*
 * Bindable state of the token manager dialog: the token list, the selected token and its log
 * entries, each set through SetProperty. It also holds three commands that the presenter assigns
 * once, when it builds the model. The lists are replaced rather than changed in place, and they
 * may be null.
 */
using PriraTor.Integrations.TokenServices.Persistence.Models;
using PriraTor.UI.Wpf.Framework;
using System.Collections.Generic;

namespace PriraTor.Desktop.UI.Wpf.TokenManagerDialog;

class TokenManagerDialogViewModel : ObservableObject
{
    private List<TokenRecord>? _tokens;
    private TokenRecord? _selectedToken;
    private List<TokenLogEntry>? _logEntries;

    public List<TokenRecord>? Tokens
    {
        get => _tokens;
        set => SetProperty(ref _tokens, value);
    }

    public TokenRecord? SelectedToken
    {
        get => _selectedToken;
        set => SetProperty(ref _selectedToken, value);
    }

    public List<TokenLogEntry>? LogEntries
    {
        get => _logEntries;
        set => SetProperty(ref _logEntries, value);
    }

    public IDelegateCommand RefreshCommand    { get; set; }
    public IDelegateCommand DeleteTokenCommand { get; set; }
    public IDelegateCommand CloseCommand      { get; set; }
}
