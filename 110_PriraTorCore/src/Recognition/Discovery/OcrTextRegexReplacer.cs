/*
 * Applies a case-insensitive regex replacement to an OCR page by editing its existing lines and
 * words in place, not by rebuilding the page from new text. The page is flattened into a stream of
 * tokens: words, single spaces between words, and newlines between lines. Each match, taken from
 * last to first, is mapped onto the tokens it overlaps. The replacement text is split into words,
 * spaces and newlines, which are consumed against those tokens by rewriting, merging, splitting,
 * inserting or removing words and lines. Every structural edit shifts the indexes of the
 * still-queued tokens, and the final page text is checked against a plain Regex.Replace of the
 * original text.
 */
using System.Text;
using System.Text.RegularExpressions;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Recognition.Discovery;

internal class OcrTextRegexReplacer
{
	private readonly ILogger _logger;

	public OcrTextRegexReplacer(ILogger logger)
	{
		_logger = logger;
	}

	/// <summary>
	/// The offsets of each match refer to this newline-joined text, so the token layout built by
	/// EnumerateTokens must reproduce it character for character for matches to land on the right
	/// words.
	/// </summary>
	public void ReplaceText(OcrLineList page, string pattern, string replace_with)
	{
		string oldText = page.GetText("\n");

		MatchCollection matches;

		try
		{
			// A malformed pattern raises ArgumentException here; it is logged and the page is left
			// untouched.
			matches = Regex.Matches(oldText, pattern, RegexOptions.IgnoreCase, MatchTimeout);	
		}
		catch (ArgumentException ex)
		{
			_logger.LogWarning("OCR regex replace failed with error {error_message} for pattern {pattern} replaced with {replace_with} - with original text {page_text}",
				ex.Message, pattern, replace_with, oldText);
			return;
		}
    
		if (matches.Count == 0) return;

		try
		{
			// Matches are handled from the end backwards so that edits never move text lying
			// before a later match, which keeps the offsets of the remaining matches valid against
			// the original text.
			foreach (var match in matches.OfType<Match>().Reverse())
			{
				_logger.LogTrace("Processing Match: " + match.Value);
				var tokens = GetMatchedTokens(page, match);
				// Result expands substitutions such as $1 for this particular match.
				string result = match.Result(replace_with);

				// remove instances of excess space chars before or after a new line
				result = RemoveExcessSpaceCharacters(result);

				// For example, "foo bar\nbaz" becomes the items "foo", " ", "bar", "\n", "baz".
				var items = SplitReplaceWithToWordsAndWhiteSpace(result);
				items = items.Where(i => !string.IsNullOrEmpty(i)).ToArray();

				if (tokens.Any())
				{
					ReplaceNextToken(page, tokens, new Queue<string>(items));
					page.RemoveEmptyWords(); // remove any words created by replacing word with spaces
				}
				else
				{
					_logger.LogTrace("No intersections to replace");
				}
			}

			// Runs once after all matches. It only logs a mismatch and never throws.
			ValidateReplacement(page, pattern, replace_with, oldText);
		}
		catch
		{
			// The page may already hold edits from the matches done before the failure, because
			// they are made in place.
			_logger.LogWarning(
				"OCR regex replace failed for pattern {pattern} replaced with {replace_with} - with original text {page_text}",
				pattern, replace_with, oldText);
			throw;
		}
	}

	/// <summary>
	/// Collapses runs of spaces to one space and drops spaces directly before or after a newline,
	/// because words are always joined by exactly one space. For example, "a  b \nc" becomes "a
	/// b\nc".
	/// </summary>
	private string RemoveExcessSpaceCharacters(string result)
	{
		return Regex.Replace(result, @"( ) +|(\n) +| +(\n)", "$1$2$3");
	}

