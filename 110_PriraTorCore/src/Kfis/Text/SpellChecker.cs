/*
 * Spell-checks a text value against named dictionaries loaded from DictionaryFolderPath, caching
 * each loaded dictionary by name in a lazily created shared instance. CheckSpelling finds misspelt
 * words and, when asked, loops through an ISpellCheckerPrompt so the user can change, delete or
 * otherwise resolve each one, then rebuilds the text from the word list. UnloadDictionary drops a
 * cached dictionary by its source path, and WdcToOidic converts a dictionary file by loading,
 * repacking and saving it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Text.Spelling;
using PriraTor.Core.Kfis.ViewManagers;
using PriraTor.Core.Common;
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Kfis.Text
{
	public class SpellChecker
	{
		/// <summary>
		/// Keys compare case-insensitively, so 'english' and 'English' share one entry. 'English'
		/// and 'English US' are still separate entries, even though both load English_US.ezdic.
		/// </summary>
		private readonly Dictionary<string, SpellingDictionary> _spellingDictionaries
			= new Dictionary<string, SpellingDictionary>(StringComparer.InvariantCultureIgnoreCase);

		public string DictionaryFolderPath { get; set; } = string.Empty;

		private static SpellChecker _instance;

		public static SpellChecker Instance => _instance ?? (_instance = new SpellChecker());

		/// <summary>
		/// Returns true when checking finished, whether or not misspellings remain; is_valid says
		/// whether any remain, and text_value is rebuilt from the corrected words. Returns false,
		/// leaving text_value unchanged, when the dictionary file is missing or fails to load, or
		/// when an exception is logged.
		/// </summary>
		public bool CheckSpelling(ISpellCheckerPrompt spell_checker_prompt, ref string text_value, string dictionary_name, bool show_suggestions, ref bool is_valid, AppContext app_context, IWin32Window owner, ILogger logger)
		{
			try
			{
				// Only a successfully loaded dictionary is cached, so a missing or unreadable file
				// is retried on every call.
				if (!_spellingDictionaries.TryGetValue(dictionary_name, out var dictionary))
				{
					dictionary = new SpellingDictionary(logger);
					var path = PathUtil.Combine(DictionaryFolderPath, GetDictionaryFileName(dictionary_name));
					if (File.Exists(path))
					{
						if (dictionary.Load(path))
						{
							_spellingDictionaries.Add(dictionary_name, dictionary);
						}
						else
						{
							logger.LogWarning($"Failed to load Dictionary file '{path}'");
							return false;
						}
					}
					else
					{
						logger.LogWarning($"Dictionary file '{path}' is missing");
						return false;
					}
				}

				var words = dictionary.SpellCheckText(text_value);
				var misspelt_word = words.FirstOrDefault(w => w.State == SpellingWordStates.MisSpelled);
				is_valid = misspelt_word == null;
				
				while (misspelt_word != null && show_suggestions)
				{
					if (spell_checker_prompt.ShowDialog(owner, dictionary, misspelt_word.Value, out var word_change_to, out var word_state) == DialogResult.OK)
					{
						if (word_state == SpellingWordStates.Changed && !string.IsNullOrWhiteSpace(word_change_to))
						{
							var change_to_is_valid = false;
							// The replacement is itself checked recursively, so the user can
							// correct it in turn. It is accepted only if that check completes and
							// finds it valid; otherwise prompting stops for this text.
							if (CheckSpelling(spell_checker_prompt, ref word_change_to, dictionary_name, show_suggestions, ref change_to_is_valid, app_context, owner, logger) && change_to_is_valid)
							{
								misspelt_word.Value = word_change_to;
								misspelt_word.State = SpellingWordStates.ChangedSpelling;
							}
							else
							{
								show_suggestions = false;
							}
						}
						else
						{
							misspelt_word.State = word_state;
							if (word_state != SpellingWordStates.Deleted)
							{
								misspelt_word.Value = word_change_to ?? string.Empty;
							}
						}
					}
					else
					{
						show_suggestions = false;
					}

					if (show_suggestions)
					{
						// Advances to the next word still marked misspelt and rechecks it against
						// the dictionary, so words resolved by an earlier choice are skipped.
						while (misspelt_word != null && misspelt_word.State != SpellingWordStates.MisSpelled)
						{
							misspelt_word = words.FirstOrDefault(w => w.State == SpellingWordStates.MisSpelled);
							if (misspelt_word != null)
							{
								dictionary.RecheckWord(misspelt_word);
							}
						}

						is_valid = misspelt_word == null;
					}
				}

				text_value = string.Join(string.Empty, words.Select(w => w.Value));

				return true;
			}
			catch (Exception ex)
			{
				logger.LogError("{ex}", ex);
			}

			return false;
		}

		public void UnloadDictionary(string dictionary_path)
		{
			var kv = _spellingDictionaries.FirstOrDefault(kv => string.Equals(dictionary_path, kv.Value.SourcePath, StringComparison.CurrentCultureIgnoreCase));
			if (!kv.Equals(default(KeyValuePair<string, SpellingDictionary>)))
			{
				kv.Value.Clear();
				_spellingDictionaries.Remove(kv.Key);
			}
		}

		private static string GetDictionaryFileName(string dictionary_name)
		{
			// Names not listed here pass through unchanged, so 'French' maps to French.ezdic.
			if (dictionary_name.Equals("English", StringComparison.InvariantCultureIgnoreCase) ||
				dictionary_name.Equals("English US", StringComparison.InvariantCultureIgnoreCase))
			{
				dictionary_name = "English_US";
			}
			else if (dictionary_name.Equals("English AUS", StringComparison.InvariantCultureIgnoreCase) ||
					dictionary_name.Equals("English UK", StringComparison.InvariantCultureIgnoreCase))
			{
				dictionary_name = "English_UK";
			}
			return dictionary_name + ".ezdic";
		}

		public static bool WdcToOidic(string wdc_path, string oidic_path, ILogger logger)
		{
			try
			{
				logger.LogInformation($"Converting dictionary '{wdc_path}' to '{oidic_path}'");
				var dictionary = new SpellingDictionary(logger);
				// A failed load stops the conversion before anything is saved.
				if (!dictionary.Load(wdc_path))
				{
					logger.LogWarning($"Failed to load Dictionary file '{wdc_path}'");
					return false;
				}
				dictionary.Repack(true);
				dictionary.Save(oidic_path);
				return true;
			}
			catch (Exception ex)
			{
				logger.LogError("{ex}", ex);
			}

			return false;
		}
	}
}
