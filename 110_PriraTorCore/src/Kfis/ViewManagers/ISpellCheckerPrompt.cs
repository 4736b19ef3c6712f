// Written for the build (not shipped): the spelling prompt that SpellChecker shows for a misspelt word
// (the desktop's SpellCheckerPrompt and NoOpSpellCheckerPrompt implement it).
using System.Windows.Forms;
using PriraTor.Text.Spelling;

namespace PriraTor.Core.Kfis.ViewManagers;

public interface ISpellCheckerPrompt
{
    DialogResult ShowDialog(IWin32Window owner, SpellingDictionary spelling_dictionary, string misspelt_word, out string change_to, out SpellingWordStates word_state);
}