	/// <summary>
	/// Same as RemoveExcessSpaceCharacters, but it also trims spaces at the very start and end of
	/// the text. It is used only to build the comparison text in ValidateReplacement.
	/// </summary>
	private static string RemoveUnrepresentableSpacesFromExpectedText(string expected_text)
	{
		return Regex.Replace(expected_text, @"( ) +|(^|\n) +| +(\n|$)", "$1$2$3");
	}

	/// <summary>
	/// The expected text is what Regex.Replace produces on the original text. An exact match, or a
	/// match once spaces the page cannot hold are removed, counts as success; anything else is
	/// logged as two warnings.
	/// </summary>
	private void ValidateReplacement(OcrLineList page, string pattern, string replace_with, string page_text)
	{
		var actual_text	= page.GetText("\n");
		string expected_text = Regex.Replace(page_text, pattern, replace_with, RegexOptions.IgnoreCase, MatchTimeout);

		if (actual_text != expected_text)
		{
			if (RemoveUnrepresentableSpacesFromExpectedText(expected_text) == actual_text)
			{
				_logger.LogInformation(
					"Unrepresentable spaces removed after OCR regex replace for pattern {pattern} replaced with {replace_with}",
					pattern, replace_with);
				return;
			}
			_logger.LogWarning("OCR regex replace failed for pattern {pattern} replaced with {replace_with} - with original text {page_text}",
                pattern, replace_with, page_text);
			_logger.LogWarning("Expected {expected_text} but received {actual_text}", expected_text, actual_text);
		}
	}

	/// <summary>
	/// Emits every space or newline as its own item and every run of other characters as one item,
	/// so "a  b" gives "a", " ", " ", "b". Only ' ' and '\n' split; tabs or '\r' stay inside a
	/// word.
	/// </summary>
	private IEnumerable<string> SplitReplaceWithToWordsAndWhiteSpace(string replace_with)
	{
		StringBuilder buffer = new StringBuilder();

		foreach (char letter in replace_with)
		{
			if (IsWhiteSpaceChar(letter))
			{
				if (buffer.Length > 0)
				{
					yield return buffer.ToString();
					buffer.Clear();
				}

				yield return letter.ToString();
			}
			else
			{
				buffer.Append(letter.ToString());
			}
		}

		if (buffer.Length > 0)
		{
			yield return buffer.ToString();
			buffer.Clear();
		}
	}

	private static bool IsWhiteSpaceChar(char letter)
	{
		return letter == ' ' || letter == '\n';
	}

	/// <summary>
	/// Walks the tokens while tracking the running text offset. The first token whose end passes
	/// the match start opens the span, and the token that reaches the match end closes it. For
	/// example, on "ab cd" a match of "b c" at index 1 with length 3 yields "ab" at offset 1 with
	/// length 1, the whole space, and "cd" at offset 0 with length 1.
	/// </summary>
	private static Queue<Token> GetMatchedTokens(OcrLineList lines, Match match)
	{
		Queue<Token> tokens = new Queue<Token>();
		int total_length = 0;

		int match_start = match.Index;
		int match_end = match.Index + match.Length;

		foreach (var token in EnumerateTokens(lines))
		{
			int token_length = token.Text.Length;

			if (total_length + token_length > match_start) // token end crosses match start point
			{
				if (total_length >= match_start)
				{
					tokens.Enqueue(token);
				}
				else
				{
					// The match starts inside this token, so only its tail from the match start is
					// marked.
					token.IntersectAt = match_start - total_length;
					token.IntersectLength = token_length - token.IntersectAt;
					tokens.Enqueue(token);
				}

				if (total_length + token_length >= match_end) // within a single token
				{
					// Trims the last token's marked length back to the match end. This also
					// changes the same object already queued.
					token.IntersectLength -= total_length + token_length - match_end;
					return tokens;
				}
			}

			total_length += token_length;
		}

		// empty matches at the end of the result (.+$)
		if (tokens.Count == 0 && match_start == match_end && match_start > 0)
		{
			// An empty match at the very end of the text passes no token end, so a zero-length
			// token is built after the last character of the last word.
			var word = lines.Last().Last();
			var word_index = lines.Last().Count - 1;

			tokens.Enqueue(new Token(word.Text)
			{
				LineIndex = lines.Count - 1,
				WordIndex = word_index,
				IntersectAt = word.Text.Length,
				IntersectLength = 0,
			});
		}

		return tokens;
	}

