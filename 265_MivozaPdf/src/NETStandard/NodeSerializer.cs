/*
 * Turns the token sequence from an OptionsQueue over a PdfStream into COS objects: arrays,
 * dictionaries, names, numbers, strings, booleans, nulls and indirect references.
 * ParseIndirectObject reads an object header of two numbers and a lineDisposed token, then passes
 * the body to ParseArray or ParseDictionary, which call each other for nested values. It then
 * handles an optional stream body by reading raw bytes through ReadStreamData. Every parse method
 * hands the same caller-owned byte buffer to the tokenizer, which overwrites it on each token, so
 * each value is taken out of the buffer before the next token is requested. String and stream
 * bytes go through the shared security handler with the object and generation numbers, and a null
 * return from the parse methods means the tokens did not fit the expected form or ran out.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.NETStandard;
namespace Mivoza.Pdf.NetStandard
{
    internal partial class NodeSerializer
    {
        #region Private Fields

        /// <summary>
        /// Shared with the tokenizer; after the stream keyword, ParseIndirectObject and
        /// ReadStreamData read raw bytes from it directly, so both must see the same position.
        /// </summary>
        private PdfStream stream;
        /// <summary>
        /// Source of every token: NextToken fills the caller's buffer and returns the token length,
        /// and a negative length makes every parser here give up with null.
        /// </summary>
        private OptionsQueue tokenizer;
        /// <summary>
        /// Starts as an XmlFile instance; its SearchControl is applied to string tokens and stream
        /// data together with the owning object and generation numbers.
        /// </summary>
        private PdfSecurityHandler securityHandler;
        #endregion

        #region Constructors

        /// <summary>
        /// The tokenizer and this parser share the same underlying stream; the default security
        /// handler is replaced by assigning SecurityHandler once the document's encryption is known.
        /// </summary>
        internal NodeSerializer(PdfStream captionHandle)
        {
            this.stream = captionHandle;
            this.tokenizer = new OptionsQueue(captionHandle);
            this.securityHandler = new XmlFile();
        }
        #endregion
        #region Internal Properties

        internal PdfStream Stream
        {
            get
            {
                return this.stream;
            }
        }
        internal OptionsQueue Tokenizer
        {
            get
            {
                return this.tokenizer;
            }
        }
        /// <summary>
        /// Replacing the handler affects only objects parsed afterwards, since strings and streams
        /// already built keep the bytes the earlier handler returned.
        /// </summary>
        internal PdfSecurityHandler SecurityHandler
        {
            get
            {
                return this.securityHandler;
            }
            set
            {
                this.securityHandler = value;
            }
        }
        #endregion

        #region InternalMethods


        /// <summary>
        /// Parses the items after an opening array token up to the captionInstance token, with
        /// lastColor and filterSet carrying the owning object and generation numbers into string
        /// handling and nested containers. Consecutive captionHandle tokens are held back because
        /// two of them followed by filterSet form an indirect reference rather than two numbers.
        /// </summary>
        internal PdfCosArray ParseArray(byte[] captionHandle, long lastColor, int filterSet)
        {
            PdfCosArray result = new PdfCosArray();
            // Up to two pending numbers, with eCount (0 to 2) counting how many are held; they are
            // flushed as plain numbers as soon as a token other than captionHandle or filterSet
            // arrives.
            int i1 = 0;
            int i2 = 0;
            int eCount = 0;
            while (true)
            {
                int tagLength;
                DirectoryService tokenType;
                if ((tagLength = this.tokenizer.NextToken(captionHandle, out tokenType)) < 0)
                {
                    return (null);
                }
                // Example: tokens 1 2 3 then captionInstance. 1 and 2 fill i1 and i2, 3 meets full
                // slots and slides the window, and captionInstance then flushes 2 and 3, giving [1
                // 2 3].
                if (tokenType != DirectoryService.captionHandle && tokenType != DirectoryService.filterSet)
                {
                    if (eCount > 0)
                    {
                        result.Add(new PdfCosNumber(i1));
                    }
                    if (eCount > 1)
                    {
                        result.Add(new PdfCosNumber(i2));
                    }
                    eCount = 0;
                }
                // With both slots full, a third number means the oldest cannot start a reference,
                // so it is emitted and the window slides by one: 5 1 0 filterSet yields 5, then a
                // reference to 1 0.
                if (tokenType == DirectoryService.captionHandle && eCount == 2)
                {
                    result.Add(new PdfCosNumber(i1));
                    i1 = i2;
                    eCount = eCount - 1;
                }

                switch (tokenType)
                {
                    // Any of these tokens inside an array fails the whole parse with null, which
                    // each caller passes on.
                    case (DirectoryService.childWindow):
                    case (DirectoryService.lineDisposed):
                    case (DirectoryService.syncObjectMap):
                    case (DirectoryService.nextUserData):
                    case (DirectoryService.addressList):
                    case (DirectoryService.nodeMap):
                        {
                            return (null);
                        }
                    case (DirectoryService.captionInstance):
                        {
                            // Only an array closed by its captionInstance token reaches this
                            // point, and it leaves with FreeFunction cleared.
                            result.FreeFunction = false;
                            return (result);
                        }
                    case (DirectoryService.captionHandle):
                        {
                            // The slide above guarantees eCount is 0 or 1 here, so the number
                            // always lands in a free slot.
                            if (eCount == 0)
                            {
                                i1 = (int)DomainDictionary.ParseNumber(captionHandle, 0, tagLength);
                            }
                            else if (eCount == 1)
                            {
                                i2 = (int)DomainDictionary.ParseNumber(captionHandle, 0, tagLength);
                            }
                            eCount = eCount + 1;
                            continue;
                        }
                    case (DirectoryService.filterSet):
                        {
                            // A filterSet needs exactly two pending numbers, object then
                            // generation; with fewer the array is rejected.
                            if (eCount != 2)
                            {
                                return (null);
                            }
                            result.Add(new PdfCosIndirectReference(i1, i2));
                            eCount = 0;
                            continue;
                        }
                    case (DirectoryService.childCaption):
                        {
                            // The nested call shares the tokenizer and buffer, so when it returns
                            // the tokenizer sits after the nested closing token and this loop
                            // resumes from there.
                            PdfCosArray arObj = this.ParseArray(captionHandle, lastColor, filterSet);
                            if (arObj == null)
                            {
                                return (null);
                            }
                            result.Add(arObj);
                            continue;
                        }
                    case (DirectoryService.generatorID):
                        {
                            PdfCosDictionary dicObj = this.ParseDictionary(captionHandle, lastColor, filterSet);
                            if (dicObj == null)
                            {
                                return (null);
                            }
                            result.Add(dicObj);
                            continue;
                        }
                    case (DirectoryService.pathAvailable):
                        {
                            // The name text gets a leading slash and is looked up through
                            // PdfNames.GetMatchingName instead of building a new name object.
                            result.Add(PdfNames.GetMatchingName("/" + PageTree.QuoteOutline.ConnectGroup(captionHandle, 0, tagLength)));
                            continue;
                        }
                    case (DirectoryService.lastColor):
                        {
                            result.Add(new PdfCosNumber(DomainDictionary.ParseNumber(captionHandle, 0, tagLength)));
                            continue;
                        }
                    case (DirectoryService.childCancel):
                        {
                            // The token bytes are copied out because the shared buffer is
                            // overwritten by the next token. The copy goes through the security
                            // handler with the object and generation numbers, and a null result
                            // becomes an empty string rather than failing the array.
                            byte[] tmpBuf = new byte[tagLength];
                            Array.Copy(captionHandle, tmpBuf, tagLength);
                            tmpBuf = this.securityHandler.SearchControl(tmpBuf, (int)lastColor, filterSet);
                            if (tmpBuf == null)
                            {
                                tmpBuf = new byte[0];
                            }
                            result.Add(new PdfCosString(DomainDictionary.DecodeLiteralString(tmpBuf, 0, tmpBuf.Length)) { BinaryValue = tmpBuf });
                            continue;
                        }
                    case (DirectoryService.userDataCollection):
                        {
                            result.Add(new PdfCosBoolean(true));
                            continue;
                        }
                    case (DirectoryService.line):
                        {
                            result.Add(new PdfCosBoolean(false));
                            continue;
                        }
                    case (DirectoryService.childFilter):
                        {
                            result.Add(PdfCosNull.OpenMemory);
                            continue;
                        }
                    // An unrecognised token type breaks out of the loop, and the method then
                    // returns null.
                    default:
                        break;
                }
                break;
            }
            return null;
        }
        /// <summary>
        /// Wraps ParseDictionaryEntries and passes its null through, so callers check a single
        /// result.
        /// </summary>
        internal PdfCosDictionary ParseDictionary(byte[] captionHandle, long lastColor, int filterSet)
        {
            Dictionary<PdfCosName, PdfCosObject> dic = this.ParseDictionaryEntries(captionHandle, lastColor, filterSet);
            return dic == null ? null : new PdfCosDictionary(dic);
        }
        /// <summary>
        /// Parses key/value pairs after an opening dictionary token until nextUserData ends them,
        /// or a two-byte firstManager token spelling ID; either ending returns the entries read so
        /// far. Keys must be pathAvailable tokens, and a repeated key overwrites the earlier value
        /// through the indexer.
        /// </summary>
        internal Dictionary<PdfCosName, PdfCosObject> ParseDictionaryEntries(byte[] captionHandle, long lastColor, int filterSet)
        {
            string cosName = null;
            bool gotName = true;

            Dictionary<PdfCosName, PdfCosObject> result = new Dictionary<PdfCosName, PdfCosObject>();
            while (true)
            {
                int tagLength;
                DirectoryService tokenType;
                if ((tagLength = this.tokenizer.NextToken(captionHandle, out tokenType)) < 0)
                {
                    return (null);
                }
                // The inner loop lets a token that was already read be processed again: when a
                // number turns out to stand alone, the token after it is already in the buffer and
                // must be handled as the next key or the terminator without another NextToken
                // call.
                gotName = true;
                while (gotName)
                {
                    gotName = false;
                    if (tokenType == DirectoryService.nextUserData)
                    {
                        return (result);
                    }
                    if (tokenType == DirectoryService.firstManager && tagLength == 2)
                    {
                        if (captionHandle[0] == (byte)'I' && captionHandle[1] == (byte)'D')
                        {
                            return (result);
                        }
                    }
                    // Anything other than a key at this point, including a value with no key
                    // before it, rejects the whole dictionary.
                    if (tokenType != DirectoryService.pathAvailable)
                    {
                        return (null);
                    }
                    // The key text is taken out before the next NextToken call overwrites the
                    // buffer.
                    cosName = PageTree.QuoteOutline.ConnectGroup(captionHandle, 0, tagLength);
                    tagLength = this.tokenizer.NextToken(captionHandle, out tokenType);
                    if (tagLength < 0)
                    {
                        return (null);
                    }
                    PdfCosObject cosObj;
                    switch (tokenType)
                    {
                        case (DirectoryService.childCaption):
                            {
                                cosObj = this.ParseArray(captionHandle, lastColor, filterSet);
                                if (cosObj == null)
                                {
                                    return (null);
                                }
                                break;
                            }
                        case (DirectoryService.generatorID):
                            {
                                cosObj = this.ParseDictionary(captionHandle, lastColor, filterSet);
                                if (cosObj == null)
                                {
                                    return (null);
                                }
                                break;
                            }
                        case (DirectoryService.pathAvailable):
                            {
                                cosObj = PdfNames.GetMatchingName("/" + PageTree.QuoteOutline.ConnectGroup(captionHandle, 0, tagLength));
                                break;
                            }
                        case (DirectoryService.lastColor):
                            {
                                cosObj = new PdfCosNumber(DomainDictionary.ParseNumber(captionHandle, 0, tagLength));
                                break;
                            }
                        case (DirectoryService.childCancel):
                            {
                                byte[] tmpBuf = new byte[tagLength];
                                Array.Copy(captionHandle, tmpBuf, tagLength);
                                tmpBuf = this.securityHandler.SearchControl(tmpBuf, (int)lastColor, filterSet);
                                if (tmpBuf != null)
                                {
                                    cosObj = new PdfCosString(DomainDictionary.DecodeLiteralString(tmpBuf, 0, tmpBuf.Length));
                                    (cosObj as PdfCosString).BinaryValue = tmpBuf;
                                }
                                else
                                {
                                    // A null handler result gives an empty PdfCosString here,
                                    // whereas ParseIndirectObject turns the same case into a null
                                    // object.
                                    cosObj = new PdfCosString();
                                }
                                break;
                            }
                        case (DirectoryService.userDataCollection):
                            {
                                cosObj = new PdfCosBoolean(true);
                                break;
                            }
                        case (DirectoryService.line):
                            {
                                cosObj = new PdfCosBoolean(false);
                                break;
                            }
                        case (DirectoryService.childFilter):
                            {
                                cosObj = PdfCosNull.OpenMemory;
                                break;
                            }
                        case (DirectoryService.captionHandle):
                            {
                                // A number value needs lookahead. Followed by a key or a
                                // terminator it is a plain number, followed by another number and
                                // then filterSet it is an indirect reference, and anything else
                                // rejects the dictionary.
                                long i1 = (long)DomainDictionary.ParseNumber(captionHandle, 0, tagLength);
                                tagLength = this.tokenizer.NextToken(captionHandle, out tokenType);
                                if (tagLength < 0)
                                {
                                    return (null);
                                }
                                // Example: /W 5 /H 6 then nextUserData. After 5 the lookahead
                                // finds /H, so /W gets 5 and the loop restarts on /H without
                                // reading; after 6 it finds nextUserData, so /H gets 6 and the
                                // restart returns the entries.
                                if (tokenType == DirectoryService.nextUserData || tokenType == DirectoryService.pathAvailable || (tokenType == DirectoryService.firstManager && tagLength == 2 && captionHandle[0] == (byte)'I' && captionHandle[1] == (byte)'D'))
                                {
                                    PdfCosName cName = PdfNames.GetMatchingName("/" + cosName);
                                    result[cName] = new PdfCosNumber((double)i1);
                                    gotName = true;
                                    // This continue restarts the inner while loop and skips the
                                    // shared store below, because the entry is already written.
                                    continue;
                                }
                                if (tokenType == DirectoryService.captionHandle)
                                {
                                    long i2 = (long)DomainDictionary.ParseNumber(captionHandle, 0, tagLength);
                                    tagLength = this.tokenizer.NextToken(captionHandle, out tokenType);
                                    if (tagLength < 0)
                                    {
                                        return (null);
                                    }
                                    if (tokenType == DirectoryService.filterSet)
                                    {
                                        // The object and generation numbers are read as long but
                                        // narrowed to int for the reference.
                                        cosObj = new PdfCosIndirectReference((int)i1, (int)i2);
                                        break;
                                    }
                                }
                                return (null);
                            }
                        default:
                            {
                                return (null);
                            }
                    }
                    if (cosName != null)
                    {
                        PdfCosName cName = PdfNames.GetMatchingName("/" + cosName);
                        result[cName] = cosObj;
                    }
                    cosName = null;
                    cosObj = null;
                }
            }
        }
        /// <summary>
        /// Parses one value with no object header; lastColor is an object number that is recorded
        /// only on a top-level dictionary. Nested arrays and dictionaries get 0 for object and
        /// generation, and string bytes are decoded as they are, without the security handler. A
        /// captionHandle token is taken as a plain number with no lookahead, so no indirect
        /// reference is formed here.
        /// </summary>
        internal PdfCosObject ParseDirectValue(byte[] captionHandle, int lastColor)
        {
            PdfCosObject obj = null;
            DirectoryService tokenType;
            int tagLength;
            if ((tagLength = this.tokenizer.NextToken(captionHandle, out tokenType)) < 0)
            {
                return (null);
            }
            switch (tokenType)
            {
                case (DirectoryService.childCaption):
                    {
                        obj = this.ParseArray(captionHandle, 0, 0);
                        if (obj == null)
                        {
                            return (null);
                        }
                        break;
                    }
                case (DirectoryService.generatorID):
                    {
                        Dictionary<PdfCosName, PdfCosObject> dicObj = this.ParseDictionaryEntries(captionHandle, 0, 0);
                        if (dicObj == null)
                        {
                            return (null);
                        }
                        // A dictionary comes back as a PdfCosDictionaryContainer carrying the
                        // given number in both NavigateAspect and OriginalObjectNumber.
                        obj = new PdfCosDictionaryContainer(dicObj);
                        (obj as PdfCosDictionaryContainer).NavigateAspect = lastColor;
                        (obj as PdfCosDictionaryContainer).OriginalObjectNumber = lastColor;
                        break;
                    }
                case (DirectoryService.pathAvailable):
                    {
                        obj = PdfNames.GetMatchingName("/" + PageTree.QuoteOutline.ConnectGroup(captionHandle, 0, tagLength));
                        break;
                    }
                case (DirectoryService.captionHandle):
                case (DirectoryService.lastColor):
                    {
                        obj = new PdfCosNumber(DomainDictionary.ParseNumber(captionHandle, 0, tagLength));
                        break;
                    }
                case (DirectoryService.childCancel):
                    {
                        obj = new PdfCosString(DomainDictionary.DecodeLiteralString(captionHandle, 0, tagLength));

                        break;
                    }
                case (DirectoryService.userDataCollection):
                    {
                        obj = new PdfCosBoolean(true);
                        break;
                    }
                case (DirectoryService.line):
                    {
                        obj = new PdfCosBoolean(false);
                        break;
                    }
                case (DirectoryService.childFilter):
                    {
                        obj = new PdfCosNull();
                        break;
                    }
                default:
                    {
                        return (null);
                    }

            }
            return (obj);

        }
        /// <summary>
        /// Parses a full object: object number, generation number, a lineDisposed token, the body,
        /// then one closing token, which may be windowSet to start stream data. lastColor chooses
        /// whether stream bytes are read now or left deferred with their offset, and filterSet set
        /// to "number" accepts only numeric bodies.
        /// </summary>
        internal PdfCosObject ParseIndirectObject(byte[] captionHandle, bool lastColor = true, string filterSet = "")
        {
            PdfCosObject obj = null;
            Int64 objNumber0 = 0;
            Int32 generation0 = 0;
            int tagLength;
            DirectoryService tokenType;
            long beforePos = 0;
            PdfBlockStream internalStream = null;

            // object number
            if ((tagLength = this.tokenizer.NextToken(captionHandle, out tokenType)) < 0)
            {
                return (null);
            }
            if (tokenType != DirectoryService.captionHandle)
            {
                return (null);
            }
            // The object number is narrowed to int when parsed, even though it is stored as Int64.
            objNumber0 = (int)DomainDictionary.ParseNumber(captionHandle, 0, tagLength);
            // generation number
            if ((tagLength = this.tokenizer.NextToken(captionHandle, out tokenType)) < 0)
            {
                return (null);
            }
            if (tokenType != DirectoryService.captionHandle)
            {
                return (null);
            }
            generation0 = (int)DomainDictionary.ParseNumber(captionHandle, 0, tagLength);
            // obj keyword
            if ((tagLength = this.tokenizer.NextToken(captionHandle, out tokenType)) < 0)
            {
                return (null);
            }
            if (tokenType != DirectoryService.lineDisposed)
            {
                return (null);
            }

            if ((tagLength = this.tokenizer.NextToken(captionHandle, out tokenType)) < 0)
            {
                return (null);
            }

            bool isKeyword = false;

            // With filterSet "number", any body other than a lastColor or captionHandle token is
            // refused before parsing.
            if (filterSet == "number" && tokenType != DirectoryService.lastColor && tokenType != DirectoryService.captionHandle)
            {
                return (null);
            }

            switch (tokenType)
            {
                case (DirectoryService.childCaption):
                    {
                        // The object and generation numbers go into nested parsing so that strings
                        // inside the body reach the security handler with them.
                        obj = this.ParseArray(captionHandle, objNumber0, generation0);
                        if (obj == null)
                        {
                            return (null);
                        }
                        break;
                    }
                case (DirectoryService.generatorID):
                    {
                        obj = this.ParseDictionary(captionHandle, objNumber0, generation0);
                        if (obj == null)
                        {
                            return (null);
                        }
                        break;
                    }
                case (DirectoryService.pathAvailable):
                    {
                        obj = PdfNames.GetMatchingName("/" + PageTree.QuoteOutline.ConnectGroup(captionHandle, 0, tagLength));
                        break;
                    }
                case (DirectoryService.lastColor):
                    {
                        obj = new PdfCosNumber(DomainDictionary.ParseNumber(captionHandle, 0, tagLength));
                        break;
                    }
                case (DirectoryService.childCancel):
                    {
                        byte[] tmpBuf = new byte[tagLength];
                        Array.Copy(captionHandle, tmpBuf, tagLength);
                        // Unlike in arrays and dictionaries, a null result from the handler turns
                        // a string body into a null object.
                        tmpBuf = this.securityHandler.SearchControl(tmpBuf, (int)objNumber0, generation0);
                        if (tmpBuf != null)
                        {
                            obj = new PdfCosString(DomainDictionary.DecodeLiteralString(tmpBuf, 0, tmpBuf.Length));
                            (obj as PdfCosString).BinaryValue = tmpBuf;
                        }
                        else
                        {
                            obj = PdfCosNull.OpenMemory;
                        }

                        break;

                    }
                case (DirectoryService.userDataCollection):
                    {
                        obj = new PdfCosBoolean(true);
                        break;
                    }
                case (DirectoryService.line):
                    {
                        obj = new PdfCosBoolean(false);
                        break;
                    }
                case (DirectoryService.childFilter):
                    {
                        obj = PdfCosNull.OpenMemory;
                        break;
                    }
                case (DirectoryService.captionHandle):
                    {
                        int i = (int)DomainDictionary.ParseNumber(captionHandle, 0, tagLength);
                        if ((tagLength = this.tokenizer.NextToken(captionHandle, out tokenType)) < 0)
                        {
                            return (null);
                        }
                        // An integer followed directly by the end-object keyword is a plain number
                        // body; before the stream keyword it is refused below, since only a
                        // dictionary carries a stream. The keyword is already consumed, so isKeyword
                        // skips the extra read below.
                        if (tokenType == DirectoryService.windowSet || tokenType == DirectoryService.syncObjectMap)
                        {
                            obj = new PdfCosNumber((double)i);
                            isKeyword = true;
                        }
                        else if (tokenType == DirectoryService.captionHandle)
                        {
                            // Two numbers at body level must be followed by filterSet to form a
                            // reference; any other third token fails the object.
                            int j = (int)DomainDictionary.ParseNumber(captionHandle, 0, tagLength);
                            if ((tagLength = this.tokenizer.NextToken(captionHandle, out tokenType)) < 0)
                            {
                                return (null);
                            }
                            if (tokenType == DirectoryService.filterSet)
                            {
                                obj = new PdfCosIndirectReference(i, j);
                                // isKeyword stays false after a reference, so the closing token is
                                // still read below.
                                break;
                            }
                            else
                            {
                                return (null);
                            }

                        }
                        else
                        {
                            return (null);
                        }
                        break;
                    }
                // A body that is directly syncObjectMap yields a null object; that token counts as
                // the closing keyword, so none is read after it.
                case (DirectoryService.syncObjectMap):
                    {
                        obj = PdfCosNull.OpenMemory;
                        isKeyword = true;
                        break;
                    }
                default:
                    {
                        return (null);
                    }

            }
            // For each body that did not already consume its closing keyword, one more token is
            // read here, and its type alone decides the stream handling below.
            if (isKeyword == false)
            {
                if ((tagLength = this.tokenizer.NextToken(captionHandle, out tokenType)) < 0)
                {
                    return (null);
                }
            }

            if (tokenType == DirectoryService.windowSet)
            {
                // Stream data is accepted only after a dictionary body; an array, name or number
                // followed by windowSet fails the object.
                if (!(obj is PdfCosDictionary))
                {
                    return (null);
                }
                // End of line of "stream" keyword
                int chr = this.stream.ReadByte();
                // Spaces after the keyword are skipped, and a CR is consumed along with a
                // following LF. Otherwise the byte that ended the spaces, such as a lone LF, is
                // already consumed when the data offset is taken.
                while (chr == (byte)' ')
                {
                    chr = this.stream.ReadByte();
                }
                if (chr == 0x0D)
                {
                    chr = this.stream.Peek();
                    if (chr == 0x0A)
                    {
                        chr = this.stream.ReadByte();
                    }
                }

                // Marks where the stream data begins; it becomes DataOffset below.
                beforePos = this.stream.Position;

                // A negative /Length result, or lastColor false, skips the eager read and leaves
                // internalStream null.
                int lengthNo = (obj as PdfCosDictionary).AddQueue("/Length", -1);

                if (lengthNo >= 0 && lastColor)
                {
                    internalStream =
                        ReadStreamData(lengthNo, (int)objNumber0, generation0, this.securityHandler, captionHandle);
                }
            }
            else if (tokenType == DirectoryService.syncObjectMap)
            {
                beforePos = 0;
            }
            else
            {
                beforePos = 0;
            }
            // obj is not null here, because every case that leaves it null has already returned.
            if (obj.Type == PdfCosObjectType.Dictionary)
            {
                PdfCosDictionaryContainer dicObj = null;
                // A positive beforePos is set only on the stream path, so it marks an object that
                // carries stream data. IsDataDeferred records that the data was not read eagerly
                // and must be fetched from the saved position.
                if (beforePos > 0)
                {
                    dicObj = (obj as PdfCosDictionary).IncreaseForm();
                    (dicObj as PdfCosStream).InternalStream = internalStream;
                    (dicObj as PdfCosStream).DataOffset = beforePos;
                    (dicObj as PdfCosStream).IsDataDeferred = !lastColor;
                }
                else
                {
                    // Without stream data the dictionary is converted through QuoteComponent
                    // instead, so only stream objects become PdfCosStream.
                    dicObj = (obj as PdfCosDictionary).QuoteComponent();
                }
                // Both number properties receive the object number, and UnregisterXmlFile receives
                // the generation.
                dicObj.NavigateAspect = objNumber0;
                dicObj.OriginalObjectNumber = objNumber0;

                dicObj.UnregisterXmlFile = generation0;
                obj = dicObj;
            }
            return (obj);

        }
        /// <summary>
        /// Reads captionHandle bytes of stream data from the current stream position into a new
        /// PdfBlockStream, using line, the caller's token buffer, as scratch space, so its earlier
        /// contents are lost. lastColor and filterSet are the object and generation numbers passed
        /// with the data to the security handler userDataCollection.
        /// </summary>
        internal PdfBlockStream ReadStreamData(int captionHandle, int lastColor, int filterSet, PdfSecurityHandler userDataCollection, byte[] line)
        {
            // Get the start position
            int tmpLen = 0;
            int newPos = 0;
            PdfBlockStream dataStream = new PdfBlockStream();
            do
            {
                // Each pass asks for at most one buffer's worth: with a length of 10000 and a
                // 4096-byte buffer the reads are 4096, 4096 and 1808, leaving 0.
                tmpLen = line.Length < captionHandle ? line.Length : captionHandle;
                newPos = this.stream.Read(line, 0, tmpLen);
                dataStream.Write(line, 0, newPos);
                // A read returning fewer bytes than asked also ends the loop, so the result may
                // hold fewer than the requested number of bytes.
                captionHandle -= (int)newPos;

            }
            while (captionHandle > 0 && tmpLen == newPos);
            // Rewound so the security handler reads from the start; a handler result that is not a
            // PdfBlockStream becomes null through the as cast.
            dataStream.Position = 0;
            dataStream = userDataCollection.SearchControl(dataStream, lastColor, filterSet) as PdfBlockStream;
            return (dataStream);
        }
        #endregion
    }
}
