// Missing from the shipped part: written for the build from its callers.
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Content
{
    /// <summary>Token kinds reported while reading a content stream.</summary>
    public enum LexerToken
    {
        UnknownToken,
        EosToken,
        ArrayToken,
        DictionaryToken,
        NameToken,
        IntegralNumberToken,
        FloatNumberToken,
        StringToken,
        KeywordToken,
    }

    /// <summary>Content stream lexer over the file-level tokenizer (NodeSerializer/OptionsQueue).</summary>
    internal class PdfLexer
    {
        /// <summary>
        /// The serializer parses whole objects. The tokenizer is built over serializer.Tokenizer
        /// rather than over a reader of its own on the stream.
        /// </summary>
        private readonly NodeSerializer serializer;
        private readonly PdfLexerTokenizer tokenizer;

        internal PdfLexer(PdfStream stream)
        {
            this.BaseStream = stream;
            // The serializer must be created first, because the tokenizer is built from its
            // Tokenizer.
            this.serializer = new NodeSerializer(stream);
            this.tokenizer = new PdfLexerTokenizer(this.serializer.Tokenizer);
        }

        internal PdfStream BaseStream { get; }

        internal static bool IsWhiteSpace(int c) => PdfCharacters.IsWhiteSpace(c);

        internal PdfLexerTokenizer Tokenizer => tokenizer;

        /// <summary>The object reader under the tokenizer (content parsers read inline image dictionaries and data through it).</summary>
        internal NodeSerializer Serializer => serializer;

        internal PdfCosArray GetArrayToken(byte[] buffer, long objectNumber, int generation) => serializer.ParseArray(buffer, objectNumber, generation);

        /// <summary>
        /// A dictionary parse that returns null is replaced by an empty dictionary, so this method
        /// never returns null. The array parse result is returned unchanged.
        /// </summary>
        internal PdfCosDictionary GetDictionaryToken(byte[] buffer, long objectNumber, int generation) => serializer.ParseDictionary(buffer, objectNumber, generation) ?? new PdfCosDictionary();
    }

    internal class PdfLexerTokenizer
    {
        private readonly OptionsQueue queue;

        internal PdfLexerTokenizer(OptionsQueue queue) { this.queue = queue; }

        /// <summary>
        /// This returns the count given by queue.NextToken, which fills buffer, and maps the
        /// queue's token type onto LexerToken.
        /// </summary>
        internal int ReadToken(byte[] buffer, out LexerToken token)
        {
            DirectoryService type;
            int n = queue.NextToken(buffer, out type);
            switch (type)
            {
                case DirectoryService.idList: token = LexerToken.EosToken; break;
                case DirectoryService.captionHandle: token = LexerToken.IntegralNumberToken; break;
                case DirectoryService.lastColor: token = LexerToken.FloatNumberToken; break;
                case DirectoryService.pathAvailable: token = LexerToken.NameToken; break;
                case DirectoryService.childCancel: token = LexerToken.StringToken; break;
                case DirectoryService.childCaption: token = LexerToken.ArrayToken; break;
                case DirectoryService.generatorID: token = LexerToken.DictionaryToken; break;
                // These five types always report UnknownToken, whatever count n holds.
                case DirectoryService.captionInstance:
                case DirectoryService.nextUserData:
                case DirectoryService.addressList:
                case DirectoryService.nodeMap:
                case DirectoryService.previousLock:
                    token = n < 0 ? LexerToken.UnknownToken : LexerToken.UnknownToken; break;
                // Any type not named above, including types added later, is reported as a keyword.
                default: token = LexerToken.KeywordToken; break;
            }
            return n;
        }
    }
}