	/// <summary>
	/// Space tokens carry the index of the word before them, and newline tokens carry the index of
	/// their line's last word. This is -1 for a line with no words.
	/// </summary>
	private static IEnumerable<Token> EnumerateTokens(OcrLineList lines)
	{
		for (int line_index = 0; line_index < lines.Count; line_index++)
		{
			var line = lines[line_index];

			for (int word_index = 0; word_index < line.Count; word_index++)
			{
				yield return new Token(line[word_index].Text)
				{
					WordIndex = word_index,
					LineIndex = line_index,
				};

				// add a whitespace item after every word except the last one in a line
				if (word_index < line.Count - 1)
				{
					yield return new Token(" ")
					{
						WordIndex = word_index,
						LineIndex = line_index,
					};
				}
			}

			// add a line ending after every line except the last one
			if (line_index < lines.Count - 1)
			{
				yield return new Token("\n")
				{
					WordIndex = lines[line_index].Count - 1,
					LineIndex = line_index,
				};
			}
		}
	}

	/// <summary>
	/// Each step returns a copy of the token it handled, and that copy becomes the anchor after
	/// which the next replacement items are inserted. The loop stops when ReplaceNextTokenCore
	/// returns null.
	/// </summary>
	private void ReplaceNextToken(OcrLineList page, Queue<Token> tokens, Queue<string> replace_with)
	{
		Token current = null;

		do
		{
			current = ReplaceNextTokenCore(page, current, tokens, replace_with);
		} 
		while (current != null);
	}

	private Token ReplaceNextTokenCore(OcrLineList page, Token current, Queue<Token> tokens, Queue<string> replace_with)
	{
		// When only one token is left and it starts at offset 0, every surplus item except the
		// last is inserted before it. The last item then replaces the token itself. For example,
		// "This" replaced by "\nThis" inserts a line break, then keeps "This" unchanged.
		if (tokens.Count == 1 && tokens.Peek().IntersectAt == 0)
		{
			if (current == null)
			{
				// inserting a new replacement item where there isn't an existing one
				// so we need to construct a fake current item
				current = CreateDummyPreviousToken(tokens.Peek());
			}

			while (replace_with.Count > 1)
			{
				InsertReplacementItem(page, current, tokens, replace_with);
			}
		}

		if (tokens.Any())
		{
			current = tokens.Dequeue();
			_logger.LogTrace($"ReplaceNextToken: Text='{current.Text}' TokensRemaining={tokens.Count}");
			
			switch (current.Type)
			{
				case TokenTypes.LineBreak:
					ReplaceLineBreakToken(page, current, tokens, replace_with);
					break;
				case TokenTypes.WordBreak:
					ReplaceWordBreakToken(page, current, tokens, replace_with);
					break;
				case TokenTypes.Word:
					ReplaceWordToken(page, current, tokens, replace_with);
					break;
				default:
					throw new Exception($"Unknown token type '{current.Type}'");
			}

			return current.Clone();
		}

		// we've run out of tokens we can replace with ( e.g 'This' -> '\nThis right
		if (replace_with.Any())
		{
			while (replace_with.Any())
			{
				InsertReplacementItem(page, current, tokens, replace_with);
			}

			return null;
		}

		return null;
	}

	/// <summary>
	/// For a word, returns a space anchor one index back, so insertions land just before the word.
	/// For a break, returns an empty anchor at the same index, so insertions go after the word that
	/// the break follows.
	/// </summary>
	private Token CreateDummyPreviousToken(Token next)
	{
		if (next.Type == TokenTypes.Word) return new Token(" ")
		{
			LineIndex = next.LineIndex,
			WordIndex = next.WordIndex - 1
		};

		return new Token(string.Empty)
		{
			LineIndex = next.LineIndex,
			WordIndex = next.WordIndex,
			IntersectLength = 0,
		};
	}

