/*
 * Implements a spelling dictionary held as a character graph, in which each node has a
 * first-following link (the next letter) and a next-alternate link (a sibling letter), and every
 * node is also kept in one flat list whose last entry is the root. Words enter through AddWord,
 * LoadWords or a binary file read by Load. Save merges nodes with equal keys through
 * RemoveDuplicateNodes and then writes six bytes per node, linking nodes by list position. Lookups
 * walk the graph from the root under case rules from GetTextCase, and SuggestWords searches it
 * with a growing budget of differences. SpellCheckText splits text into word and non-word runs and
 * passes each through the replacement map, the graph and the ignore list, in that order.
 */
namespace PriraTor.Text.Spelling
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Text.RegularExpressions;
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// States a SpellingWord moves through; SpellCheckText, SpellCheckWord and RecheckWord set only
    /// Unchecked, Ignored, Correct, Misspelt and Fixed.
    /// </summary>
    public enum SpellingWordStates
    {
        Undefined,
        Unchecked,
        Ignored,
        Correct,
        Misspelt,
        Fixed,
        // Names Core (110) uses; new members.
        Changed = 6,
        ChangedSpelling = 7,
        Deleted = 8,
        /// <summary>
        /// MisSpelled has the same value as Misspelt (4), so a word marked with either name
        /// compares equal to both.
        /// </summary>
        MisSpelled = Misspelt,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Added = 9,
        /// <summary>
        /// Change has the same value as Changed (6), while Added takes the new value 9.
        /// </summary>
        Change = Changed,
    }

    public class SpellingDictionary
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Each node is stored as a six-byte record. Byte 0 holds the character. Byte 1 packs the
        /// word-end flag in bit 0, the top three bits of the following link in bits 1–3 and those
        /// of the alternate link in bits 4–6. Bytes 2–3 and 4–5 hold the low and middle bytes of
        /// the following and alternate links.
        /// </summary>
        private const int BUFFER_SIZE = 6;
        /// <summary>
        /// Three bits on top of two bytes give 19-bit link values, at most 524287; since a value is
        /// position + 1, list positions up to 524286 can be linked.
        /// </summary>
        private const int HIGH_BYTE_MASK = 7;
        private const int ALT_CHAR_HIGH_BYTE_SHIFT = 4;
        private const int FOLLOW_CHAR_HIGH_BYTE_SHIFT = 1;
        private const int VALUE_BYTE_INDEX = 0;
        private const int TERMINATE_BYTE_INDEX = 1;
        private const int FOLLOW_CHAR_LOW_BYTE_INDEX = 2;
        private const int FOLLOW_CHAR_MID_BYTE_INDEX = 3;
        private const int ALT_CHAR_LOW_BYTE_INDEX = 4;
        private const int ALT_CHAR_MID_BYTE_INDEX = 5;
        /// <summary>
        /// Every walk begins at this node; dumps and suggestions start at its
        /// FirstFollowingCharacter, so the root's own character is never part of a word.
        /// </summary>
        private CharacterNode _rootNode;
        /// <summary>
        /// Holds every node with the root kept last. After Load or ReIndex, each node's Index
        /// equals its position, and Save writes the list in this order.
        /// </summary>
        private List<CharacterNode> _nodesFlattened;
        /// <summary>
        /// True only while Repack runs, so the dump inside RemoveWords unescapes accent sequences
        /// just for that rebuild.
        /// </summary>
        private bool _decodeAccents;
        /// <summary>
        /// Set only by Load, even when the file turns out to be empty; Save(string) leaves it
        /// unchanged.
        /// </summary>
        public string SourcePath { get; private set; }
        /// <summary>
        /// Ignored and replacement words live only in memory; Save and SaveWords write the graph
        /// alone.
        /// </summary>
        private readonly List<string> _ignoredWords = new List<string>();
        private readonly Dictionary<string, string> _replaceWords = new Dictionary<string, string>();

        /// <summary>
        /// Starts with an empty graph through Clear, so HasUnsavedChanges stays true until a Load
        /// or Save succeeds.
        /// </summary>
        public SpellingDictionary(ILogger logger)
        {
            _logger = logger;
            Clear();
        }

        /// <summary>
        /// Drops every node and starts a one-node list holding a fresh root. The root takes Index
        /// 0, which later lets NeedsCompressing notice nodes inserted before it.
        /// </summary>
        [MemberNotNull(nameof(_rootNode), nameof(_nodesFlattened))] public void Clear()
        {
            _rootNode = new CharacterNode('?', false, _logger);
            _rootNode.Index = 0;
            _nodesFlattened = new List<CharacterNode> {_rootNode};
            HasUnsavedChanges = true;
        }

        /// <summary>
        /// Makes an unshared copy that points at the same next-alternate and first-following nodes.
        /// Both of those nodes gain one reference, and the copy itself starts at one through
        /// AddNode.
        /// </summary>
        private CharacterNode DuplicateNode(CharacterNode source_node)
        {
            var new_node = AddNode(source_node.Value, source_node.TerminatesWord);
            new_node.NextAlternateCharacter = source_node.NextAlternateCharacter;
            IncrementReferenceCount(new_node.NextAlternateCharacter);
            new_node.FirstFollowingCharacter = source_node.FirstFollowingCharacter;
            IncrementReferenceCount(new_node.FirstFollowingCharacter);
            return new_node;
        }

        /// <summary>
        /// Inserts the node just before the root, at position Count − 1, so the root stays last and
        /// earlier nodes keep their positions. Only the root's stored Index goes stale, which is
        /// what NeedsCompressing checks. Example: with three nodes and the root at position 2, the
        /// new node gets Index 2; the root moves to position 3 while its Index still reads 2.
        /// </summary>
        private CharacterNode AddNode(char value, bool terminates_word)
        {
            var new_node = new CharacterNode(value, terminates_word, _logger);
            new_node.Index = _nodesFlattened.Count - 1;
            new_node.ReferenceCount = 1;
            _nodesFlattened.Insert(new_node.Index, new_node);
            return new_node;
        }

        /// <summary>
        /// Reads a file of six-byte records into nodes and makes the last record read the root.
        /// When the file holds no whole record, it returns false and leaves an empty dictionary.
        /// Any exception, such as a missing file or a length beyond Int32, is logged and gives
        /// false.
        /// </summary>
        public bool Load(string dictionary_path)
        {
            try
            {
                CharacterNode? root_node = null;
                // Trailing bytes that fall short of a whole record are not counted: a 13-byte file
                // gives two nodes.
                var node_count = Convert.ToInt32(new FileInfo(dictionary_path).Length) / BUFFER_SIZE;
                // All nodes are created up front because a record may link to a node with a higher
                // index that has not been read yet.
                _nodesFlattened = Enumerable.Range(0, node_count).Select(i => new CharacterNode(_logger)).ToList();
                using (var in_file = new FileStream(dictionary_path, FileMode.Open, FileAccess.Read))
                {
                    var buffer = new byte[BUFFER_SIZE];

                    // Little Endian
                    int high_byte_offset = 2;
                    int mid_byte_offset = 1;
                    int low_byte_offset = 0;

                    // Big Endian
                    if (!BitConverter.IsLittleEndian)
                    {
                        high_byte_offset = 1;
                        mid_byte_offset = 2;
                        low_byte_offset = 3;
                    }

                    // Assembled as a four-byte integer for BitConverter.ToInt32. The offsets place
                    // the low, middle and high bytes for the machine's byte order, and the
                    // remaining top byte is never written, so it stays zero.
                    var ix = new byte[4];

                    var more_to_read = true;
                    var node_index = -1;
                    while (more_to_read)
                    {
                        // A short read ends the loop, so a partial record at the end is ignored.
                        more_to_read = in_file.Read(buffer, 0, BUFFER_SIZE) == BUFFER_SIZE;
                        if (more_to_read)
                        {
                            node_index++;
                            var this_node = _nodesFlattened[node_index];
                            this_node.Index = node_index;
                            // The character is decoded from its single byte with
                            // CharacterNode.CharEncoding.
                            this_node.Value = CharacterNode.CharEncoding.GetString(buffer, VALUE_BYTE_INDEX, 1)[0];
                            this_node.TerminatesWord = (buffer[TERMINATE_BYTE_INDEX] & 1) == 1;
                            ix[low_byte_offset] = buffer[FOLLOW_CHAR_LOW_BYTE_INDEX];
                            ix[mid_byte_offset] = buffer[FOLLOW_CHAR_MID_BYTE_INDEX];
                            // Example: byte 1 = 0x23 sets the word end (bit 0), gives a
                            // following-high value of 1 and an alternate-high value of 2. With
                            // bytes 2–3 = 05 00, the stored following value is 65541, so
                            // FirstFollowingCharacter becomes node 65540.
                            ix[high_byte_offset] = (byte)((buffer[TERMINATE_BYTE_INDEX] >> FOLLOW_CHAR_HIGH_BYTE_SHIFT) & HIGH_BYTE_MASK);
                            // Stored values are position + 1, so a stored 0 becomes −1 and the
                            // link stays null.
                            var following_index = BitConverter.ToInt32(ix, 0) - 1;
                            this_node.FirstFollowingCharacter = following_index > -1 ? _nodesFlattened[following_index] : null;
                            // Each incoming link adds one to the target's ReferenceCount, which
                            // FindOrAddFollowingNode later uses to tell shared nodes from private
                            // ones.
                            IncrementReferenceCount(this_node.FirstFollowingCharacter);
                            ix[low_byte_offset] = buffer[ALT_CHAR_LOW_BYTE_INDEX];
                            ix[mid_byte_offset] = buffer[ALT_CHAR_MID_BYTE_INDEX];
                            ix[high_byte_offset] = (byte)((buffer[1] >> ALT_CHAR_HIGH_BYTE_SHIFT) & HIGH_BYTE_MASK);
                            var alternate_index = BitConverter.ToInt32(ix, 0) - 1;
                            this_node.NextAlternateCharacter = alternate_index > -1 ? _nodesFlattened[alternate_index] : null;
                            IncrementReferenceCount(this_node.NextAlternateCharacter);
                        }
                        else
                        {
                            more_to_read = false;
                            if (node_index > -1)
                            {
                                // Save writes the root last, so the final record read is taken as
                                // the root.
                                root_node = _nodesFlattened[node_index];
                            }
                        }
                    }

                    SourcePath = dictionary_path;
                    // Set before the empty-file check below; in that case Clear sets it back to
                    // true.
                    HasUnsavedChanges = false;
                }

                if (root_node == null)
                {
                    Clear();
                }
                else
                {
                    _rootNode = root_node;
                }

                return root_node != null;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Splits each line on spaces, drops blank pieces, trims the rest and adds them one by one.
        /// word_count counts only words AddWord actually added, so words already present under its
        /// case rules are not counted. The count is assigned only after all words are processed, so
        /// it stays 0 if anything throws.
        /// </summary>
        public bool LoadWords(string file_path, out int word_count)
        {
            word_count = 0;
            try
            {
                var words = File.ReadAllLines(file_path)
                    .SelectMany(line => line.Split(' '))
                    .Where(word => !string.IsNullOrWhiteSpace(word))
                    .Select(word => word.Trim());

                word_count = AddWords(words);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Writes one word per line as UTF-8 without a byte-order mark, in the order DumpWords
        /// visits the graph. With decode_accents set, escape sequences become accented letters on
        /// the way out. Returns false and logs if the file cannot be written.
        /// </summary>
        public bool SaveWords(string file_path, bool decode_accents = false)
        {
            try
            {
                using (var out_file = new StreamWriter(file_path, false, new UTF8Encoding(false)))
                {
                    var string_builder = new StringBuilder();
                    DumpWords(out_file, _rootNode.FirstFollowingCharacter, string_builder, decode_accents);
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
            }

            return false;
        }
        
	    /// <summary>
	    /// Replaces two-character escapes (a vowel or c followed by a mark) and {oe} with the
	    /// matching accented letter. The IndexOfAny test skips all replacements when the word has
	    /// none of the marker characters. Example: c, a, f, e followed by a backslash becomes café.
	    /// </summary>
	    private static string UnescapeAccents(string escaped_word)
	    {
		    if (escaped_word.IndexOfAny(_accentChars) > -1)
		    {
			    escaped_word = escaped_word.Replace("e\\", "é");
			    escaped_word = escaped_word.Replace("e`", "è");
			    escaped_word = escaped_word.Replace("e^", "ê");
			    escaped_word = escaped_word.Replace("e\"", "ë");

			    escaped_word = escaped_word.Replace("a`", "à");
			    escaped_word = escaped_word.Replace("a^", "â");
			    escaped_word = escaped_word.Replace("a\"", "ä");

			    escaped_word = escaped_word.Replace("u`", "ù");
			    escaped_word = escaped_word.Replace("u^", "û");
			    escaped_word = escaped_word.Replace("u\"", "ü");

			    escaped_word = escaped_word.Replace("o^", "ô");
			    escaped_word = escaped_word.Replace("o\"", "ö");

			    escaped_word = escaped_word.Replace("i^", "î");
			    escaped_word = escaped_word.Replace("i\"", "ï");

			    escaped_word = escaped_word.Replace("c,", "ç");

			    escaped_word = escaped_word.Replace("{oe}", "œ");
		    }

		    return escaped_word;
	    }

        /// <summary>
        /// Every character that follows a letter in the escapes, plus the braces of {oe}.
        /// </summary>
        private static readonly char[] _accentChars = {'\\', '`', '^', '"', ',', '{', '}'};

        /// <summary>
        /// True once AddNode has inserted a node since the last Load or ReIndex, because the root's
        /// Index is then smaller than its position at the end of the list.
        /// </summary>
        public bool NeedsCompressing => _rootNode.Index != _nodesFlattened.Count - 1;
        /// <summary>
        /// Set by Clear and AddWord; cleared only by a successful Load or Save.
        /// </summary>
        public bool HasUnsavedChanges { get; private set; }

        /// <summary>
        /// Writes back to the path of the last Load that opened a file. Before any Load, SourcePath
        /// is null, so this logs and returns false.
        /// </summary>
        public bool Save()
        {
            return Save(SourcePath);
        }

        /// <summary>
        /// If nodes were inserted, it first merges equal nodes and renumbers them, so every Index
        /// matches its list position before links are written. Records then go out in list order
        /// with the root last, which is what Load expects.
        /// </summary>
        public bool Save(string dictionary_path)
        {
            try
            {
                // Thrown inside the try so that, like any I/O error, it is logged and reported as
                // false.
                if (dictionary_path == null)
                {
                    throw new ArgumentNullException(nameof(dictionary_path));
                }

                if (NeedsCompressing)
                {
                    RemoveDuplicateNodes();
                }

                using (var out_file = new FileStream(dictionary_path, FileMode.Create))
                {
                    var buffer = new byte[BUFFER_SIZE];

                    // Little Endian
                    int high_byte_offset = 2;
                    int mid_byte_offset = 1;
                    int low_byte_offset = 0;

                    // Big Endian
                    if (!BitConverter.IsLittleEndian)
                    {
                        high_byte_offset = 1;
                        mid_byte_offset = 2;
                        low_byte_offset = 3;
                    }

                    for (var i = 0; i < _nodesFlattened.Count; i++)
                    {
                        // Only the first byte of the encoded character is kept, mirroring the
                        // one-byte read in Load.
                        buffer[VALUE_BYTE_INDEX] = CharacterNode.CharEncoding.GetBytes(new[] {_nodesFlattened[i].Value})[0];

                        if (_nodesFlattened[i].TerminatesWord)
                        {
                            buffer[TERMINATE_BYTE_INDEX] = 1;
                        }
                        else
                        {
                            buffer[TERMINATE_BYTE_INDEX] = 0;
                        }

                        // Links are written as position + 1, so a null link (SafeIndex −1) is
                        // stored as 0. The low and middle bytes fill their slots, and three bits
                        // of the high byte are OR-ed into byte 1 above the word-end flag. Example:
                        // Index 65540 is stored as 65541, giving bytes 05 00 and a 1 in bits 1–3.
                        var ix = BitConverter.GetBytes(SafeIndex(_nodesFlattened[i].FirstFollowingCharacter) + 1);
                        buffer[FOLLOW_CHAR_LOW_BYTE_INDEX] = ix[low_byte_offset];
                        buffer[FOLLOW_CHAR_MID_BYTE_INDEX] = ix[mid_byte_offset];
                        buffer[TERMINATE_BYTE_INDEX] |= (byte)((ix[high_byte_offset] & HIGH_BYTE_MASK) << FOLLOW_CHAR_HIGH_BYTE_SHIFT);
                        ix = BitConverter.GetBytes(SafeIndex(_nodesFlattened[i].NextAlternateCharacter) + 1);
                        buffer[ALT_CHAR_LOW_BYTE_INDEX] = ix[low_byte_offset];
                        buffer[ALT_CHAR_MID_BYTE_INDEX] = ix[mid_byte_offset];
                        // The alternate link's high bits go into bits 4–6; bit 7 of byte 1 is
                        // always written as 0.
                        buffer[TERMINATE_BYTE_INDEX] |= (byte)((ix[high_byte_offset] & HIGH_BYTE_MASK) << ALT_CHAR_HIGH_BYTE_SHIFT);
                        out_file.Write(buffer, 0, BUFFER_SIZE);
                    }

                    HasUnsavedChanges = false;
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Wraps the word in a SpellingWord with its computed TextCase so that the case rules below
        /// apply.
        /// </summary>
        public bool Contains(string word)
        {
            return Contains(new SpellingWord() {Value = word, TextCase = GetTextCase(word), State = SpellingWordStates.Unchecked});
        }

        /// <summary>
        /// Upper-case words match ignoring case under the current culture; all others match
        /// ordinally. A Title-case word that fails also tries its lower-case form. Example: with
        /// only "hello" stored, "Hello" misses on the exact search and then finds "hello". "HELLO"
        /// matches directly. "hELLO" (Mixed) needs an exact match and so is not found.
        /// </summary>
        private bool Contains(SpellingWord word)
        {
            var comparison = word.TextCase == TextCases.Upper ? StringComparison.CurrentCultureIgnoreCase : StringComparison.Ordinal;
            if (!Contains(word.Value, comparison))
            {
                return word.TextCase == TextCases.Title && Contains(word.Value.ToLower(), comparison);
            }

            return true;
        }

        /// <summary>
        /// Walks the graph one character at a time, keeping every node that has matched so far,
        /// because FindFollowingNodes may return more than one. The word is found if any node left
        /// after the last character ends a word. For an empty word the loop does not run, and the
        /// root's own TerminatesWord decides.
        /// </summary>
        private bool Contains(string word, StringComparison comparison)
        {
            try
            {
                // Remove any 's at the end of possessive proper nouns
                if (word.Length > 4 && word.EndsWith("'s", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Only words of five or more characters lose the suffix: "Bob's" is checked as
                    // "Bob", while "it's" is kept whole.
                    word = word.Substring(0, word.Length - 2);
                }

                var nodes = new[] {_rootNode};
                for (var char_index = 0; char_index < word.Length; char_index++)
                {
                    nodes = nodes.SelectMany(node => node.FindFollowingNodes(word[char_index], char_index == word.Length - 1, comparison)).ToArray();
                    if (!nodes.Any())
                    {
                        return false;
                    }
                }

                return nodes.Any(node => node.TerminatesWord);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Returns false with no change when Contains already finds the word under its case rules,
        /// so adding "Hello" is refused once "hello" exists. Otherwise it walks or extends the path
        /// character by character and marks the last node as a word end. An empty word adds no node
        /// but, when the root does not end a word, still returns true and marks the dictionary
        /// changed.
        /// </summary>
        public bool AddWord(string word)
        {
            if (Contains(word))
            {
                return false;
            }

            var last_node = _rootNode;
            var insert_character = false;
            HasUnsavedChanges = true;

            for (var i = 0; i < word.Length; i++)
            {
                // insert_character carries across levels. Once any level meets a shared node or
                // inserts a node, every later level copies nodes instead of editing them in place.
                last_node = FindOrAddFollowingNode(last_node, word[i], ref insert_character);

                if (i == word.Length - 1)
                {
                    last_node.TerminatesWord = true;
                }
            }

            return true;
        }

        public void RemoveWord(string word)
        {
            RemoveWords(new List<string> {word});
        }

        /// <summary>
        /// Rebuilds the whole graph rather than unlinking nodes: it dumps every word, clears,
        /// re-adds all words except those removed, and merges equal nodes again. The removal list
        /// is first cut down to words Contains finds, and if none remain nothing is rebuilt. A null
        /// argument removes nothing but still forces the rebuild, which is how Repack uses it.
        /// </summary>
        public void RemoveWords(IEnumerable<string>? words_to_remove)
        {
            try
            {
                if (words_to_remove == null)
                {
                    words_to_remove = new List<string>(0);
                }
                else
                {
                    words_to_remove = words_to_remove.Where(word => Contains(word)).ToList();
                    if (!words_to_remove.Any())
                    {
                        return;
                    }
                }
                
                var words = new List<string>();
                var string_builder = new StringBuilder();
                // Words come out with accents unescaped only when called from Repack.
                DumpWords(words, _rootNode.FirstFollowingCharacter, string_builder, _decodeAccents);

                // Clear sets HasUnsavedChanges, so every rebuild counts as a change.
                Clear();
                // Except also drops repeated words and compares with default string equality.
                AddWords(words.Except(words_to_remove));
                RemoveDuplicateNodes();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
            }
        }

        /// <summary>
        /// Returns the child of parent_node that holds value, creating it if needed. It inserts
        /// value before the first larger sibling, so chains built here stay in ascending order.
        /// Nodes are linked in place while nothing on the path is shared. Once duplication_required
        /// is set, each sibling passed is replaced by a copy, or the new node is spliced in, so
        /// other paths through shared nodes keep seeing the old structure.
        /// </summary>
        private CharacterNode FindOrAddFollowingNode(CharacterNode parent_node, char value, ref bool duplication_required)
        {
            var next_following_node = parent_node.FirstFollowingCharacter;
            if (next_following_node == null)
            {
                parent_node.FirstFollowingCharacter = AddNode(value, false);

                return parent_node.FirstFollowingCharacter;
            }

            CharacterNode? last_alternate_node = null;

            while (next_following_node != null)
            {
                // A node reached through more than one link is shared; from here on every node on
                // the path is copied before it changes. When the node is copied, its count drops
                // by one because this path will point to the copy.
                if (!duplication_required && next_following_node.ReferenceCount > 1)
                {
                    duplication_required = true;
                    // When value is smaller, this node is not copied. A new node is inserted and
                    // takes over the link to it, so its count stays the same.
                    if (next_following_node.Value <= value)
                    {
                        next_following_node.ReferenceCount -= 1;
                    }
                }

                var insert_new_node = false;
                // Because siblings are in ascending order, the first larger sibling marks where
                // value belongs. Setting duplication_required here makes the splice below run.
                if (next_following_node.Value > value)
                {
                    duplication_required = true;
                    insert_new_node = true;
                    next_following_node = AddNode(value, false);
                }
                else if (duplication_required)
                {
                    next_following_node = DuplicateNode(next_following_node);
                }

                // Example: after compression, b and c both point to one shared a whose child is t.
                // Adding "bar": under b, the shared a (count 2) turns duplication on, drops to 1
                // and is copied, and the copy becomes b's first child. Under the copy, t is shared
                // by a and the copy, and r is smaller than t, so a new r is spliced in front of t.
                // The path c, a, t is left unchanged.
                if (duplication_required)
                {
                    if (last_alternate_node == null)
                    {
                        if (insert_new_node)
                        {
                            // The new node takes over the link to the larger sibling it is placed
                            // before.
                            next_following_node.NextAlternateCharacter = parent_node.FirstFollowingCharacter;
                        }

                        parent_node.FirstFollowingCharacter = next_following_node;
                    }
                    else
                    {
                        if (insert_new_node)
                        {
                            next_following_node.NextAlternateCharacter = last_alternate_node.NextAlternateCharacter;
                        }

                        last_alternate_node.NextAlternateCharacter = next_following_node;
                    }
                }

                // An inserted node always matches here; a copy or an original matches when its
                // character equals value.
                if (next_following_node.Value == value)
                {
                    return next_following_node;
                }

                last_alternate_node = next_following_node;
                next_following_node = next_following_node.NextAlternateCharacter;
            }

            // Reached only when every sibling is smaller, so value goes at the end of the chain.
            // last_alternate_node is set because the loop ran at least once, and while duplicating
            // it is a copy, so shared nodes are untouched.
            last_alternate_node.NextAlternateCharacter = AddNode(value, false);

            return last_alternate_node.NextAlternateCharacter;
        }

        /// <summary>
        /// Merges nodes whose Key values are equal. Each pass maps later equal nodes to the first
        /// one seen through DuplicateOf, then points links from kept nodes at that first node,
        /// adding one reference per redirected link. Passes repeat until one finds nothing new;
        /// then every marked node is dropped from the list and positions are renumbered.
        /// </summary>
        private void RemoveDuplicateNodes()
        {
            try
            {
                var new_dupes = -1;
                var total_dupes = 0;

                while (new_dupes != 0)
                {
                    new_dupes = 0;
                    var dupe_check = new Dictionary<ulong, CharacterNode>();

                    // The loop stops before the last entry, so the root is neither merged nor has
                    // its links redirected here.
                    for (var i = 0; i < _nodesFlattened.Count - 1; i++)
                    {
                        var this_node = _nodesFlattened[i];
                        // dupe_check is rebuilt each pass from unmarked nodes only, so a node is
                        // always mapped to a node that is kept.
                        if (this_node.DuplicateOf != null)
                        {
                            continue;
                        }

                        var this_node_key = this_node.Key;

                        if (!dupe_check.ContainsKey(this_node_key))
                        {
                            dupe_check.Add(this_node_key, this_node);
                        }
                        else
                        {
                            this_node.DuplicateOf = dupe_check[this_node_key];
                            new_dupes += 1;
                        }
                    }

                    if (new_dupes > 0)
                    {
                        total_dupes += new_dupes;
                        // Any node pointing to a duplicated node needs to be changed to point to the original, and update its reference count.
                        for (var i = 0; i < _nodesFlattened.Count - 1; i++)
                        {
                            var this_node = _nodesFlattened[i];
                            if (this_node.DuplicateOf != null)
                            {
                                continue;
                            }

                            if (this_node.NextAlternateCharacter?.DuplicateOf != null)
                            {
                                this_node.NextAlternateCharacter = this_node.NextAlternateCharacter.DuplicateOf;
                                this_node.NextAlternateCharacter.ReferenceCount += 1;
                            }

                            if (this_node.FirstFollowingCharacter?.DuplicateOf != null)
                            {
                                this_node.FirstFollowingCharacter = this_node.FirstFollowingCharacter.DuplicateOf;
                                this_node.FirstFollowingCharacter.ReferenceCount += 1;
                            }
                        }
                    }
                }

                if (total_dupes > 0)
                {
                    // Remove any nodes that are now unreachable because of the dupes being removed
                    _nodesFlattened = _nodesFlattened.Where(node => node.DuplicateOf == null).ToList();
                }

                // Runs even when nothing merged, so afterwards every Index equals its position and
                // NeedsCompressing is false.
                ReIndex();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
            }
        }

        private void ReIndex()
        {
            for (var i = 0; i < _nodesFlattened.Count; i++)
            {
                _nodesFlattened[i].Index = i;
            }
        }

        /// <summary>
        /// Collects dictionary words within a growing number of differences and returns the last
        /// set found before the count reached ten. A trailing 's is removed before the search and
        /// added back to every suggestion. Any exception is logged and gives an empty list.
        /// </summary>
        public List<string> SuggestWords(string word)
        {
            try
            {
                // Remove any 's at the end of possessive proper nouns
                var trailing_text = string.Empty;
                if (word.Length > 4 && word.EndsWith("'s", StringComparison.CurrentCultureIgnoreCase))
                {
                    trailing_text = word.Substring(word.Length - 2);
                    word = word.Substring(0, word.Length - 2);
                }

                var last_result = new List<string>();
                var char_buffer = new StringBuilder();

                // On each iteration of the following loop, acceptable_differences is incremented. Once we have acceptable_differences >= word
                // length we should have our full list of similar and suggested words.
                var similar_words = new List<string>();
                var acceptable_differences = 1;
                // The budget runs from 1 to the word length clamped to 2..6. Example: "teh" allows
                // up to 3. If the passes find 4 words and then 15, the 4 are returned. If the
                // first pass alone finds 12, those are kept after ReduceSuggestions and returned
                // when the next pass also reaches ten.
                while (similar_words.Count < 10 && acceptable_differences <= Clamp(word.Length, 2, 6)) // 2 = min differences, 6 = max differences
                {
                    FindSimilarWords(word, 0, _rootNode.FirstFollowingCharacter, acceptable_differences, similar_words, char_buffer);
                    similar_words = similar_words.Distinct().ToList();

                    // The list is not reset on this path, so the while test fails and the previous
                    // pass's result is returned.
                    if (similar_words.Count >= 10 && last_result.Count > 0)
                    {
                        continue;
                    }

                    if (similar_words.Count > 10)
                    {
                        similar_words = ReduceSuggestions(similar_words, word);
                    }

                    last_result = similar_words;
                    similar_words = new List<string>();
                    acceptable_differences++;
                }

                return last_result.Select(text => text + trailing_text).ToList();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
            }

            return new List<string>();
        }

        /// <summary>
        /// Example: Clamp(1, 2, 6) is 2 and Clamp(9, 2, 6) is 6.
        /// </summary>
        private static int Clamp(int value, int min, int max)
        {
            if (value < min)
            {
                return min;
            }

            if (value > max)
            {
                return max;
            }

            return value;
        }

        /// <summary>
        /// Applies only to words of three characters or fewer. For each suggestion it counts the
        /// characters that are not letters of the word and keeps the suggestion if that count is at
        /// most how much longer it is than the word; the match is case-sensitive. Example for
        /// "teh": "then" has one foreign letter and is one longer, so it stays; "ten" has one
        /// foreign letter and no extra length, so it goes.
        /// </summary>
        private List<string> ReduceSuggestions(List<string> similar_words, string word)
        {
            if (word.Length <= 3)
            {
                var possible_characters = word.Where(char.IsLetter).Distinct();
                if (possible_characters.Any())
                {
                    // Find any words containing the letters from this word, as well as one or two extra.
                    var char_regex = new Regex("[^" + new string(possible_characters.ToArray()) + "]");
                    similar_words = similar_words.Where(w => char_regex.Matches(w).Count <= Math.Max(0, w.Length - word.Length)).ToList();
                }
            }

            return similar_words;
        }

        /// <summary>
        /// Depth-first search over one sibling chain and the subtrees below it. Each node whose
        /// character does not match word[char_index] costs one unit of acceptable_differences. A
        /// mismatch is tried two ways, as an extra letter (same char_index) and as a replaced
        /// letter (next char_index), while a match only advances. char_buffer holds the current
        /// path and is trimmed after each node. The same word can be reached by more than one
        /// route, which is why the caller removes repeats.
        /// </summary>
        private static void FindSimilarWords(string word, int char_index, CharacterNode node, int acceptable_differences, List<string> similar_words, StringBuilder char_buffer)
        {
            var max_char_index = word.Length - 1;
            while (node != null)
            {
                char_buffer.Append(node.Value);
                int next_acceptable_differences;
                // Past the end of the word every node counts as a difference, so extra trailing
                // letters use up the budget.
                if (char_index <= max_char_index && word[char_index] == node.Value)
                {
                    next_acceptable_differences = acceptable_differences; // Matching a following character, no change needed
                }
                else
                {
                    next_acceptable_differences = acceptable_differences - 1;
                }

                // A result is acceptable if
                // a) it's a complete word AND
                // b) the number of characters between char_index and the last character in the word is no more than the remaining acceptable differences.
                if (node.TerminatesWord && max_char_index - Math.Min(char_index, max_char_index) <= next_acceptable_differences)
                {
                    // Example: "cat" with a budget of 1 reaches "cart" by matching c and a,
                    // spending the budget on r as an extra letter, and then matching t at index 2
                    // with nothing left over. "ca" is accepted too, since one word letter remains
                    // and one difference is left.
                    similar_words.Add(char_buffer.ToString());
                }

                if (next_acceptable_differences >= 0)
                {
                    if (next_acceptable_differences < acceptable_differences)
                    {
                        // acceptable_differences was decremented for this branch, so it is the only branch that needs another following character
                        FindSimilarWords(word, char_index, node.FirstFollowingCharacter, next_acceptable_differences, similar_words, char_buffer);
                    }

                    FindSimilarWords(word, char_index + 1, node.FirstFollowingCharacter, next_acceptable_differences, similar_words, char_buffer);
                }

                char_buffer.Length -= 1;
                node = node.NextAlternateCharacter;
            }
        }

        /// <summary>
        /// Emits words in pre-order: a node's own word first, then its longer extensions, then its
        /// later siblings. The buffer grows by one character per level and is trimmed before moving
        /// to the sibling, so each sibling starts from the same prefix. Sibling steps are recursive
        /// too, so stack depth grows with chain length as well as word length.
        /// </summary>
        private static void DumpWords(StreamWriter out_file, CharacterNode node, StringBuilder string_builder, bool decode_accents)
        {
            if (node == null)
            {
                return;
            }

            string_builder.Append(node.Value);

            if (node.TerminatesWord)
            {
	            if (decode_accents)
	            {
		            out_file.WriteLine(UnescapeAccents(string_builder.ToString()));
	            }
	            else
	            {
		            out_file.WriteLine(string_builder.ToString());
	            }
            }

            DumpWords(out_file, node.FirstFollowingCharacter, string_builder, decode_accents);
            string_builder.Length -= 1;
            DumpWords(out_file, node.NextAlternateCharacter, string_builder, decode_accents);
        }

        /// <summary>
        /// Same walk as the writer overload, but collecting words into a list for RemoveWords.
        /// </summary>
        private static void DumpWords(List<string> words, CharacterNode node, StringBuilder string_builder, bool decode_accents)
        {
            if (node == null)
            {
                return;
            }

            string_builder.Append(node.Value);

            if (node.TerminatesWord)
            {
	            if (decode_accents)
	            {
		            words.Add(UnescapeAccents(string_builder.ToString()));
	            }
	            else
	            {
		            words.Add(string_builder.ToString());
	            }
            }

            DumpWords(words, node.FirstFollowingCharacter, string_builder, decode_accents);
            string_builder.Length -= 1;
            DumpWords(words, node.NextAlternateCharacter, string_builder, decode_accents);
        }

        /// <summary>
        /// Counts only the words AddWord accepted, so repeats and words already present add nothing
        /// to the total.
        /// </summary>
        private int AddWords(IEnumerable<string> words)
        {
            var total = 0;
            foreach (var word in words)
            {
                if (AddWord(word))
                {
                    total++;
                }
            }

            return total;
        }

        /// <summary>
        /// Rebuilds the graph from its own words, optionally turning escape sequences into accented
        /// letters, and then merges equal nodes. The flag is reset afterwards so later RemoveWords
        /// calls dump words unchanged.
        /// </summary>
        public void Repack(bool decode_accents)
        {
            _decodeAccents = decode_accents;
            RemoveWords(null);
            _decodeAccents = false;
        }

        /// <summary>
        /// Gives −1 for a missing link, so after the +1 in Save it is stored as 0.
        /// </summary>
        private static int SafeIndex(CharacterNode? node) => node?.Index ?? -1;

        private static void IncrementReferenceCount(CharacterNode? node)
        {
            if (node != null)
            {
                node.ReferenceCount += 1;
            }
        }

        /// <summary>
        /// Asks every node except the last one (the root) to validate itself, then logs a debug or
        /// warning line naming SourcePath. Any exception is logged and reported as invalid.
        /// </summary>
        public bool isValid()
        {
            try
            {
                var is_valid = true;
                var errors = 0;
                for (var i = 0; i < (_nodesFlattened.Count - 1); i++)
                {
                    if (!_nodesFlattened[i].isValid())
                    {
                        errors++;
                        is_valid = false;
                    }
                }

                if (is_valid)
                {
                    _logger.LogDebug("Spelling Dictionary '{SourcePath:l}' is valid", SourcePath);
                }
                else
                {
                    _logger.LogWarning("Spelling Dictionary '{SourcePath:l}' is not valid", SourcePath);
                }

                return is_valid;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Scans from the last character back. The last character sets Upper or Lower, any later
        /// change of case gives Mixed, and an upper-case first letter after all-lower gives Title.
        /// Characters that are not upper case, such as digits and apostrophes, count as lower.
        /// Examples: "Hello" is Title, "HELLO" Upper, "A" Upper, "DON'T" Mixed, and "" Undefined.
        /// </summary>
        private TextCases GetTextCase(string text)
        {
            var text_case = TextCases.Undefined;
            for (var i = text.Length - 1; i >= 0; i--)
            {
                var upper = char.IsUpper(text, i);
                if ((((i == 0) & upper) && (text_case == TextCases.Lower)))
                {
                    text_case = TextCases.Title;
                }
                else if (text_case == TextCases.Undefined)
                {
                    text_case = upper ? TextCases.Upper : TextCases.Lower;
                }
                else if ((text_case == TextCases.Upper && !upper) || text_case == TextCases.Lower && upper)
                {
                    // Not TitleCase
                    text_case = TextCases.Mixed;
                    break;
                }
            }

            return text_case;
        }

        /// <summary>
        /// Splits text into alternating runs of word characters and other characters, keeping every
        /// character, so joining all Values gives back the text. A run of letters, digits and inner
        /// apostrophes is Unchecked when it has some other character, at most one digit and at most
        /// one apostrophe; every other run is Ignored. Example: "It's 2 cats!" gives "It's" and
        /// "cats" to check and " ", "2", " ", "!" to ignore.
        /// </summary>
        public List<SpellingWord> SpellCheckText(string text)
        {
            var split_text = new List<SpellingWord>();

            var current_text = new StringBuilder();

            // An apostrophe at the very start counts as a word character; elsewhere it counts only
            // after a letter or digit, so in " 'tis" the apostrophe joins the leading space run.
            var in_text = text.Length > 0 && (char.IsLetter(text, 0) || char.IsDigit(text, 0) || text[0] == '\'');
            var digit_count = 0;
            var apostrophe_count = 0;

            for (var i = 0; i < text.Length; i++)
            {
                var is_letter = char.IsLetter(text, i);
                var is_digit = !is_letter && char.IsDigit(text, i);
                var is_apostrophe = text[i] == '\'';

                var letter_typed = is_letter || is_digit || (is_apostrophe && in_text);

                // The first character never triggers this, because in_text was set from it. Empty
                // text skips the loop and yields one empty Ignored run.
                if (letter_typed != in_text) // Word ended, start a new word
                {
                    var trailing_text_chars = current_text.Length - (digit_count + apostrophe_count);
                    var state = in_text && trailing_text_chars > 0 && digit_count <= 1 && apostrophe_count <= 1 ? SpellingWordStates.Unchecked : SpellingWordStates.Ignored;

                    split_text.Add(new SpellingWord() {Value = current_text.ToString(), State = state, TextCase = TextCases.Undefined});

                    digit_count = 0;
                    apostrophe_count = 0;
                    current_text.Clear();
                }

                if (is_digit)
                {
                    digit_count++;
                }
                else if (is_apostrophe && in_text)
                {
                    apostrophe_count++;
                }

                current_text.Append(text[i]);
                in_text = letter_typed;
            }

            var end_state = in_text && current_text.Length - (digit_count + apostrophe_count) > 0 && digit_count <= 1 && apostrophe_count <= 1 ? SpellingWordStates.Unchecked : SpellingWordStates.Ignored;
            split_text.Add(new SpellingWord() {Value = current_text.ToString(), State = end_state, TextCase = TextCases.Undefined});
            current_text.Clear();

            foreach (var word in split_text)
            {
                if (word.State == SpellingWordStates.Unchecked)
                {
                    if (word.Value.Count(char.IsDigit) > 1) // More than one digit means it's not a word
                    {
                        word.State = SpellingWordStates.Ignored;
                    }
                }

                // TextCase is set only for words still to be checked; ignored runs keep Undefined.
                if (word.State == SpellingWordStates.Unchecked)
                {
                    word.TextCase = GetTextCase(word.Value);
                }

                SpellCheckWord(word);
            }

            return split_text;
        }

        /// <summary>
        /// Re-runs the checks so that replacements and ignored words added since then apply.
        /// TextCase is not recomputed: a word that came from SpellCheckText as Ignored still has
        /// Undefined, so it is matched ordinally with no lower-case retry.
        /// </summary>
        public void RecheckWord(SpellingWord word)
        {
            word.State = SpellingWordStates.Unchecked;
            SpellCheckWord(word);
        }

        /// <summary>
        /// Order matters. An exact replacement key (default string comparer) wins and marks the
        /// word Fixed without a dictionary lookup. Otherwise the graph decides Correct or Misspelt.
        /// Only a Misspelt word is then checked against the ignore list, ignoring case under the
        /// current culture. Words that are not Unchecked on entry are left alone except for that
        /// last step.
        /// </summary>
        private void SpellCheckWord(SpellingWord word)
        {
            if (word.State == SpellingWordStates.Unchecked && _replaceWords.Count > 0)
            {
                if (_replaceWords.ContainsKey(word.Value))
                {
                    word.Value = _replaceWords[word.Value];
                    word.State = SpellingWordStates.Fixed;
                }
            }

            if (word.State == SpellingWordStates.Unchecked)
            {
                word.State = Contains(word) ? SpellingWordStates.Correct : SpellingWordStates.Misspelt;
            }

            if (word.State == SpellingWordStates.Misspelt && _ignoredWords.Contains(word.Value, StringComparer.CurrentCultureIgnoreCase))
            {
                word.State = SpellingWordStates.Ignored;
            }
        }

        /// <summary>
        /// Repeats are kept in the list; matching against it ignores case.
        /// </summary>
        public void AddIgnoredWord(string word)
        {
            _ignoredWords.Add(word);
        }

        /// <summary>
        /// Dictionary.Add throws on a key that is already present, so each find word can be
        /// registered only once.
        /// </summary>
        public void AddReplaceWord(string find_word, string replace_with)
        {
            _replaceWords.Add(find_word, replace_with);
        }
    }

    /// <summary>
    /// Set by GetTextCase; Contains uses Upper and Title to choose its comparison.
    /// </summary>
    public enum TextCases
    {
        Undefined,
        Lower,
        Upper,
        Title,
        Mixed
    };

    /// <summary>
    /// One run of text from SpellCheckText; SpellCheckWord may replace Value when a replacement
    /// applies.
    /// </summary>
    public class SpellingWord
    {
        public required string Value { get; set; }
        public TextCases TextCase { get; set; }
        public SpellingWordStates State { get; set; }
    }
}

namespace PriraTor.Text.Formatting
{
    using System.Text.RegularExpressions;

    /// <summary>
    /// Turns a formatted amount into a plain number string. A '(' becomes a minus sign; spaces,
    /// ')', '+', '$', '£' and tabs are removed; separators are then handled according to
    /// decimal_places. Null or empty input is returned as is.
    /// </summary>
    public class CurrencyFormatter
    {
        public static string ToDecimalString(string value, int decimal_places)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var result = value.Replace('(', '-');
            result = Regex.Replace(result, @"[ )+$£\t]", string.Empty);
            // With no decimal places both separators are removed: "$1,234" becomes "1234".
            if (decimal_places == 0)
            {
                return result.Replace(",", string.Empty).Replace(".", string.Empty);
            }

            // A comma followed by decimal_places digits anywhere marks a comma-decimal format; the
            // pattern is not anchored, so more digits may follow. Dots are removed and the comma
            // becomes the decimal point. Example with 2: "(£1.234,50)" becomes "-1.234,50" and
            // then "-1234.50".
            if ((decimal_places > 0) && Regex.IsMatch(result, $@"\,\d{{{decimal_places}}}"))
            {
                result = result.Replace(".", string.Empty);
                return result.Replace(',', '.');
            }

            // Otherwise commas are treated as group separators and dropped; negative
            // decimal_places also end up here.
            return result.Replace(",", string.Empty);
        }
    }
}
