/*
 * Implements the spell-checker prompt by opening a Spelling_Dialog for one misspelt word and
 * passing back the user's choice.
 */
using AppContext = PriraTor.Core.Common.AppContext;
using PriraTor.Core.Kfis.ViewManagers;
using PriraTor.Desktop.Kfis.UI.WinForms;
using PriraTor.Text.Spelling;

namespace PriraTor.Desktop.Kfis.ViewManagers;

internal class SpellCheckerPrompt : ISpellCheckerPrompt {
    private readonly AppContext _appContext;
    private readonly ILogger _logger;

    public SpellCheckerPrompt( AppContext app_context, ILogger logger ) {
        _appContext = app_context;
        _logger = logger;
    }

    public DialogResult ShowDialog( IWin32Window owner, SpellingDictionary spelling_dictionary, string misspelt_word, out string change_to, out SpellingWordStates word_state ) {
        // The dialog is disposed when the method returns. The replacement word and the word state
        // come back through the out parameters of ShowSpellingDialog.
        using var dialog = new Spelling_Dialog( _appContext, spelling_dictionary, misspelt_word, _logger );

        return dialog.ShowSpellingDialog( owner, out change_to, out word_state );
    }
}