	/// <summary>
	/// Inserts at anchor word index + 1 and then advances the anchor. A newline moves the anchor to
	/// the start of the new line with index -1, so the next insert lands at position 0.
	/// </summary>
	private void InsertReplacementItem(OcrLineList page, Token current, Queue<Token> tokens, Queue<string> replace_with)
	{
		string text = replace_with.Dequeue();

		if (text == "\n")
		{
			InsertLineBreak(page, current.LineIndex, current.WordIndex + 1, tokens);
			current.LineIndex += 1;
			current.WordIndex = -1;
		}
		else if (text == " ")
		{
			// A single space between words needs no word of its own. Only consecutive whitespace
			// items get an empty placeholder word.
			if (replace_with.Count > 0 && IsWhiteSpaceText(replace_with.Peek()))
			{
				InsertWordBreak(page, current.LineIndex, current.WordIndex + 1, tokens);
				current.WordIndex += 1;
			}
			else return; // don't need to add a word when just adding a space after a word
		}
		else
		{
			InsertWord(page, current.LineIndex, current.WordIndex + 1, text, tokens);
			current.WordIndex += 1;

			// A space right after an inserted word is the implied word separator, so it is
			// consumed.
			if (replace_with.Any() && replace_with.Peek() == " ")
			{
				replace_with.Dequeue();
			}
		}
	}

	private static bool IsWhiteSpaceText(string text)
	{
		return text == " " || text == "\n";
	}

	/// <summary>
	/// A newline item keeps the break. Any other item joins the two lines, and a non-space item
	/// also glues the last word of the first line to the first word of the next, with that item as
	/// the joiner. An empty item gives "ab\ncd" → "abcd".
	/// </summary>
	private void ReplaceLineBreakToken(OcrLineList page, Token current, Queue<Token> tokens, Queue<string> replace_with)
	{
		string next = replace_with.Any() ? replace_with.Dequeue() : string.Empty;
		_logger.LogTrace("ReplaceLineBreak: With='" + next + "'");

		if (next != "\n")
		{
			MergeLines(page, current.LineIndex, current.LineIndex + 1, tokens);

			if (next != " ")
			{
				MergeWords(page, current.LineIndex, current.WordIndex, next, tokens);
			}
		}
	}

	/// <summary>
	/// For example, replacing " " with "-" on "ab cd" merges the two words into "ab-cd". An empty
	/// item merges them with nothing between.
	/// </summary>
	private void ReplaceWordBreakToken(OcrLineList page, Token current, Queue<Token> tokens, Queue<string> replace_with)
	{
		string next = replace_with.Any() ? replace_with.Dequeue() : string.Empty;
		_logger.LogTrace("ReplaceWordBreak: With='" + next + "'");

		if (next != " ")
		{
			MergeWords(page, current.LineIndex, current.WordIndex, next, tokens);
		}
	}

