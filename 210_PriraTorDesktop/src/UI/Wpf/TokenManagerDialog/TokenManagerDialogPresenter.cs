/*
 * Presenter for the token manager dialog. It builds the view model and its commands, loads the
 * stored tokens and the selected token's log entries from the repository, and keeps the log list
 * in step with the selection. InitialiseAsync must run first, because it creates the ViewModel
 * that every other method uses. When a refresh fails, the error is logged and the lists it cleared
 * stay null.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Integrations.TokenServices;
using PriraTor.Integrations.TokenServices.Persistence.Models;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.UI.Wpf.TokenManagerDialog;

using System.Collections.Generic;


class TokenManagerDialogPresenter : PresenterWindowBaseDeprecated<TokenManagerDialogViewModel>
{
    private readonly ITokenRepository _tokenRepository;
    private readonly ILogger _logger;

    public TokenManagerDialogPresenter(ITokenRepository repository, ILogger logger)
    {
        _tokenRepository = repository;
        _logger          = logger;
    }

    public async Task InitialiseAsync()
    {
        ViewModel = new TokenManagerDialogViewModel
        {
            RefreshCommand    = new AsyncDelegateCommand(RefreshTokensAsync),
            DeleteTokenCommand = new AsyncDelegateCommand<TokenRecord>(DeleteTokenAsync),
            CloseCommand      = new DelegateCommand(Close),
        };

        await RefreshTokensAsync();
        await RefreshLogEntriesAsync();
        // This runs last, after both initial loads have finished, so the changes made while
        // loading happen before it.
        AttachViewModelEvents();
    }

    protected override void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        base.OnViewModelPropertyChanged(sender, e);
        if (e.PropertyName == nameof(TokenManagerDialogViewModel.SelectedToken))
            OnTokenSelected();
    }

    /// <summary>
    /// The record is deleted from the repository first. Then Tokens gets a new list without it, so
    /// the setter sees a different reference. If the delete throws, the list stays as it was.
    /// </summary>
    private async Task DeleteTokenAsync(TokenRecord token)
    {
        await _tokenRepository.DeleteAsync(token.Id);
        List<TokenRecord> tokens = ViewModel.Tokens.ToList();
        tokens.Remove(token);
        ViewModel.Tokens = tokens;
    }

    private void OnTokenSelected()
    {
        // only need to refresh if loaded as some point triggers this
        // events when still being setup/initialised (closed)
        if (View is not null)
            _ = View.Dispatcher.InvokeAsync(RefreshLogEntriesAsync);
    }

    private async Task RefreshTokensAsync()
    {
        try
        {
            // Clearing SelectedToken also raises a selection change, which queues a log refresh on
            // the dispatcher once a view is attached.
            var prev_token = ViewModel.SelectedToken;
            ViewModel.Tokens        = null;
            ViewModel.SelectedToken = null;

            var fresh = await _tokenRepository.ListAsync();
            // A null result leaves Tokens null. The previous selection comes back only if the new
            // list contains it, by TokenRecord's own equality.
            ViewModel.Tokens = fresh?.ToList();

            // re-select prev token (if it's still in the list)
            if (fresh is not null && fresh.Contains(prev_token))
                ViewModel.SelectedToken = prev_token;

            await RefreshLogEntriesAsync();
        } 
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private async Task RefreshLogEntriesAsync()
    {
        try
        {
            // This is cleared first, so a failed or skipped lookup never shows entries from the
            // token that was selected before.
            ViewModel.LogEntries = null;

            if (ViewModel.SelectedToken is not null)
            {
                var list = await _tokenRepository.GetTokenLogEntriesAsync(ViewModel.SelectedToken.Id);
                ViewModel.LogEntries = list?.ToList();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private void Close()
    {
        View.DialogResult = true;
    }
}
