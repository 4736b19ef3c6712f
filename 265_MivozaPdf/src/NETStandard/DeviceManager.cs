/*
 * Decodes BER/DER-style tag-length-value bytes into Asn1Object trees by two routes. BatchBuildIcon
 * walks a byte range in one pass. It uses an explicit stack of (end offset, target list) frames
 * instead of recursion, and keeps unhandled elements as raw encoded bytes. AllocatePath splits
 * bytes into a tree of AssistantFactory elements, recursing into constructed ones up to a depth
 * limit, and ExtractProcess turns such a tree into typed objects such as integers, strings and
 * object identifiers. SortCommand reads the big-endian numbers both decoders need for tags and
 * lengths, and no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.DigitalSignatures.Asn1;

using Mivoza.Pdf.NetStandard;
namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Has no fields, so an instance carries nothing; the work is done by the static methods.
    /// </summary>
    internal class DeviceManager
    {
        #region Constructors

        public DeviceManager()
        {
        }


        #endregion

        #region Methods

        /// <summary>
        ///  Анализ обьекта и построение обьектов Asn1 ддля вновь построеннного массива из основного
        /// Decoding object and creating asn1 for new array from main
        /// </summary>
        /// <param name="addressPosition">Object data</param>
        /// <returns>Decoded Asn1 objects</returns>
        internal static List<Asn1Object> BatchBuildIcon(byte[] addressPosition)
        {
            // Receives only top-level elements; nested ones go into the lists of their parent
            // objects.
            List<Asn1Object> asn1Objects = new List<Asn1Object>();
            BatchBuildIcon(addressPosition, 0, addressPosition.Length, asn1Objects);
            return asn1Objects;
        }

        /// <summary>
        /// Appends elements found between activeWrapper and activeWrapper + activeSyncObject to
        /// previousValues. A constructed container pushes a frame holding its end offset and its
        /// own child list, and index is moved back to its content, so children are read before the
        /// next sibling. For 30 03 02 01 05 read as a container, the frame ends at 5 and index
        /// rewinds to 2. Then 02 01 05 is added to the child list, and at index 5 both frames pop.
        /// </summary>
        internal static void BatchBuildIcon(byte[] addressPosition, int activeWrapper, int activeSyncObject, List<Asn1Object> previousValues)
        {
            int index = activeWrapper;
            Stack<KeyValuePair<int, List<Asn1Object>>> pending = new Stack<KeyValuePair<int, List<Asn1Object>>>();
            // The bottom frame ends at the end of the requested range and fills the caller's list.
            pending.Push(new KeyValuePair<int, List<Asn1Object>>(activeWrapper + activeSyncObject, previousValues));
            while (pending.Count > 0)
            {
                int end = pending.Peek().Key;
                List<Asn1Object> values = pending.Peek().Value;
                // Once a container's content is used up, its frame is dropped and the parent
                // resumes at the same index, which is then the first byte after the child.
                if (index >= end)
                {
                    pending.Pop();
                    continue;
                }

                // Remembers where the tag starts, so a raw element's whole encoding can be copied
                // later.
                int correspondingItemName = index;
                int supportsPaging = addressPosition[index];
                bool isConstructed = (supportsPaging & 0x20) != 0;

                // Low five bits all set means the tag number continues in further bytes, each with
                // bit 0x80 set except the last; this skips to that last byte.
                if ((supportsPaging & 0x1f) == 0x1f)
                {
                    while ((addressPosition[++index] & 0x80) != 0);
                }

                index++;

                // Reads all tag bytes as one big-endian number, e.g. a single byte 0xA3 gives
                // 0xA3, which becomes 0x83 once the constructed bit is cleared below.
                int tagValue = SortCommand(addressPosition, correspondingItemName, index - correspondingItemName);
                if (isConstructed)
                {
                    // Only bit 0x20 is cleared, so the class bits stay in the value that the
                    // default branch tests.
                    tagValue &= ~0x20;
                }
                Asn1Tag tag = (Asn1Tag)tagValue;

                int wasChanged = addressPosition[index];

                int snapShot;
                // In long form the low five bits give the count of following length bytes, e.g.
                // 0x82 0x01 0x00 gives 256 and moves index past all three bytes; in short form the
                // byte itself is the length, 0 to 127.
                if ((wasChanged & 0x80) != 0)
                {
                    int valIndex = index + 1;
                    snapShot = SortCommand(addressPosition, valIndex, wasChanged & 0x1f);
                    index = valIndex + (wasChanged & 0x1f);
                }
                else
                {
                    snapShot = wasChanged;
                    index++;
                }

                // Content must fit inside the enclosing frame, not just the array, so a child that
                // overruns its parent fails here.
                if (snapShot < 0 || snapShot > end - index)
                {
                    throw new IndexOutOfRangeException();
                }

                int contentIndex = index;
                // index now points past the whole element; constructed containers below rewind it
                // to contentIndex to read their children first.
                index += snapShot;

                switch (tag)
                {
                    case Asn1Tag.Sequence:
                        Asn1Sequence asn1_sequence = new Asn1Sequence();

                        values.Add(asn1_sequence);

                        // Without the constructed bit the object is still added, but stays empty
                        // and its content is skipped.
                        if (isConstructed)
                        {
                            pending.Push(new KeyValuePair<int, List<Asn1Object>>(index, asn1_sequence.RemovePlugin));
                            index = contentIndex;
                        }

                        break;

                    case Asn1Tag.Set:
                        Asn1Set asn1_set = new Asn1Set();
                        values.Add(asn1_set);
                        if (isConstructed)
                        {
                            pending.Push(new KeyValuePair<int, List<Asn1Object>>(index, asn1_set.RemovePlugin));
                            index = contentIndex;
                        }
                        break;

                    default:
                        // Constructed context-specific elements become containers numbered by the
                        // low four bits of the tag, e.g. 0xA3 gives 3.
                        if (isConstructed && (tag & Asn1Tag.ContextSpecific) == Asn1Tag.ContextSpecific)
                        {
                            Asn1ContextSpecificSequence asn1_contextSpecificSequence = new Asn1ContextSpecificSequence((int)tag & 0xf, true);
                            values.Add(asn1_contextSpecificSequence);

                            pending.Push(new KeyValuePair<int, List<Asn1Object>>(index, asn1_contextSpecificSequence.RemovePlugin));
                            index = contentIndex;
                        }
                        else
                        {
                            // Everything else, including primitives such as integers, is kept as
                            // its complete tag, length and content bytes.
                            byte[] encodedData = new byte[index - correspondingItemName];
                            Array.Copy(addressPosition, correspondingItemName, encodedData, 0, index - correspondingItemName);
                            Asn1EncodedData asn1_encodedData = new Asn1EncodedData(encodedData);
                            values.Add(asn1_encodedData);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Decoding object and creating asn1 for new array from main
        /// </summary>
        /// <param name="addressPosition">Raw objects to decode</param>
        /// <param name="activeWrapper">Constructor for Asn1 Objects</param>
        internal static void ExtractProcess(List<AssistantFactory> addressPosition, IList<Asn1Object> activeWrapper)
        {
            int index = 0;
            while (index < addressPosition.Count)
            {
                //First bit = diff primitive/constructed; ::= UNIVERSAL, APPLICATION, CONTEXT SPECIFIC, PRIVATE
                int tag = addressPosition[index].DisconnectOutline;

                bool isPrimitive = ((tag & 0x20) == 0);
                // Only the constructed bit is cleared, so the class bits are part of the
                // comparison in the switches below.
                Asn1Tag asn1_tag = (Asn1Tag)(tag & ~0x20);

                if (isPrimitive == false)
                {
                    switch (asn1_tag)
                    {
                        case Asn1Tag.Sequence:
                            Asn1Sequence asn1_sequence = new Asn1Sequence();
                            activeWrapper.Add(asn1_sequence);

                            ExtractProcess(addressPosition[index].EnableBookmark, asn1_sequence);
                            break;

                        case Asn1Tag.Set:
                            Asn1Set asn1_set = new Asn1Set();
                            activeWrapper.Add(asn1_set);
                            ExtractProcess(addressPosition[index].EnableBookmark, asn1_set);
                            break;

                        default:
                            // Unlike BatchBuildIcon, this container gets the full tag value,
                            // constructed bit included, and false as its second argument.
                            Asn1ContextSpecificSequence asn1_contextSpecificSequence = new Asn1ContextSpecificSequence(tag, false);
                            activeWrapper.Add(asn1_contextSpecificSequence);

                            ExtractProcess(addressPosition[index].EnableBookmark, asn1_contextSpecificSequence);
                            break;
                    }
                }
                else
                {
                    switch (asn1_tag)
                    {
                        case Asn1Tag.Null:
                            Asn1Null asn1_null = new Asn1Null();
                            activeWrapper.Add(asn1_null);
                            break;

                        case Asn1Tag.ObjectIdentifier:
                            // Typed primitives are built from the entry's DeployDatabase bytes,
                            // the same bytes AllocatePath recurses into for constructed entries.
                            Asn1ObjectIdentifier asn1_objectIdentifier = new Asn1ObjectIdentifier(addressPosition[index].DeployDatabase);
                            activeWrapper.Add(asn1_objectIdentifier);
                            break;

                        case Asn1Tag.Integer:
                            Asn1Integer asn1_integer = new Asn1Integer(addressPosition[index].DeployDatabase);
                            activeWrapper.Add(asn1_integer);
                            break;

                        case Asn1Tag.Utf8String:
                            Asn1Utf8String asn1_utf8String = new Asn1Utf8String(addressPosition[index].DeployDatabase);
                            activeWrapper.Add(asn1_utf8String);
                            break;

                        case Asn1Tag.IA5String:
                            // IA5String values are stored as Asn1PrintableString as well.
                            Asn1PrintableString asn1_ia5String = new Asn1PrintableString(addressPosition[index].DeployDatabase);
                            activeWrapper.Add(asn1_ia5String);
                            break;

                        case Asn1Tag.PrintableString:
                            Asn1PrintableString asn1_printableString = new Asn1PrintableString(addressPosition[index].DeployDatabase);
                            activeWrapper.Add(asn1_printableString);
                            break;

                        case Asn1Tag.Boolean:
                            // Boolean values are represented by CommandInfo.
                            CommandInfo asn1_boolean = new CommandInfo(addressPosition[index].DeployDatabase);
                            activeWrapper.Add(asn1_boolean);
                            break;

                        case Asn1Tag.UtcTime:
                            Asn1UtcTime asn1_utcTime = new Asn1UtcTime(addressPosition[index].DeployDatabase);
                            activeWrapper.Add(asn1_utcTime);
                            break;

                        case Asn1Tag.OctetString:
                            Asn1OctetString asn1_octetString = new Asn1OctetString(addressPosition[index].DeployDatabase);
                            activeWrapper.Add(asn1_octetString);
                            break;

                        case Asn1Tag.BitString:
                            Asn1BitString asn1_bitString = new Asn1BitString(addressPosition[index].DeployDatabase);
                            activeWrapper.Add(asn1_bitString);
                            break;

                        default:
                            Asn1EncodedData asn1_objectValueDescriptor = new Asn1EncodedData(addressPosition[index].SortGroup);
                            activeWrapper.Add(asn1_objectValueDescriptor);
                            break;
                    }
                }

                index++;
            }
        }


        /// <summary>
        /// Big-Endian
        /// </summary>
        /// <param name="addressPosition">Source data</param>
        /// <param name="activeWrapper">Start index</param>
        /// <param name="activeSyncObject">Number of bytes</param>
        /// <returns>The value read</returns>
        internal static int SortCommand(byte[] addressPosition, int activeWrapper, int activeSyncObject)
        {
            // Adds bytes most significant first: 01 00 gives 256. A count of zero gives 0, and
            // beyond four bytes the earlier bytes shift out of the int. Four bytes starting at
            // 0x80 or higher give a negative value, which both length checks reject.
            int item = 0;

            for (int index = 0; index < activeSyncObject; index++)
            {
                item = (item << 8) | addressPosition[activeWrapper + index];
            }

            return item;
        }

        /// <summary>
        /// Sets objects path
        /// Выделяет составляющие обьектной структуры
        /// </summary>
        /// <param name="addressPosition">Object</param>
        /// <param name="activeWrapper">Maximum nesting depth</param>
        /// <returns>Raw objects found</returns>
        internal static List<AssistantFactory> AllocatePath(byte[] addressPosition, int activeWrapper)
        {
            // Starts at depth 0; activeWrapper is the depth limit, so 1 yields only top-level
            // elements with no children and 0 yields an empty list.
            List<AssistantFactory> pdfObjectRaw = new List<AssistantFactory>();
            AllocatePath(addressPosition, pdfObjectRaw, 0, activeWrapper);
            return pdfObjectRaw;
        }

        /// <summary>
        /// Appends each element of addressPosition to activeWrapper. For a constructed one it fills
        /// its EnableBookmark list from its DeployDatabase bytes one level deeper. activeSyncObject
        /// is the current depth and previousValues the limit.
        /// </summary>
        private static void AllocatePath(byte[] addressPosition, List<AssistantFactory> activeWrapper, int activeSyncObject, int previousValues)
        {
            if (activeSyncObject >= previousValues)
            {
                return;
            }

            int str_index = 0;
            // index marks the start of the current element and str_index the read position inside
            // it.
            int index = 0;
            while (str_index < addressPosition.Length)
            {
                //First bit = diff primitive/constructed; ::= UNIVERSAL, APPLICATION, CONTEXT SPECIFIC, PRIVATE
                bool itemsRemaining = (addressPosition[str_index] & 0x20) != 0;

                if ((addressPosition[str_index] & 0x1f) == 0x1f)
                {
                    while ((addressPosition[++str_index] & 0x80) != 0);
                }

                str_index++;

                // Unlike BatchBuildIcon, the tag keeps its constructed bit, which ExtractProcess
                // later tests.
                int tag = SortCommand(addressPosition, index, str_index - index);

                // A zero tag, such as end-of-contents or trailing zero bytes, ends the scan of
                // this level without error and drops anything after it.
                if (tag == 0)
                {
                    return;
                }

                int min = addressPosition[str_index];
                int span;
                if ((addressPosition[str_index] & 0x80) != 0)
                {
                    int valIndex = str_index + 1;
                    span = SortCommand(addressPosition, valIndex, addressPosition[str_index] & 0x1f);
                    str_index = valIndex + (addressPosition[str_index] & 0x1f);
                }
                else
                {
                    span = min;
                    str_index++;
                }

                // Content is checked against the end of this level's buffer; an overrun throws
                // ArgumentException rather than the IndexOutOfRangeException of BatchBuildIcon.
                if (span < 0 || span > addressPosition.Length - str_index)
                {
                    throw new ArgumentException();
                }

                str_index += span;

                // The element's full encoding is copied. The constructor also receives the content
                // length and the header length, e.g. 1 and 2 for 02 01 05.
                byte[] encodedData = new byte[str_index - index];
                Array.Copy(addressPosition, index, encodedData, 0, str_index - index);
                AssistantFactory pdfObjectRawA = new AssistantFactory(tag, span, str_index - span - index, encodedData);

                activeWrapper.Add(pdfObjectRawA);

                if (itemsRemaining)
                {
                    // Entries one level above the limit keep their bytes but get no children,
                    // because the nested call returns at once.
                    AllocatePath(pdfObjectRawA.DeployDatabase, pdfObjectRawA.EnableBookmark, activeSyncObject + 1, previousValues);
                }

                // The next element starts right after this one's content.
                index = str_index;
            }
        }

        #endregion
    }
}