	/// <summary>
	/// The word is located by the token's current indexes, which earlier edits have kept up to
	/// date. Its marked part is then replaced according to the item type.
	/// </summary>
	private void ReplaceWordToken(OcrLineList page, Token current, Queue<Token> tokens, Queue<string> replace_with)
	{
		string next = replace_with.Any() ? replace_with.Dequeue() : string.Empty;
		_logger.LogTrace("ReplaceWordToken: With='" + next + "'");

		var word = page[current.LineIndex][current.WordIndex];

		if (string.IsNullOrEmpty(next)) // zero length string (not null)
		{
			// The whole word is deleted together with its following space token. Otherwise the
			// word is only emptied, and RemoveEmptyWords later removes it.
			if (current.IntersectAt == 0 && current.IntersectLength == word.Text.Length)
			{
				// replacing an entire word with nothing
				// so if the next token is a word break then we can just skip over the word break
				if (tokens.Any() && tokens.Peek().Type == TokenTypes.WordBreak)
				{
					RemoveWord(page, word, current.LineIndex, current.WordIndex, tokens); 
					tokens.Dequeue();
				}
				else ReplaceTextInWord(word, current.IntersectAt, current.IntersectLength, next);
			}
			else ReplaceTextInWord(word, current.IntersectAt, current.IntersectLength, next);
		}
		else if (next == "\n")
		{
			// At the start, the break goes before the word. At the end, it goes after. In the
			// middle, the matched text is cut, the word is split, and the break goes between the
			// halves. For example, "hello" at offset 1 with length 3 becomes "h" then "o" on a new
			// line.
			if (current.IntersectAt == 0)
			{
				if (current.IntersectLength == word.Text.Length)
				{
					// if we're inserting a new line char then the intersects are simple
					RemoveWord(page, word, current.LineIndex, current.WordIndex, tokens);
					InsertLineBreak(page, current.LineIndex, current.WordIndex, tokens);
				}
				else
				{
					ReplaceTextInWord(word, current.IntersectAt, current.IntersectLength, string.Empty);
					InsertLineBreak(page, current.LineIndex, current.WordIndex, tokens);
				}
			}
			else if (current.IntersectAt + current.IntersectLength == word.Text.Length)
			{
				ReplaceTextInWord(word, current.IntersectAt, current.IntersectLength, string.Empty);
				InsertLineBreak(page, current.LineIndex, current.WordIndex + 1, tokens);
			}
			else
			{
				ReplaceTextInWord(word, current.IntersectAt, current.IntersectLength, string.Empty);
				SplitWord(page, current.LineIndex, current.WordIndex, current.IntersectAt, tokens);
				InsertLineBreak(page, current.LineIndex, current.WordIndex + 1, tokens);
			}

			// The anchor moves to the start of the new line so that later insertions follow the
			// break.
			current.LineIndex += 1;
			current.WordIndex = -1;
		}
		else if (next == " ")
		{
			if (current.IntersectAt == 0)
			{
				if (current.IntersectLength == word.Text.Length)
				{
					RemoveWord(page, word, current.LineIndex, current.WordIndex, tokens); 
					InsertWordBreak(page, current.LineIndex, current.WordIndex, tokens); 
				}
				else
				{
					ReplaceTextInWord(word, current.IntersectAt, current.IntersectLength, string.Empty);
					InsertWordBreak(page, current.LineIndex, current.WordIndex, tokens); 
				}
			}
			else if (current.IntersectAt + current.IntersectLength == word.Text.Length)
			{
				ReplaceTextInWord(word, current.IntersectAt, current.IntersectLength, string.Empty);
				InsertWordBreak(page, current.LineIndex, current.WordIndex + 1, tokens); 
			}
			else
			{
				// Splitting is enough here, since adjacent words are already separated by one
				// space.
				ReplaceTextInWord(word, current.IntersectAt, current.IntersectLength, string.Empty);
				SplitWord(page, current.LineIndex, current.WordIndex, current.IntersectAt, tokens);
			}
		}
		else if(word.Text != next)
		{
			ReplaceTextInWord(word, current.IntersectAt, current.IntersectLength, next);
		}
	}

	/// <summary>
	/// Inserts an empty line after line_index and moves the words from word_index onward onto it.
	/// </summary>
	private void InsertLineBreak(OcrLineList page, int line_index, int word_index, Queue<Token> tokens)
	{
		int new_line_index = line_index + 1;

		_logger.LogTrace($"Inserting line feed at line index {new_line_index}");
		page.Insert(new_line_index, new OcrWordList());

		// if it's not appended at the end of the line then we need to cut the stuff off the end
		// and add it to the new line
		if (word_index < page[line_index].Count)
		{
			page[new_line_index].AddRange(page[line_index].Skip(word_index));
			page[line_index].RemoveRange(word_index, page[line_index].Count - word_index);
		}

		// work out where the next token(s) are going to fall
		foreach (var token in tokens)
		{
			// Queued tokens lie later in the text than the split point. So those on the split line
			// move to the new line with indexes reduced by word_index, and all of them move down
			// one line.
			if (token.LineIndex == line_index) token.WordIndex += -word_index;
			token.LineIndex += 1;
		}
	}

