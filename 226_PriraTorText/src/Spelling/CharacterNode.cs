/*
 * Defines one node of a linked character structure: each node holds a character, a flag marking
 * that a word ends there, a link to the first node that follows it and a link to its next sibling
 * alternative. Siblings are expected in ascending character order, which lets FindFollowingNodes
 * stop early during an ordinal search. isValid checks that ordering and the other structural
 * rules, logging a warning for each one broken. Key packs the character, the word-end flag and
 * both links' Index values into one 64-bit number.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Text.Spelling
{
    internal class CharacterNode
    {
        /// <summary>
        /// Code page 1252 maps each character to a single byte, and Key takes that byte.
        /// </summary>
        public static readonly Encoding CharEncoding = Encoding.GetEncoding(1252);
        private readonly ILogger _logger;

        /// <summary>
        /// Creates a node holding the default character, one that does not end a word.
        /// </summary>
        public CharacterNode(ILogger logger)
            : this(default(char), false, logger)
        {
        }

        public CharacterNode(char value, bool terminates_word, ILogger logger)
        {
            Value = value;
            TerminatesWord = terminates_word;
            _logger = logger;
            // An Index of -1 marks a node that has not been given a position yet.
            Index = -1;
            NextAlternateCharacter = null;
            FirstFollowingCharacter = null;
            ReferenceCount = 0;
        }

        public char Value { get; set; }

        public int Index { get; set; }

        public bool TerminatesWord { get; set; }

        public CharacterNode NextAlternateCharacter { get; set; }

        public CharacterNode FirstFollowingCharacter { get; set; }

        public int ReferenceCount { get; set; }

        public CharacterNode DuplicateOf { get; set; }

        /// <summary>
        /// Walks the sibling list under this node and collects the nodes whose character equals
        /// value. When allow_dangling is false, nodes with no following node are left out. An
        /// ordinal search returns at most one node and stops at the first sibling greater than
        /// value. For example, with siblings 'a','c','e' and value 'b', it stops at 'c' and returns
        /// an empty list. Any other comparison scans the whole list and can return several matches,
        /// such as both cases of a letter.
        /// </summary>
        public List<CharacterNode> FindFollowingNodes(char value, bool allow_dangling, StringComparison comparison = StringComparison.Ordinal)
        {
            var node = FirstFollowingCharacter;
            var ret = new List<CharacterNode>();
            while (node != null)
            {
                if (CharsAreEqual(node.Value, value, comparison))
                {
                    if (allow_dangling || node.FirstFollowingCharacter != null)
                    {
                        ret.Add(node);
                        // There shouldn't be any duplicates since the strings have already been through this process... yet there seems to be.
                        if (comparison == StringComparison.Ordinal) // Force this check to preserve case, but not consider alternate cases.
                        {
                            break;
                        }
                    }
                }

                if (comparison == StringComparison.Ordinal)
                {
                    if (node.Value > value)
                    {
                        break;
                    }
                }

                node = node.NextAlternateCharacter;
            }

            return ret;
        }


        private static bool CharsAreEqual(char char1, char char2, StringComparison comparison)
        {
            return CompareChars(char1, char2, comparison) == 0;
        }

        /// <summary>
        /// Ordinal compares the raw UTF-16 code units. Any other mode compares the two characters
        /// as one-character strings under that comparison.
        /// </summary>
        private static int CompareChars(char char1, char char2, StringComparison comparison)
        {
            var ret = 0;
            switch (comparison)
            {
                case StringComparison.Ordinal:
                    ret = char1.CompareTo(char2);
                    break;
                default:
                    ret = string.Compare(char1.ToString(), char2.ToString(), comparison);
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Runs every check rather than stopping at the first failure, so all problems are logged.
        /// The result is false if any check fails.
        /// </summary>
        public bool isValid()
        {
            bool ret = true;

            if (ReferenceCount < 1)
            {
                _logger.LogWarning("Node {Index}, Value '{Value}' has no references", Index, Value);
                ret = false;
            }
            if (NextAlternateCharacter != null)
            {
                if (Value > NextAlternateCharacter.Value)
                {
                    _logger.LogWarning($"Node {Index}, Value '{Value}' (refs {ReferenceCount}) is less than the next alt " +
                       $"char '{NextAlternateCharacter.Value}' (Index {NextAlternateCharacter.Index}, refs {NextAlternateCharacter.ReferenceCount})");
                    ret = false;
                }


                // Any later sibling with the same character counts as a duplicate, not only the
                // next one.
                var duplicate = NextAlternateCharacter;
                while (duplicate != null)
                {
                    if (duplicate.Value == Value)
                    {
                        _logger.LogWarning("Node {Index}, Value '{Value}' is duplicated by node '{OtherIndex}'", Index, Value,  duplicate.Index);
                        ret = false;
                    }
                    duplicate = duplicate.NextAlternateCharacter;
                }
            }

            // A node with nothing after it must end a word, or no word passes through it.
            if (FirstFollowingCharacter == null && !TerminatesWord)
            {
                _logger.LogWarning($"Node {Index}, Value '{Value}' is dangling but does not terminate");
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Layout: the encoded byte sits in bits 56 to 63 and the word-end flag in bit 0. The
        /// following node's Index is shifted left by 2 and the next sibling's Index by 29. For
        /// example, 'a' (byte 0x61), ending a word, with following Index 3 and sibling Index 5,
        /// gives 0x61&lt;&lt;56 | 5&lt;&lt;29 | 3&lt;&lt;2 | 1.
        /// </summary>
        public ulong Key
        {
            get
            {
                ulong key = Convert.ToUInt64(CharEncoding.GetBytes(new[] {Value})[0]) << 56;
                if (TerminatesWord)
                {
                    key |= 1;
                }
                if (FirstFollowingCharacter != null)
                {
                    key |= Convert.ToUInt64(FirstFollowingCharacter.Index) << 2;
                }
                if (NextAlternateCharacter != null)
                {
                    key |= Convert.ToUInt64(NextAlternateCharacter.Index) << 29;
                }
                return key;
            }
        }
    }
}
