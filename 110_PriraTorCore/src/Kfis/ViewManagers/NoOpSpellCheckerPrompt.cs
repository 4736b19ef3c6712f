/*
 * Answers the spelling prompt with OK at once, giving no replacement and leaving the word's state
 * as misspelt.
 */
using System.Windows.Forms;
using PriraTor.Text.Spelling;

namespace PriraTor.Core.Kfis.ViewManagers
{
	internal class NoOpSpellCheckerPrompt : ISpellCheckerPrompt
	{
		public DialogResult ShowDialog(IWin32Window owner, SpellingDictionary spelling_dictionary, string misspelt_word, out string change_to,
			out SpellingWordStates word_state)
		{
			change_to = null;
			word_state = SpellingWordStates.MisSpelled;
			return DialogResult.OK;
		}
	}
}