	private void InsertWordBreak(OcrLineList page, int line_index, int word_index, Queue<Token> tokens)
	{
		_logger.LogTrace($"Inserting white space at line index = {line_index},  word index = {word_index}");

		// Inserts a placeholder word with no text set, which stands for an extra space. Tokens on
		// this line lie after it, so their word indexes shift by one.
		page[line_index].Insert(word_index, new RecognitionWord());

		foreach (var token in tokens.Where(t => t.LineIndex == line_index))
		{
			token.WordIndex += 1;
		}
	}

	private void InsertWord(OcrLineList page, int line_index, int word_index, string text, Queue<Token> tokens)
	{
		_logger.LogTrace($"Inserting word '{text}' at line index = {line_index},  word index = {word_index}");

		var new_word = new RecognitionWord();
		new_word.CorrectedText = text;

		page[line_index].Insert(word_index, new_word);

		foreach (var token in tokens.Where(t => t.LineIndex == line_index))
		{
			token.WordIndex += 1;
		}
	}

	/// <summary>
	/// The second line's words are appended to the first line. Tokens that were on the second line
	/// are offset by the first line's original word count, and every queued token moves up one
	/// line.
	/// </summary>
	private void MergeLines(OcrLineList page, int first_line_index, int second_line_index, Queue<Token> tokens)
	{
		_logger.LogTrace($"Merging lines {first_line_index} and {second_line_index}");

		var first_line = page[first_line_index];
		var second_line = page[second_line_index];

		int first_line_orig_word_count = first_line.Count;

		first_line.AddRange(second_line);
		page.Remove(second_line);

		foreach (var token in tokens)
		{
			if (token.LineIndex == second_line_index)
			{
				token.WordIndex += first_line_orig_word_count;
			}

			token.LineIndex -= 1;
		}
	}

	/// <summary>
	/// The next word's letters and text are appended to the first word with the delimiter between
	/// them, and the next word is removed from its list.
	/// </summary>
	private void MergeWords(OcrLineList page, int line_index, int first_word_index, string delimiter, Queue<Token> tokens)
	{
		_logger.LogTrace($"Merging words on line index {line_index} from index {first_word_index}");

		var line = page[line_index];
		var word = line[first_word_index];
		string text = word.Text;

		bool last_word_on_last_line = first_word_index == line.Count - 1;

		OcrWordList next_line = last_word_on_last_line ? page[line_index + 1] : line;
		int next_word_index = last_word_on_last_line ? 0 : first_word_index + 1;

		var next_word = next_line[next_word_index];
		word.Letters.AddRange(next_word.Letters);
		word.CorrectedText = $"{text}{delimiter}{next_word.Text}";

		next_line.RemoveAt(next_word_index);

		if (last_word_on_last_line)
		{
			foreach (var token in tokens)
			{
				if (token.LineIndex == line_index + 1)
				{
					if (token.WordIndex == next_word_index && token.Type == TokenTypes.Word)
					{
						token.IntersectAt += text.Length + delimiter?.Length ?? 0;
					}
					
					token.WordIndex -= first_word_index;
				}

				token.LineIndex -= 1;
			}
		}
		else
		{
			foreach (var token in tokens.Where(t => t.LineIndex == line_index))
			{
				if (token.WordIndex == next_word_index && token.Type == TokenTypes.Word)
				{
					// A marked token on the absorbed word now sits inside the combined text, so
					// its offset grows by the first word's length plus the delimiter's length.
					token.IntersectAt += text.Length + delimiter?.Length ?? 0;
				}

				token.WordIndex -= 1;
			}
		}
	}

