/*
 * Turns lexer tokens into PDF COS objects such as numbers, names, strings, booleans, null, arrays,
 * dictionaries, indirect references and stream dictionaries. Every parse method shares one byte
 * buffer with the lexer: NextToken fills the buffer from index 0 and returns the token length, and
 * a negative length ends parsing. ParseArray and ParseDictionaryEntries call each other for nested
 * containers. ParseIndirectObject reads an object header, uses them for the body, and then reads
 * any raw stream bytes with ReadStreamData. String bytes and stream data go through the current
 * security handler, keyed by object and generation number.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Parses values out of the token stream read by Lexer over Stream. Every parse
    /// method returns null on a failed read or an unexpected token, and callers pass that null
    /// upward instead of throwing.
    /// </summary>
    internal class MenuContext
    {
        /// <summary>
        /// The same stream object is handed to the lexer, and ParseIndirectObject and
        /// ReadStreamData also read bytes from it directly right after lexer tokens.
        /// </summary>
        private PdfStream stream;
        private DomainLoader lexer;
        /// <summary>
        /// Every string that ParseArray, ParseDictionaryEntries and ParseIndirectObject build, and
        /// every stream that ReadStreamData builds, is passed through this handler. It can be
        /// replaced through SecurityHandler.
        /// </summary>
        private PdfSecurityHandler securityHandler;

        internal MenuContext(PdfStream addressPosition)
        {
            this.stream = addressPosition;
            lexer = new DomainLoader(addressPosition);
            // An XmlFile handler is installed by default, so strings and streams always pass
            // through some handler even if the setter is never called.
            securityHandler = new XmlFile();
        }

        internal PdfStream Stream => stream;

        internal DomainLoader Lexer => lexer;

        internal PdfSecurityHandler SecurityHandler { get => securityHandler; set => securityHandler = value; }

        /// <summary>
        /// Reads array elements until a containerInstance token and returns them with EditXmlFile
        /// cleared. The opening token must already have been consumed. The two numeric parameters
        /// are only forwarded to the security handler and to nested containers. Up to two integer
        /// tokens are held back, because they may turn out to be the object and generation numbers
        /// of an indirect reference. For example, the tokens 1, 2, 3 and then the closing token
        /// give [1, 2, 3], while 5, 0 and then activeSyncObject give one reference (5, 0).
        /// </summary>
        internal PdfCosArray ParseArray(byte[] addressPosition, long activeWrapper, int activeSyncObject)
        {
            int firstNumber = 0;
            int secondNumber = 0;
            // Counts how many held-back integers are waiting in firstNumber and secondNumber. It
            // is only ever 0, 1 or 2.
            int pendingNumbers = 0;
            var result = new PdfCosArray();
            while (true)
            {
                ContextHelper token;
                int length = this.lexer.NextToken(addressPosition, out token);
                if (length < 0)
                {
                    return null;
                }
                // Any token other than an integer or activeSyncObject flushes the held-back
                // integers as plain numbers, in their original order, before the token itself is
                // handled.
                switch (token)
                {
                    case ContextHelper.addressPosition:
                    case ContextHelper.activeSyncObject:
                        break;
                    default:
                        if (pendingNumbers > 0)
                        {
                            result.Add(new PdfCosNumber(firstNumber));
                        }
                        if (pendingNumbers > 1)
                        {
                            result.Add(new PdfCosNumber(secondNumber));
                        }
                        pendingNumbers = 0;
                        break;
                }
                // A third integer in a row shows that the oldest held-back integer cannot start a
                // reference. It is emitted, and the window shifts down by one. For 1, 2, 3 this
                // adds 1 and keeps 2 as firstNumber, then stores 3 as secondNumber.
                if (token == ContextHelper.addressPosition && pendingNumbers == 2)
                {
                    result.Add(new PdfCosNumber(firstNumber));
                    firstNumber = secondNumber;
                    pendingNumbers--;
                }
                switch (token)
                {
                    // These token kinds cannot appear inside an array. The whole array fails, and
                    // so does any array or dictionary that contains it.
                    case ContextHelper.outputCache:
                    case ContextHelper.nextColor:
                    case ContextHelper.optionsList:
                    case ContextHelper.currentTimer:
                    case ContextHelper.filterHeader:
                    case ContextHelper.rootCancel:
                        return null;
                    case ContextHelper.containerInstance:
                        result.EditXmlFile = false;
                        return result;
                    // Held-back integers are parsed with ParseNumber and cast to int. The continue
                    // skips the loop tail, so they are not added until a later token decides what
                    // they are.
                    case ContextHelper.addressPosition:
                        if (pendingNumbers == 0)
                        {
                            firstNumber = (int)BuilderAttribute.ParseNumber(addressPosition, 0, length);
                        }

                        if (pendingNumbers == 1)
                        {
                            secondNumber = (int)BuilderAttribute.ParseNumber(addressPosition, 0, length);
                        }

                        pendingNumbers++;
                        continue;
                    // An activeSyncObject token that does not follow exactly two held-back
                    // integers fails the array instead of being ignored.
                    case ContextHelper.activeSyncObject:
                        if (pendingNumbers != 2)
                        {
                            return null;
                        }
                        result.Add(new PdfCosIndirectReference(firstNumber, secondNumber));
                        pendingNumbers = 0;
                        continue;
                    // A nested array is parsed recursively with the same object and generation
                    // numbers, so strings inside it use the same security key.
                    case ContextHelper.namesLength:
                        {
                            PdfCosArray pdfCosArray = ParseArray(addressPosition, activeWrapper, activeSyncObject);
                            if (pdfCosArray == null)
                            {
                                return null;
                            }
                            result.Add(pdfCosArray);
                            break;
                        }
                    case ContextHelper.generatorCount:
                        {
                            PdfCosDictionary pdfCosDictionary = ParseDictionary(addressPosition, activeWrapper, activeSyncObject);
                            if (pdfCosDictionary == null)
                            {
                                return null;
                            }
                            result.Add(pdfCosDictionary);
                            break;
                        }
                    case ContextHelper.parentFont:
                        // The name text is decoded from the buffer and given a leading "/" before
                        // it is looked up, so the stored name carries the slash.
                        result.Add(PdfNames.GetMatchingName("/" + BitmapManager.Instance.Decode(addressPosition, 0, length)));
                        break;
                    case ContextHelper.activeWrapper:
                        result.Add(new PdfCosNumber(BuilderAttribute.ParseNumber(addressPosition, 0, length)));
                        break;

                    // The string bytes are copied out of the shared buffer first, because later
                    // NextToken calls overwrite that buffer.
                    case ContextHelper.cancelPosition:
                        {
                            var bytes = new byte[length];
                            Array.Copy((Array)addressPosition, (Array)bytes, length);
                            // The object number is cast to int for the handler call. A null result
                            // becomes an empty byte array, so the element is still an empty string
                            // rather than a failure.
                            bytes = this.securityHandler.BuildStream(bytes, (int)activeWrapper, activeSyncObject);
                            if (bytes == null)
                            {
                                bytes = new byte[0];
                            }

                            var pdfCosString = new PdfCosString(BuilderAttribute.DecodeTextString(bytes, 0, bytes.Length))
                            {
                                BinaryValue = bytes
                            };
                            result.Add(pdfCosString);
                            break;
                        }
                    case ContextHelper.previousValues:
                        result.Add(new PdfCosBoolean(value: true));
                        break;
                    case ContextHelper.handlerLength:
                        result.Add(new PdfCosBoolean(value: false));
                        break;
                    case ContextHelper.windowCache:
                        result.Add(PdfCosNull.Instance);
                        break;
                    // Any token kind not handled above, including one the lexer adds later, makes
                    // the array parse fail.
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Wraps the key/value map from ParseDictionaryEntries. It returns null when ParseDictionaryEntries
        /// returns null.
        /// </summary>
        internal PdfCosDictionary ParseDictionary(byte[] addressPosition, long activeWrapper, int activeSyncObject)
        {
            Dictionary<PdfCosName, PdfCosObject> dictionary = ParseDictionaryEntries(addressPosition, activeWrapper, activeSyncObject);
            if (dictionary == null)
            {
                return null;
            }
            return new PdfCosDictionary(dictionary);
        }

        /// <summary>
        /// Reads name/value pairs until a currentTimer token, or until a two-byte keywordsMap token
        /// with the bytes 73 and 68. The opening token must already have been consumed. Keys must
        /// be name tokens, and a repeated key overwrites the earlier value. Integers need one token
        /// of lookahead, so the inner loop can handle a token it has already read without reading a
        /// new one.
        /// </summary>
        internal Dictionary<PdfCosName, PdfCosObject> ParseDictionaryEntries(byte[] addressPosition, long activeWrapper, int activeSyncObject)
        {
            string keyName = null;
            bool reparse = true;
            var dictionary = new Dictionary<PdfCosName, PdfCosObject>();
            while (true)
            {
                ContextHelper token;
                int length = this.lexer.NextToken(addressPosition, out token);
                if (length < 0)
                {
                    return null;
                }
                // The reparse flag is set again for each freshly read token, so the inner loop
                // runs at least once per token. It loops again only when an integer value ends by
                // reading the next key or terminator.
                reparse = true;
                while (reparse)
                {
                    reparse = false;
                    if (token == ContextHelper.currentTimer)
                    {
                        return dictionary;
                    }

                    // This is the second terminator. It returns the entries read so far without
                    // consuming anything more, so the caller's next token is whatever follows the
                    // keyword.
                    if (token == ContextHelper.keywordsMap && length == 2 && addressPosition[0] == 73 && addressPosition[1] == 68)
                    {
                        return dictionary;
                    }

                    if (token != ContextHelper.parentFont)
                    {
                        return null;
                    }
                    // The key is decoded without a leading slash. The slash is added only when the
                    // key is stored, at the points below.
                    keyName = BitmapManager.Instance.Decode(addressPosition, 0, length);
                    length = this.lexer.NextToken(addressPosition, out token);
                    if (length < 0)
                    {
                        return null;
                    }
                    // Each case either assigns a value or returns, so pdfCosObject is always set
                    // when the switch falls through to the store below.
                    PdfCosObject pdfCosObject;
                    switch (token)
                    {
                        case ContextHelper.namesLength:
                            pdfCosObject = ParseArray(addressPosition, activeWrapper, activeSyncObject);
                            if (pdfCosObject == null)
                            {
                                return null;
                            }
                            break;
                        case ContextHelper.generatorCount:
                            pdfCosObject = ParseDictionary(addressPosition, activeWrapper, activeSyncObject);
                            if (pdfCosObject == null)
                            {
                                return null;
                            }
                            break;
                        case ContextHelper.parentFont:
                            pdfCosObject = PdfNames.GetMatchingName("/" + BitmapManager.Instance.Decode(addressPosition, 0, length));
                            break;
                        case ContextHelper.activeWrapper:
                            pdfCosObject = new PdfCosNumber(BuilderAttribute.ParseNumber(addressPosition, 0, length));
                            break;
                        case ContextHelper.cancelPosition:
                            {
                                var bytes = new byte[length];
                                Array.Copy((Array)addressPosition, (Array)bytes, length);
                                // Unlike ParseArray, a null result from the security handler gives
                                // a PdfCosString made with its parameterless constructor, with no
                                // BinaryValue set.
                                bytes = this.securityHandler.BuildStream(bytes, (int)activeWrapper, activeSyncObject);
                                if (bytes != null)
                                {
                                    pdfCosObject = new PdfCosString(BuilderAttribute.DecodeTextString(bytes, 0, bytes.Length));
                                    (pdfCosObject as PdfCosString).BinaryValue = bytes;
                                }
                                else
                                {
                                    pdfCosObject = new PdfCosString();
                                }
                                break;
                            }
                        case ContextHelper.previousValues:
                            pdfCosObject = new PdfCosBoolean(value: true);
                            break;
                        case ContextHelper.handlerLength:
                            pdfCosObject = new PdfCosBoolean(value: false);
                            break;
                        case ContextHelper.windowCache:
                            pdfCosObject = PdfCosNull.Instance;
                            break;
                        // An integer value may be a plain number, or the start of an "object
                        // generation activeSyncObject" reference. The next token decides which.
                        case ContextHelper.addressPosition:
                            {
                                long objectNumber = (long)BuilderAttribute.ParseNumber(addressPosition, 0, length);
                                length = this.lexer.NextToken(addressPosition, out token);
                                if (length < 0)
                                {
                                    return null;
                                }
                                // If the next token ends the dictionary or starts another entry,
                                // the integer is stored as a number under the current key. That
                                // token is then handled again by the inner loop. For example, the
                                // pairs A 5 and then key B store A=5, and then B is read as the
                                // next key.
                                if (token == ContextHelper.currentTimer || token == ContextHelper.parentFont || (token == ContextHelper.keywordsMap && length == 2 && addressPosition[0] == 73 && addressPosition[1] == 68))
                                {
                                    var key2 = PdfNames.GetMatchingName("/" + keyName);
                                    dictionary[key2] = new PdfCosNumber(objectNumber);
                                    reparse = true;
                                    continue;
                                }

                                // Two integers followed by activeSyncObject form a reference. Any
                                // other third token, or a non-integer second token, fails the
                                // whole dictionary.
                                if (token == ContextHelper.addressPosition)
                                {
                                    long generationNumber = (long)BuilderAttribute.ParseNumber(addressPosition, 0, length);
                                    length = this.lexer.NextToken(addressPosition, out token);
                                    if (length < 0)
                                    {
                                        return null;
                                    }
                                    if (token == ContextHelper.activeSyncObject)
                                    {
                                        pdfCosObject = new PdfCosIndirectReference((int)objectNumber, (int)generationNumber);
                                        break;
                                    }
                                }
                                return null;
                            }
                        default:
                            return null;
                    }
                    if (keyName != null)
                    {
                        var key = PdfNames.GetMatchingName("/" + keyName);
                        // The dictionary indexer is used, so a duplicate key keeps the last value
                        // read.
                        dictionary[key] = pdfCosObject;
                    }
                    keyName = null;
                    pdfCosObject = null;
                }
            }
        }

        /// <summary>
        /// Parses one value from the next token, without any object header. Strings are decoded
        /// directly and do not pass through the security handler. Nested arrays and dictionaries
        /// get object and generation number 0. Two integers in a row are never combined into a
        /// reference here, because each integer token becomes a number on its own.
        /// </summary>
        internal PdfCosObject ParseDirectValue(byte[] addressPosition, int activeWrapper)
        {
            PdfCosObject result = null;
            int length = this.lexer.NextToken(addressPosition, out ContextHelper token);
            if (length < 0)
            {
                return null;
            }
            switch (token)
            {
                case ContextHelper.namesLength:
                    result = ParseArray(addressPosition, 0L, 0);
                    if (result == null)
                    {
                        return null;
                    }
                    break;
                case ContextHelper.generatorCount:
                    {
                        // The dictionary is wrapped in a container, and the activeWrapper
                        // parameter is recorded as both RemoveTextFile and OriginalObjectNumber.
                        Dictionary<PdfCosName, PdfCosObject> dictionary = ParseDictionaryEntries(addressPosition, 0L, 0);
                        if (dictionary == null)
                        {
                            return null;
                        }
                        result = new PdfCosDictionaryContainer(dictionary)
                        {
                            RemoveTextFile = (long)activeWrapper,
                            OriginalObjectNumber = activeWrapper
                        };
                        break;
                    }
                case ContextHelper.parentFont:
                    result = PdfNames.GetMatchingName("/" + BitmapManager.Instance.Decode(addressPosition, 0, length));
                    break;
                case ContextHelper.addressPosition:
                case ContextHelper.activeWrapper:
                    result = new PdfCosNumber(BuilderAttribute.ParseNumber(addressPosition, 0, length));
                    break;
                case ContextHelper.cancelPosition:
                    result = new PdfCosString(BuilderAttribute.DecodeTextString(addressPosition, 0, length));
                    break;
                case ContextHelper.previousValues:
                    result = new PdfCosBoolean(value: true);
                    break;
                case ContextHelper.handlerLength:
                    result = new PdfCosBoolean(value: false);
                    break;
                case ContextHelper.windowCache:
                    // This case builds a new PdfCosNull, while the other parse methods use the
                    // shared PdfCosNull.Instance.
                    result = new PdfCosNull();
                    break;
                default:
                    return null;
            }
            return result;
        }

        /// <summary>
        /// Parses an indirect object: an integer object number, an integer generation number and a
        /// nextColor token, then one value, then a token that may start stream data. When
        /// activeSyncObject is "number", only numeric value tokens are accepted. activeWrapper
        /// controls whether stream bytes are read now. A dictionary result is turned into a
        /// container that records its object and generation numbers.
        /// </summary>
        internal PdfCosObject ParseIndirectObject(byte[] addressPosition, bool activeWrapper = true, string activeSyncObject = "")
        {
            PdfCosObject pdfCosObject = null;
            long objectNumber = 0L;
            int generationNumber = 0;
            long streamOffset = 0L;
            PdfBlockStream pdfBlockStream = null;
            int length = this.lexer.NextToken(addressPosition, out ContextHelper token);
            if (length < 0)
            {
                return null;
            }
            if (token != ContextHelper.addressPosition)
            {
                return null;
            }
            // The object number is cast to int before it is stored in a long, so it carries an int
            // value throughout.
            objectNumber = (int)BuilderAttribute.ParseNumber(addressPosition, 0, length);
            length = this.lexer.NextToken(addressPosition, out token);
            if (length < 0)
            {
                return null;
            }
            if (token != ContextHelper.addressPosition)
            {
                return null;
            }
            generationNumber = (int)BuilderAttribute.ParseNumber(addressPosition, 0, length);
            length = this.lexer.NextToken(addressPosition, out token);
            if (length < 0)
            {
                return null;
            }
            if (token != ContextHelper.nextColor)
            {
                return null;
            }
            length = this.lexer.NextToken(addressPosition, out token);
            if (length < 0)
            {
                return null;
            }
            // Set when reading the value also read the token after it, so that token is not read a
            // second time below.
            bool tokenRead = false;
            if (activeSyncObject == "number" && token != ContextHelper.activeWrapper && token != ContextHelper.addressPosition)
            {
                return null;
            }
            switch (token)
            {
                case ContextHelper.namesLength:
                    pdfCosObject = ParseArray(addressPosition, objectNumber, generationNumber);
                    if (pdfCosObject == null)
                    {
                        return null;
                    }
                    break;
                case ContextHelper.generatorCount:
                    pdfCosObject = ParseDictionary(addressPosition, objectNumber, generationNumber);
                    if (pdfCosObject == null)
                    {
                        return null;
                    }
                    break;
                case ContextHelper.parentFont:
                    pdfCosObject = PdfNames.GetMatchingName("/" + BitmapManager.Instance.Decode(addressPosition, 0, length));
                    break;
                case ContextHelper.activeWrapper:
                    pdfCosObject = new PdfCosNumber(BuilderAttribute.ParseNumber(addressPosition, 0, length));
                    break;
                case ContextHelper.cancelPosition:
                    {
                        var bytes = new byte[length];
                        Array.Copy((Array)addressPosition, (Array)bytes, length);
                        bytes = this.securityHandler.BuildStream(bytes, (int)objectNumber, generationNumber);
                        if (bytes != null)
                        {
                            pdfCosObject = new PdfCosString(BuilderAttribute.DecodeTextString(bytes, 0, bytes.Length));
                            (pdfCosObject as PdfCosString).BinaryValue = bytes;
                        }
                        else
                        {
                            pdfCosObject = PdfCosNull.Instance;
                        }
                        break;
                    }
                case ContextHelper.previousValues:
                    pdfCosObject = new PdfCosBoolean(value: true);
                    break;
                case ContextHelper.handlerLength:
                    pdfCosObject = new PdfCosBoolean(value: false);
                    break;
                case ContextHelper.windowCache:
                    pdfCosObject = PdfCosNull.Instance;
                    break;
                // An integer body needs lookahead. If a queryCollection or optionsList token
                // follows, the integer is a plain number. If an integer and then activeSyncObject
                // follow, it is a reference to another object. Any other sequence fails.
                case ContextHelper.addressPosition:
                    {
                        int value = (int)BuilderAttribute.ParseNumber(addressPosition, 0, length);
                        length = this.lexer.NextToken(addressPosition, out token);
                        if (length < 0)
                        {
                            return null;
                        }
                        if (token == ContextHelper.queryCollection || token == ContextHelper.optionsList)
                        {
                            pdfCosObject = new PdfCosNumber(value);
                            tokenRead = true;
                            break;
                        }
                        if (token == ContextHelper.addressPosition)
                        {
                            int generation = (int)BuilderAttribute.ParseNumber(addressPosition, 0, length);
                            length = this.lexer.NextToken(addressPosition, out token);
                            if (length < 0)
                            {
                                return null;
                            }
                            if (token == ContextHelper.activeSyncObject)
                            {
                                pdfCosObject = new PdfCosIndirectReference(value, generation);
                                break;
                            }
                        }
                        return null;
                    }
                // An optionsList token straight after the header gives a null body. That token
                // also serves as the trailing token, so no further token is read.
                case ContextHelper.optionsList:
                    pdfCosObject = PdfCosNull.Instance;
                    tokenRead = true;
                    break;
                default:
                    return null;
            }
            if (!tokenRead)
            {
                length = this.lexer.NextToken(addressPosition, out token);
                if (length < 0)
                {
                    return null;
                }
            }
            // A queryCollection token after the value marks stream data. Bytes of value 32 are
            // skipped. The first other byte is always consumed, and if it is 13 and a 10 follows,
            // the 10 is consumed too. The data then starts at the current stream position.
            if (token == ContextHelper.queryCollection)
            {
                int nextByte = this.stream.ReadByte();
                while (nextByte == 32)
                {
                    nextByte = this.stream.ReadByte();
                }
                if (nextByte == 13 && this.stream.Peek() == 10)
                {
                    this.stream.ReadByte();
                }
                streamOffset = this.stream.Position;
                // The length comes from the "/Length" entry, with -1 when it is absent. The data
                // is read here only for a non-negative length when activeWrapper is true.
                // Otherwise only the offset is recorded.
                int streamLength = (pdfCosObject as PdfCosDictionary).PublishAction("/Length", -1);
                if (streamLength >= 0 && activeWrapper)
                {
                    pdfBlockStream = ReadStreamData(streamLength, (int)objectNumber, generationNumber, this.securityHandler, addressPosition);
                }
            }
            else
            {
                if (token == ContextHelper.optionsList)
                {
                    streamOffset = 0L;
                }
                else
                {
                    streamOffset = 0L;
                }
            }
            // Dictionary bodies are always returned as containers. If a stream offset was
            // recorded, a stream copy holds the data, its offset, and ListComponent, which is true
            // when reading was put off.
            if (pdfCosObject.Type == PdfCosObjectType.Dictionary)
            {
                PdfCosDictionaryContainer pdfCosDictionaryContainer = null;
                if (streamOffset > 0)
                {
                    pdfCosDictionaryContainer = (pdfCosObject as PdfCosDictionary).CopyPlugin();
                    (pdfCosDictionaryContainer as PdfCosStream).InternalStream = pdfBlockStream;
                    (pdfCosDictionaryContainer as PdfCosStream).ViewOutline = streamOffset;
                    (pdfCosDictionaryContainer as PdfCosStream).ListComponent = !activeWrapper;
                }
                else
                {
                    pdfCosDictionaryContainer = (pdfCosObject as PdfCosDictionary).FormatWindow();
                }
                // The container records the object number twice and the generation number as
                // SequenceNumber, for the dictionary and stream cases alike.
                pdfCosDictionaryContainer.RemoveTextFile = objectNumber;
                pdfCosDictionaryContainer.OriginalObjectNumber = objectNumber;
                pdfCosDictionaryContainer.SequenceNumber = generationNumber;
                pdfCosObject = pdfCosDictionaryContainer;
            }
            return pdfCosObject;
        }

        /// <summary>
        /// Reads addressPosition bytes from the stream into a new PdfBlockStream, using the
        /// handlerLength array as the read buffer. This overwrites the token buffer that was passed
        /// in. It then passes the data through the given handler with the object and generation
        /// numbers.
        /// </summary>
        internal PdfBlockStream ReadStreamData(int addressPosition, int activeWrapper, int activeSyncObject, PdfSecurityHandler previousValues, byte[] handlerLength)
        {
            int chunkSize = 0;
            int bytesRead = 0;
            var pdfBlockStream = new PdfBlockStream();
            do
            {
                // Each read asks for no more than the buffer size or the bytes still needed. For
                // example, 10000 bytes with a 4096-byte buffer are read as 4096, 4096 and 1808.
                chunkSize = ((handlerLength.Length >= addressPosition) ? addressPosition : handlerLength.Length);
                bytesRead = this.stream.Read(handlerLength, 0, chunkSize);
                pdfBlockStream.Write(handlerLength, 0, bytesRead);
                addressPosition -= bytesRead;
            }
            while (addressPosition > 0 && chunkSize == bytesRead);
            // The block stream is rewound so that the handler reads it from the first byte.
            pdfBlockStream.Position = 0L;
            // The handler's result is cast with "as", so a result that is not a PdfBlockStream is
            // returned as null.
            pdfBlockStream = previousValues.BuildStream(pdfBlockStream, activeWrapper, activeSyncObject) as PdfBlockStream;
            return pdfBlockStream;
        }
    }

}