	/// <summary>
	/// The word is deep-cloned. The original keeps characters [0, split_at) and the clone takes the
	/// rest, placed right after it.
	/// </summary>
	private void SplitWord(OcrLineList page, int line_index, int word_index, int split_at, Queue<Token> tokens)
	{
		_logger.LogTrace($"Splitting word at index {word_index} on line index {line_index}, character index = {split_at}");

		var line = page[line_index];
		var orig_word = line[word_index];
		var new_word = orig_word.DeepClone();

		orig_word.CorrectedText = orig_word.Text.Substring(0, split_at);
		new_word.CorrectedText = new_word.Text.Substring(split_at);

		line.Insert(line.IndexOf(orig_word) + 1, new_word);

		// if the orig item was correcting then the new one is too
		if (orig_word.Text.Length > orig_word.Letters.Count)
		{
			new_word.Letters.AddRange(orig_word.Letters.Skip(orig_word.Text.Length));
		}

		foreach (var token in tokens.Where(t => t.LineIndex == line_index))
		{
			token.WordIndex += 1;
		}
	}

	/// <summary>
	/// Removes length characters at start_at and inserts the replacement there. For example,
	/// "hello" with 1, 3 and "a" gives "hao". CorrectedText is only assigned when the text actually
	/// changes.
	/// </summary>
	private void ReplaceTextInWord(RecognitionWord word, int start_at, int length, string replace_with)
	{
		_logger.LogTrace("Replacing part of word '" + word.Text + "' with " + replace_with);

		StringBuilder sb =new StringBuilder(word.Text);
		sb.Remove(start_at, length);
		sb.Insert(start_at, replace_with ?? string.Empty);
		string new_value = sb.ToString();

		if (word.Text != new_value)
		{
			_logger.LogTrace($"new value = '{new_value}', old value = '{word.Text}'");
			word.CorrectedText = new_value;
		}
	}

	/// <summary>
	/// Removes the word at word_index, and queued tokens on the same line shift back by one.
	/// </summary>
	private void RemoveWord(OcrLineList page, RecognitionWord word, int line_index, int word_index, Queue<Token> tokens)
	{
		_logger.LogTrace($"Removing word '{word.Text}' at index {word_index}");
		page[line_index].RemoveAt(word_index);

		foreach (var token in tokens.Where(t => t.LineIndex == line_index))
		{
			token.WordIndex -= 1;
		}
	}

	private enum TokenTypes
	{
		Word,
		LineBreak,
		WordBreak,
	}

	/// <summary>
	/// A piece of the flattened page text. Its type comes from its text: " " is a word break, "\n"
	/// is a line break, and anything else, including "", is a word. IntersectAt and IntersectLength
	/// select the matched part, and by default that is the whole text.
	/// </summary>
	private class Token
	{
		public Token(string text)
		{
			switch (text)
			{
				case " ":
					Type = TokenTypes.WordBreak;
					break;
				case "\n":
					Type = TokenTypes.LineBreak;
					break;
				default:
					Type = TokenTypes.Word;
					break;
			}

			this.Text = text ?? throw new ArgumentNullException(nameof(text));
			this.IntersectAt = 0;
			IntersectLength = text.Length;
		}

		public TokenTypes Type { get; }
		public int LineIndex { get; set; }
		public int WordIndex { get; set; }
		public string Text { get; }
		public int IntersectAt { get; set; }
		public int IntersectLength { get; set; }

		public Token Clone()
		{
			return (Token) this.MemberwiseClone();
		}
	}

	/// <summary>
	/// Bounds each regex evaluation in ReplaceText and ValidateReplacement to 30 seconds.
	/// </summary>
	private static readonly TimeSpan MatchTimeout = TimeSpan.FromSeconds(30);
}
