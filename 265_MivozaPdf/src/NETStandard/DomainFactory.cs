/*
 * Reads a PDF file from a stream into a cross-reference table of lazily loaded objects, then
 * resolves the document structures built on that table. CloseAssistant checks the header, finds
 * startxref and follows the chain of table and stream sections into xrefTable and trailers.
 * FindAction rebuilds both by scanning the whole file instead. After that, DisableEmulator sets up
 * decryption, TestContext loads the catalog, InsertDevice and DisconnectAction prepare the page
 * tree, and the remaining loaders make chosen catalog parts direct. Every lookup goes through
 * SearchOptions, which caches each parsed object in its xref entry. All methods share one input
 * position and one buffer, so each read seeks first.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Core.Security;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Mivoza.Pdf.NETStandard;
namespace Mivoza.Pdf.NetStandard
{
    internal partial class DomainFactory
    {
        /// <summary>
        /// Shared reader over the whole file. The parser reads from this same object, so every Seek
        /// on input moves the point where the next parser call starts.
        /// </summary>
        private TextFileProvider input;
        /// <summary>
        /// Tokenizer and object parser. DisableEmulator replaces its SecurityHandler once an
        /// encryption dictionary has been found.
        /// </summary>
        private NodeSerializer parser;
        /// <summary>
        /// Handler passed to every SearchOptions call. It starts null, becomes an XmlFile in
        /// DisableEmulator or AttachContext, and becomes a PdfStandardSecurityHandler when the
        /// newest trailer has an encryption dictionary.
        /// </summary>
        private PdfSecurityHandler securityHandler;
        private string version;
        /// <summary>
        /// Offset read after the last startxref keyword, or -1 when there is none. CloseAssistant
        /// treats any value of 0 or less as "not a PDF".
        /// </summary>
        private long startXref;
        /// <summary>
        /// Set by the first section that ToggleDockingPane reads, which is the one startxref names.
        /// Later sections in the /Prev chain never change isXrefStream.
        /// </summary>
        private bool xrefKindDetected;
        private bool isXrefStream;
        /// <summary>
        /// Trailers in reading order: index 0 is the section startxref points to, and later ones
        /// come from /XRefStm and /Prev. FindAction instead inserts each rebuilt trailer at index
        /// 0, so there index 0 is the last one found in the file. Every lookup of /Root, /Encrypt,
        /// /ID and /Info uses index 0 only.
        /// </summary>
        private List<PdfCosStream> trailers;
        /// <summary>
        /// Catalog wrapper made by TestContext or DisconnectNetwork. TestContext also stores it in
        /// the root's xref entry, so SearchOptions returns this same instance.
        /// </summary>
        private XmlFileLoader catalog;
        /// <summary>
        /// Filled by ChangeBookmark, ReduceEmulator and ConnectConfig. Each field stays null when
        /// the catalog or trailer has no such entry.
        /// </summary>
        private PdfCosDictionary ocProperties;
        private PdfCosDictionary acroForm;
        private PdfCosDictionaryContainer documentInfo;
        /// <summary>
        /// Indexed by object number. Each entry holds a type, a generation and, once loaded, the
        /// parsed object. For 'n' the offset is a file position, for 'o' it is the number of the
        /// object stream holding the object, and 'f' marks a free entry. Later lookups return the
        /// cached object without reading the file again.
        /// </summary>
        private PdfXrefEntry[] xrefTable;
        /// <summary>
        /// OpenRegistry appends to pages and pageObjectNumbers together, so for the leaves it
        /// visits, the same index in both lists names the same page. BuildVector relies on the
        /// second list.
        /// </summary>
        private List<PdfCosObject> pages;
        private List<long> pageObjectNumbers;
        /// <summary>
        /// The /Count of the page tree root, set by InsertDevice or through FindDisk. Every
        /// page-index method rejects indices outside 0..pageCount-1.
        /// </summary>
        private int pageCount;
        /// <summary>
        /// Scratch buffer shared by the tokenizer, the object parser and stream reads. Nested
        /// calls, such as SearchOptions resolving a /Length, overwrite it, so no caller may keep
        /// data in it across such a call.
        /// </summary>
        private byte[] buffer = new byte[5242880];
        /// <summary>
        /// Offsets of cross-reference sections already read. OpenReference fails when a /Prev
        /// offset repeats, so a looping chain cannot recurse forever.
        /// </summary>
        private HashSet<long> visitedXrefOffsets = new HashSet<long>();

        /// <summary>
        /// Only wires up the reader and the parser. Nothing is read until CloseAssistant or
        /// FindAction runs, and until then xrefTable is null.
        /// </summary>
        internal DomainFactory(Stream stream)
        {
            input = new TextFileProvider(stream);
            // Because the parser reads through the same TextFileProvider, the pattern used
            // throughout is input.Seek followed by a parser call.
            parser = new NodeSerializer(input);

            trailers = new List<PdfCosStream>();
            pages = new List<PdfCosObject>();
            pageObjectNumbers = new List<long>();
        }

        /// <summary>
        /// Builds the decryption handler from the newest trailer's /Encrypt entry and installs it
        /// in the parser. It must run after the trailers are loaded and before objects that need
        /// decryption are read, because objects parsed earlier stay cached in xrefTable as they
        /// were read. Without /Encrypt the handler stays an XmlFile and the parser is not touched.
        /// Throws PdfInvalidDataException when no trailer was read.
        /// </summary>
        internal void DisableEmulator(string password)
        {
            PdfCosDictionary encryptDictionary = null;

            if (trailers.Count == 0)
                throw new PdfInvalidDataException("PDF file does not contain any trailer objects.");

            // The encryption dictionary itself is loaded with this XmlFile handler, before any
            // decryption key exists.
            securityHandler = new XmlFile();

            PdfCosIndirectReference encryptReference = trailers[0]["/Encrypt"] as PdfCosIndirectReference;
            if (encryptReference != null)
            {
                encryptDictionary = SearchOptions(encryptReference, securityHandler) as PdfCosDictionary;
            }
            else
            {
                encryptDictionary = trailers[0]["/Encrypt"] as PdfCosDictionary;
            }

            if (encryptDictionary != null)
            {
                // Indirect values inside the encryption dictionary are replaced by their objects,
                // with stream data loaded, so the handler is built from direct values.
                ResolveReferences(encryptDictionary, false, true);

                byte[] documentId = null;
                // /ID is optional on this path: without it documentId stays null and CopyDevice
                // receives null. Only the first element of the /ID array is used.
                PdfCosArray idArray = trailers[0]["/ID"] as PdfCosArray;
                if (idArray != null)
                    documentId = (idArray[0] as PdfCosString).BinaryValue;

                securityHandler = PdfStandardSecurityHandler.CopyDevice(encryptDictionary, documentId, password);
                // From here on the parser uses the new handler for every object it reads.
                parser.SecurityHandler = securityHandler;
            }
        }

        /// <summary>
        /// Checks a password against the encryption dictionary and returns the check chosen by
        /// mode. Mode 1 calls FreeFunction and mode 2 calls ResolveCommand, both given the
        /// userPassword and ownerPassword arrays produced by SplitBitmap. It returns true when
        /// /Encrypt is absent or direct, when the reference does not resolve to a
        /// PdfCosDictionaryContainer, or when mode is neither 1 nor 2. Unlike DisableEmulator, it
        /// does not change parser.SecurityHandler.
        /// </summary>
        internal bool AttachContext(string password, int mode)
        {
            bool isUserPassword = true;

            securityHandler = new XmlFile();

            PdfCosIndirectReference encryptReference = trailers[0]["/Encrypt"] as PdfCosIndirectReference;

            if (encryptReference != null)
            {
                PdfCosDictionaryContainer encryptDictionary = SearchOptions(encryptReference, securityHandler) as PdfCosDictionaryContainer;
                if (encryptDictionary != null)
                {
                    ResolveReferences(encryptDictionary, false, true);

                    // The first element of the trailer's /ID array supplies the document
                    // identifier passed to SplitBitmap.
                    byte[] documentId = ((trailers[0]["/ID"] as PdfCosArray)[0] as PdfCosString).BinaryValue;

                    byte[] userPassword;
                    byte[] ownerPassword;
                    byte[] permissions;
                    byte[] keyLengthOverride;
                    byte[] encryptMetadata;

                    // SplitBitmap returns the handler and hands back several byte arrays through
                    // out parameters. Only userPassword and ownerPassword are used below.
                    securityHandler = PdfStandardSecurityHandler.SplitBitmap(encryptDictionary, documentId, password, out userPassword, out ownerPassword, out permissions, out keyLengthOverride, out encryptMetadata);
                    switch (mode)
                    {
                        case 1:
                            isUserPassword = (securityHandler as PdfStandardSecurityHandler).FreeFunction(userPassword, ownerPassword);
                            break;
                        case 2:
                            isUserPassword = (securityHandler as PdfStandardSecurityHandler).ResolveCommand(userPassword, ownerPassword);
                            break;
                    }
                }
            }

            return isUserPassword;
        }

        /// <summary>
        /// Loads the catalog named by /Root in trailers[0]. Throws PdfInvalidDataException when the
        /// entry or its object is missing. The catalog is wrapped in an XmlFileLoader that keeps
        /// the root's object number in both NavigateAspect and OriginalObjectNumber.
        /// </summary>
        internal void TestContext()
        {
            PdfCosIndirectReference rootReference = trailers[0][PdfNames.Root] as PdfCosIndirectReference;
            if (rootReference == null)
                throw new PdfInvalidDataException("Root entry is missing in file trailer.");

            PdfCosDictionaryContainer root = SearchOptions(rootReference, securityHandler) as PdfCosDictionaryContainer;

            if (root == null)
                throw new PdfInvalidDataException("Root object is missing in Pdf file.");

            catalog = new XmlFileLoader(root);
            catalog.NavigateAspect = root.NavigateAspect;
            catalog.OriginalObjectNumber = root.NavigateAspect;

            // The wrapper replaces the cached root object. Later SearchOptions calls for the root
            // number therefore return the catalog itself, and changes made through catalog are
            // seen by every later reference lookup.
            xrefTable[(int)root.NavigateAspect].ReferencedObject = catalog;
        }

        /// <summary>
        /// Loads the optional-content properties and makes their default configuration direct,
        /// along with its /ON, /OFF and /Locked arrays. A child reached through a reference is
        /// written back into its parent only when it resolved to the expected type, so a reference
        /// to the wrong kind of object stays in place. When /OCProperties itself is indirect, the
        /// resolved dictionary is kept in ocProperties while the catalog keeps the reference.
        /// </summary>
        internal void ChangeBookmark()
        {
            ocProperties = catalog[PdfNames.OCProperties] as PdfCosDictionary;

            if (ocProperties == null)
            {
                PdfCosIndirectReference ocPropertiesReference = catalog[PdfNames.OCProperties] as PdfCosIndirectReference;
                if (ocPropertiesReference != null)
                    ocProperties = SearchOptions(ocPropertiesReference, securityHandler) as PdfCosDictionary;
            }

            if (ocProperties != null)
            {
                PdfCosDictionary defaultConfig = ocProperties[PdfNames.D] as PdfCosDictionary;

                if (defaultConfig == null)
                {
                    PdfCosIndirectReference defaultConfigReference = ocProperties[PdfNames.D] as PdfCosIndirectReference;
                    if (defaultConfigReference != null)
                    {
                        defaultConfig = SearchOptions(defaultConfigReference, securityHandler) as PdfCosDictionary;
                        if (defaultConfig != null)
                            ocProperties[PdfNames.D] = defaultConfig;
                    }
                }

                if (defaultConfig != null)
                {
                    PdfCosArray onArray = defaultConfig[PdfNames.ON] as PdfCosArray;

                    if (onArray == null)
                    {
                        PdfCosIndirectReference onReference = defaultConfig[PdfNames.ON] as PdfCosIndirectReference;
                        if (onReference != null)
                        {
                            onArray = SearchOptions(onReference, securityHandler) as PdfCosArray;
                            if (onArray != null)
                                defaultConfig[PdfNames.ON] = onArray;
                        }
                    }

                    PdfCosArray offArray = defaultConfig[PdfNames.OFF] as PdfCosArray;

                    if (offArray == null)
                    {
                        PdfCosIndirectReference offReference = defaultConfig[PdfNames.OFF] as PdfCosIndirectReference;
                        if (offReference != null)
                        {
                            offArray = SearchOptions(offReference, securityHandler) as PdfCosArray;
                            if (offArray != null)
                                defaultConfig[PdfNames.OFF] = offArray;
                        }
                    }

                    PdfCosArray lockedArray = defaultConfig[PdfNames.Locked] as PdfCosArray;
                    if (lockedArray == null)
                    {
                        PdfCosIndirectReference lockedReference = defaultConfig[PdfNames.Locked] as PdfCosIndirectReference;
                        if (lockedReference != null)
                        {
                            lockedArray = SearchOptions(lockedReference, securityHandler) as PdfCosArray;
                            if (lockedArray != null)
                                defaultConfig[PdfNames.Locked] = lockedArray;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the interactive form dictionary, then its /DR resources and their /Font
        /// dictionary, and resolves everything under the fonts with stream data. /DR and /Font are
        /// written back as direct objects. A referenced /AcroForm is kept in acroForm while the
        /// catalog keeps the reference.
        /// </summary>
        internal void ReduceEmulator()
        {
            acroForm = catalog[PdfNames.AcroForm] as PdfCosDictionary;

            if (acroForm == null)
            {
                PdfCosIndirectReference acroFormReference = catalog[PdfNames.AcroForm] as PdfCosIndirectReference;
                if (acroFormReference != null)
                    acroForm = SearchOptions(acroFormReference, securityHandler) as PdfCosDictionary;
            }

            if (acroForm != null)
            {
                PdfCosDictionary resources = acroForm[PdfNames.DR] as PdfCosDictionary;

                if (resources == null)
                {
                    PdfCosIndirectReference resourcesReference = acroForm[PdfNames.DR] as PdfCosIndirectReference;
                    if (resourcesReference != null)
                    {
                        resources = SearchOptions(resourcesReference, securityHandler) as PdfCosDictionary;
                        if (resources != null)
                            acroForm[PdfNames.DR] = resources;
                    }
                }


                if (resources != null)
                {
                    PdfCosDictionary fonts = resources[PdfNames.Font] as PdfCosDictionary;

                    if (fonts == null)
                    {
                        PdfCosIndirectReference fontsReference = resources[PdfNames.Font] as PdfCosIndirectReference;
                        if (fontsReference != null)
                        {
                            fonts = SearchOptions(fontsReference, securityHandler) as PdfCosDictionary;

                            if (fonts != null)
                                resources[PdfNames.Font] = fonts;
                        }
                    }

                    if (fonts != null)
                    {
                        // The walk covers the whole font dictionary, so objects referenced from
                        // any font entry, at any depth, are loaded now.
                        ResolveReferences(fonts, false, true);
                    }
                }
            }
        }

        /// <summary>
        /// Only an indirect /Info entry is loaded. A direct dictionary, or a reference that does
        /// not resolve to a PdfCosDictionaryContainer, leaves documentInfo null.
        /// </summary>
        internal void ConnectConfig()
        {
            PdfCosIndirectReference infoReference = trailers[0][PdfNames.Info] as PdfCosIndirectReference;
            if (infoReference != null)
                documentInfo = SearchOptions(infoReference, securityHandler) as PdfCosDictionaryContainer;
        }

        /// <summary>
        /// Rebuilds the page list by walking the page tree. Catalog /Pages must already be a direct
        /// dictionary, which InsertDevice arranges. ResolvePageTree first makes the intermediate
        /// nodes direct, and Clear discards any pages it collected. OpenRegistry then refills pages
        /// and pageObjectNumbers from the leaves and drops kids that cannot be loaded.
        /// </summary>
        internal void DisconnectAction()
        {
            PdfCosDictionary pagesRoot = catalog[PdfNames.Pages] as PdfCosDictionary;

            ResolvePageTree(pagesRoot);
            pages.Clear();
            OpenRegistry(pagesRoot);
        }

        /// <summary>
        /// Loads the page tree root, makes it direct in the catalog and sets pageCount from its
        /// /Count. Throws PdfInvalidDataException when /Pages is not a reference or does not
        /// resolve to a dictionary.
        /// </summary>
        internal PdfCosDictionary InsertDevice()
        {
            PdfCosIndirectReference pagesReference = catalog[PdfNames.Pages] as PdfCosIndirectReference;

            if (pagesReference == null)
                throw new PdfInvalidDataException("Pages entry is missing in document catalog.");

            PdfCosDictionaryContainer pagesRoot = null;

            PdfCosObject pagesObject = SearchOptions(pagesReference, securityHandler);

            if (pagesObject == null || pagesObject.Type != PdfCosObjectType.Dictionary && pagesObject.Type != PdfCosObjectType.Cos)
                throw new PdfInvalidDataException("Pages object is missing in Pdf file.");

            // A plain dictionary is wrapped so that it carries the reference's object number. The
            // xref cache still holds the unwrapped dictionary, so only the catalog sees the
            // wrapper.
            if (pagesObject.Type == PdfCosObjectType.Dictionary)
            {
                pagesRoot = new PdfCosDictionaryContainer(pagesObject as PdfCosDictionary);
                pagesRoot.NavigateAspect = pagesReference.ObjectNumber;
                pagesRoot.OriginalObjectNumber = pagesReference.ObjectNumber;
            }
            else
            {
                pagesRoot = pagesObject as PdfCosDictionaryContainer;
            }

            catalog[PdfNames.Pages] = pagesRoot;

            // An indirect /Count is replaced by its value so the read below sees a number. A
            // missing /Count gives pageCount 0, and every page-index method then throws.
            if (pagesRoot[PdfNames.Count] != null)
            {
                if (pagesRoot[PdfNames.Count].Type == PdfCosObjectType.IndirectReference)
                {
                    PdfCosObject count = SearchOptions(pagesRoot[PdfNames.Count] as PdfCosIndirectReference, securityHandler);
                    pagesRoot[PdfNames.Count] = count;
                }
            }

            pageCount = pagesRoot.AddQueue("/Count", 0);

            return pagesRoot;
        }

        /// <summary>
        /// Makes the intermediate nodes of the page tree direct. A node whose /Count differs from
        /// its number of kids is treated as intermediate: each referenced kid is resolved, stored
        /// in place and walked. When the two numbers match, the kids are taken as pages and
        /// appended to pages as they are, references included, without descending. Example: Count 2
        /// with 2 kids appends both; Count 7 with 3 kids resolves and walks all three.
        /// </summary>
        private void ResolvePageTree(PdfCosDictionary node)
        {
            // /Visited marks a node while it is being walked, so a kid that points back to a node
            // under walk returns at once. JoinDockingPane is called with the same key before
            // leaving.
            if (node["/Visited"] != null)
                return;

            node["/Visited"] = PdfCosNull.OpenMemory;

            PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;
            if (kids == null)
            {
                PdfCosIndirectReference kidsReference = node[PdfNames.Kids] as PdfCosIndirectReference;
                if (kidsReference != null)
                    kids = SearchOptions(kidsReference, securityHandler) as PdfCosArray;
            }

            int count = node.AddQueue("/Count", 0);

            if (kids != null)
            {
                if (kids.Length != count)
                {
                    for (int i = 0; i < kids.Length; i++)
                    {
                        PdfCosIndirectReference kidReference = kids[i] as PdfCosIndirectReference;
                        if (kidReference != null)
                        {
                            PdfCosObject kid = SearchOptions(kidReference, securityHandler);
                            if (kid != null)
                            {
                                kids[i] = kid;

                                ResolvePageTree(kid as PdfCosDictionaryContainer);
                            }
                        }
                    }
                    kids.FreeFunction = false;
                }
                else
                {
                    for (int i = 0; i < kids.Length; i++)
                    {
                        pages.Add(kids[i]);
                    }
                }

            }

            node.JoinDockingPane("/Visited");
            node.FreeFunction = false;
        }

        /// <summary>
        /// Walks the page tree from node and collects leaves in tree order: each leaf goes into
        /// pages and its OriginalObjectNumber into pageObjectNumbers. Any node without a /Kids
        /// array counts as a leaf. Each node's /Parent reference is replaced by the parent object,
        /// which the direct-parent walks in InheritBox and InheritResources then follow.
        /// </summary>
        internal void OpenRegistry(PdfCosDictionary node)
        {
            if (node["/Visited"] != null)
                return;

            node["/Visited"] = PdfCosNull.OpenMemory;

            PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;
            if (kids == null)
            {
                PdfCosIndirectReference kidsReference = node[PdfNames.Kids] as PdfCosIndirectReference;
                if (kidsReference != null)
                    kids = SearchOptions(kidsReference, securityHandler) as PdfCosArray;
            }

            PdfCosIndirectReference parentReference = node[PdfNames.Parent] as PdfCosIndirectReference;
            if (parentReference != null)
                node[PdfNames.Parent] = SearchOptions(parentReference, securityHandler);

            if (kids != null)
            {
                for (int i = 0; i < kids.Length; i++)
                {
                    PdfCosDictionary kid = kids[i] as PdfCosDictionary;
                    if (kid == null)
                    {
                        PdfCosIndirectReference kidReference = kids[i] as PdfCosIndirectReference;
                        if (kidReference != null)
                        {
                            kid = SearchOptions(kidReference, securityHandler) as PdfCosDictionary;
                        }
                    }

                    if (kid != null)
                    {
                        kids[i] = kid;
                        OpenRegistry(kid as PdfCosDictionaryContainer);

                    }
                    else
                    {
                        // A kid that cannot be loaded as a dictionary is removed from /Kids. i
                        // steps back so the kid that moves into this slot is not skipped.
                        kids.RemoveAt(i);
                        i--;

                        // The page counts of this node and of every ancestor reached through
                        // /Parent drop by one to match the removal. Example: a missing leaf under
                        // a node with Count 4, whose parent has Count 10, leaves them at 3 and 9.
                        // A count already at 0 stays 0.
                        PdfCosDictionary ancestor = node;
                        PdfCosDictionary nextAncestor = node;

                        while (ancestor != null)
                        {
                            int count = ancestor.AddQueue(PdfNames.Count, 0);

                            if (count != 0)
                            {
                                count--;
                                ancestor[PdfNames.Count] = new PdfCosNumber(count);
                            }

                            // Parents are followed whether direct or indirect. The loop ends at
                            // the node whose /Parent is absent or cannot be resolved to a
                            // dictionary.
                            nextAncestor = ancestor[PdfNames.Parent] as PdfCosDictionary;
                            if (nextAncestor == null)
                            {
                                PdfCosIndirectReference ancestorReference = ancestor[PdfNames.Parent] as PdfCosIndirectReference;
                                if (ancestorReference != null)
                                {
                                    nextAncestor = SearchOptions(ancestorReference, securityHandler) as PdfCosDictionary;
                                }
                            }

                            ancestor = nextAncestor;
                        }
                    }
                }

                kids.FreeFunction = false;
            }
            else
            {
                pages.Add(node);
                pageObjectNumbers.Add((node as PdfCosDictionaryContainer).OriginalObjectNumber);
            }

            node.JoinDockingPane("/Visited");
            node.FreeFunction = false;
        }

        /// <summary>
        /// Collects page object numbers starting at the direct /Pages root left by InsertDevice.
        /// </summary>
        internal void IncreaseConnection()
        {
            PdfCosDictionary pagesRoot = catalog[PdfNames.Pages] as PdfCosDictionary;

            CollectPageNumbers(pagesRoot);
        }

        /// <summary>
        /// Resolves the node's kids in place and hands each one to OpenRegistry, so both pages and
        /// pageObjectNumbers grow for every leaf below. Kids that fail to load are skipped here
        /// without changing any /Count. When node itself has no /Kids, only its object number is
        /// recorded. Neither list is cleared first.
        /// </summary>
        private void CollectPageNumbers(PdfCosDictionary node)
        {
            if (node["/Visited"] != null)
                return;

            node["/Visited"] = PdfCosNull.OpenMemory;

            PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;
            if (kids == null)
            {
                PdfCosIndirectReference kidsReference = node[PdfNames.Kids] as PdfCosIndirectReference;
                if (kidsReference != null)
                    kids = SearchOptions(kidsReference, securityHandler) as PdfCosArray;
            }

            if (kids != null)
            {
                for (int i = 0; i < kids.Length; i++)
                {
                    PdfCosDictionary kid = kids[i] as PdfCosDictionary;
                    if (kid == null)
                    {
                        PdfCosIndirectReference kidReference = kids[i] as PdfCosIndirectReference;
                        if (kidReference != null)
                        {
                            kid = SearchOptions(kidReference, securityHandler) as PdfCosDictionary;
                        }
                    }

                    if (kid != null)
                    {
                        kids[i] = kid;
                        OpenRegistry(kid as PdfCosDictionaryContainer);
                    }
                }

                kids.FreeFunction = false;
            }
            else
            {
                pageObjectNumbers.Add((node as PdfCosDictionaryContainer).OriginalObjectNumber);
            }

            node.JoinDockingPane("/Visited");
            node.FreeFunction = false;
        }

        /// <summary>
        /// Loads every object in the xref table that is not loaded yet, in object-number order. 'n'
        /// entries are parsed from their file offset; 'o' entries unpack their whole object stream;
        /// 'f' entries become PdfCosNull.OpenMemory. Objects already loaded, including those filled
        /// in earlier from an object stream, are left alone.
        /// </summary>
        internal void OpenDirectory()
        {
            for (int index = 0; index < xrefTable.Length; index++)
            {
                if (xrefTable[index] != null && xrefTable[index].ReferencedObject == null)
                {
                    switch (xrefTable[index].Type)
                    {
                        case 'n':
                            input.Seek(xrefTable[index].Offset, SeekOrigin.Begin);
                            xrefTable[index].ReferencedObject = parser.ParseIndirectObject(buffer, true);

                            PdfCosStream stream = xrefTable[index].ReferencedObject as PdfCosStream;
                            // Stream data is read here only when the parsed stream has a data
                            // offset, holds no data yet and has an indirect /Length.
                            if (stream != null && stream.DataOffset > 0 && stream.InternalStream == null)
                            {
                                PdfCosIndirectReference lengthReference = stream[PdfNames.Length] as PdfCosIndirectReference;
                                if (lengthReference != null)
                                {
                                    PdfCosNumber length = SearchOptions(lengthReference, securityHandler) as PdfCosNumber;

                                    // When /Length does not resolve to a number, a length is
                                    // derived from /Width and /Height at three bytes per
                                    // width-height position. For example, 100 by 50 gives 15000.
                                    // Missing keys give 0 and so an empty read.
                                    if (length == null)
                                    {
                                        int width = (int)stream.AddQueue(PdfNames.Width, 0);
                                        int height = (int)stream.AddQueue(PdfNames.Height, 0);
                                        length = new PdfCosNumber(width * height * 3);
                                    }

                                    if (length != null)
                                    {
                                        // Resolving the length object may have moved the shared
                                        // input, so the data start is sought again before reading.
                                        input.Seek(stream.DataOffset, SeekOrigin.Begin);
                                        int streamLength = (int)length.Value;
                                        stream.InternalStream = parser.ReadStreamData(streamLength, (int)stream.NavigateAspect, (int)stream.UnregisterXmlFile, securityHandler, buffer);
                                    }
                                }
                            }
                            break;
                        case 'o':
                            // For 'o' entries the Offset field holds the number of the object
                            // stream, so it becomes a reference with generation 0.
                            PdfCosIndirectReference streamReference = new PdfCosIndirectReference((int)xrefTable[index].Offset, 0);
                            PdfCosStream objectStream = SearchOptions(streamReference, securityHandler) as PdfCosStream;

                            if (objectStream != null)
                                ExtractObjectStream(objectStream, index);

                            break;
                        case 'f':
                            xrefTable[index].ReferencedObject = PdfCosNull.OpenMemory;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Loads every pending object like OpenDirectory, but copes with streams whose length
        /// cannot be trusted. Parsed streams that have a data offset but missing or empty data are
        /// set aside in pendingStreams, keyed by object number. They are read only after all
        /// objects are loaded, so a /Length held in another object can be found. Object streams are
        /// filled and unpacked right away.
        /// </summary>
        internal void SearchFile()
        {
            Dictionary<int, PdfCosStream> pendingStreams = new Dictionary<int, PdfCosStream>();

            for (int objectNumber = 0; objectNumber < xrefTable.Length; objectNumber++)
            {

                if (xrefTable[objectNumber] != null && xrefTable[objectNumber].ReferencedObject == null)
                {
                    switch (xrefTable[objectNumber].Type)
                    {
                        case 'n':
                            {
                                input.Seek(xrefTable[objectNumber].Offset, SeekOrigin.Begin);
                                xrefTable[objectNumber].ReferencedObject = parser.ParseIndirectObject(buffer, true);

                                PdfCosStream stream = xrefTable[objectNumber].ReferencedObject as PdfCosStream;
                                if (stream != null)
                                {
                                    if (stream.DataOffset > 0
                                        && (stream.InternalStream == null || stream.InternalStream.Length == 0)
                                        )
                                        pendingStreams[objectNumber] = stream;
                                }

                                break;
                            }

                        case 'o':
                            {
                                PdfCosIndirectReference streamReference = new PdfCosIndirectReference((int)xrefTable[objectNumber].Offset, 0);
                                PdfCosStream objectStream = SearchOptions(streamReference, securityHandler) as PdfCosStream;

                                // An object stream that cannot be loaded moves the loop on to the
                                // next entry, leaving this one unloaded.
                                if (objectStream == null) continue;

                                if (objectStream.InternalStream == null)
                                {
                                    PdfCosIndirectReference lengthReference = objectStream[PdfNames.Length] as PdfCosIndirectReference;
                                    if (lengthReference != null)
                                    {
                                        PdfCosNumber length = SearchOptions(lengthReference, securityHandler) as PdfCosNumber;
                                        if (length != null)
                                        {
                                            input.Seek(objectStream.DataOffset, SeekOrigin.Begin);
                                            int streamLength = (int)length.Value;
                                            objectStream.InternalStream = parser.ReadStreamData(streamLength, (int)objectStream.NavigateAspect, (int)objectStream.UnregisterXmlFile, securityHandler, buffer);
                                            // Once its data is read here, the object stream is
                                            // dropped from the deferred pass below.
                                            pendingStreams.Remove((int)objectStream.OriginalObjectNumber);
                                        }
                                    }
                                }

                                if (objectStream.InternalStream != null)
                                    ExtractObjectStream(objectStream, objectNumber);

                                break;
                            }
                        case 'f':
                            xrefTable[objectNumber].ReferencedObject = PdfCosNull.OpenMemory;
                            break;
                        default:
                            break;
                    }
                }
            }

            // Second pass over the set-aside streams. The length comes from /Length, direct or
            // indirect, or is 0 when neither gives a number.
            if (pendingStreams.Count > 0)
            {
                long[] offsets = GetSortedOffsets();

                foreach (KeyValuePair<int, PdfCosStream> entry in pendingStreams)
                {
                    PdfCosStream stream = entry.Value;

                    string subtype = stream.EnableReference("/Subtype", "");

                    PdfCosNumber length = null;

                    PdfCosIndirectReference lengthReference = stream[PdfNames.Length] as PdfCosIndirectReference;
                    if (lengthReference != null)
                    {
                        length = SearchOptions(lengthReference, securityHandler) as PdfCosNumber;
                    }
                    else
                    {
                        length = stream[PdfNames.Length] as PdfCosNumber;
                    }

                    if (length == null)
                        length = new PdfCosNumber(0);

                    bool lengthFromOffsets = false;

                    input.Seek(stream.DataOffset, SeekOrigin.Begin);
                    int streamLength = (int)length.Value;

                    // With no usable length, the data is taken to run up to the next larger offset
                    // among all xref entries, or to the end of the file when none is larger.
                    // Example: an object at 500 whose data starts at 560, with the next offset at
                    // 900, gives 340 bytes. If the object's own offset is not in the list, the
                    // length stays 0.
                    if (streamLength == 0)
                    {
                        long offset = (long)xrefTable[entry.Key].Offset;
                        int index = Array.IndexOf(offsets, offset);
                        if (index != -1)
                        {
                            // Equal offsets are stepped over, so the bound is the first strictly
                            // larger one.
                            for (; index < offsets.Length; index++)
                            {
                                if (offsets[index] != offset) break;
                            }
                            if (index == offsets.Length)
                            {
                                streamLength = (int)(parser.Stream.Length - stream.DataOffset);
                            }
                            else
                            {
                                streamLength = (int)(offsets[index] - stream.DataOffset);
                            }

                            lengthFromOffsets = true;
                        }
                    }

                    if (streamLength > 0)
                    {
                        // An inferred length reaches into the keywords that follow the data. So
                        // the data is read with a fresh XmlFile handler and trimmed before any
                        // decryption. Images and streams with a stated length are read directly
                        // with the document handler.
                        if (subtype != "/Image" && lengthFromOffsets == true)
                        {

                            stream.InternalStream = parser.ReadStreamData(streamLength, (int)stream.NavigateAspect, (int)stream.UnregisterXmlFile, new XmlFile(), buffer);

                            byte[] endstreamSignature = new byte[] { (byte)'e', (byte)'n', (byte)'d', (byte)'s', (byte)'t', (byte)'r', (byte)'e', (byte)'a', (byte)'m' };
                            byte[] tail = new byte[endstreamSignature.Length];

                            if (stream.InternalStream.Length > endstreamSignature.Length)
                            {
                                // Searches backwards from the end for endstream and cuts the data
                                // where it starts. Position 0 is not tested. When nothing matches,
                                // data of 20 bytes or less is emptied and longer data is kept
                                // whole. Data no longer than the keyword is emptied.
                                long position = stream.InternalStream.Length - endstreamSignature.Length;
                                for (; position > 0; position--)
                                {
                                    stream.InternalStream.Position = position;
                                    stream.InternalStream.Read(tail, 0, tail.Length);

                                    if (FormInvoker.BytesEqual(endstreamSignature, 0, tail, 0, endstreamSignature.Length))
                                        break;
                                }
                                if (position > 0)
                                {
                                    stream.InternalStream.SetLength(position);
                                }
                                else
                                {
                                    if (stream.InternalStream.Length <= 20)
                                        stream.InternalStream.SetLength(0);
                                }
                            }
                            else
                            {
                                stream.InternalStream.SetLength(0);
                            }

                            // Decryption runs only after trimming, and only when a handler other
                            // than XmlFile is active and data remains.
                            if (stream.InternalStream.Length > 0 && !(securityHandler is XmlFile))
                            {
                                stream.InternalStream = securityHandler.SearchControl(stream.InternalStream, (int)stream.NavigateAspect, (int)stream.UnregisterXmlFile) as PdfStream;
                            }
                        }
                        else
                        {
                            stream.InternalStream = parser.ReadStreamData(streamLength, (int)stream.NavigateAspect, (int)stream.UnregisterXmlFile, securityHandler, buffer);
                        }
                    }
                    else
                    {
                        // A stream with zero or negative length gets an empty PdfBlockStream
                        // rather than staying unloaded.
                        stream.InternalStream = new PdfBlockStream();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the Offset of every xref entry, one slot per object number, sorted ascending.
        /// Null entries contribute 0, so the array starts with a run of zeros whenever the table
        /// has gaps.
        /// </summary>
        private long[] GetSortedOffsets()
        {
            long[] offsets = new long[xrefTable.Length];

            for (int i = 0; i < xrefTable.Length; i++)
            {
                if (xrefTable[i] != null)
                {
                    offsets[i] = xrefTable[i].Offset;
                }
            }
            Array.Sort(offsets);

            return offsets;
        }

        /// <summary>
        /// Makes one catalog entry direct. key is looked up in the catalog first and, when absent
        /// there, in the /Names dictionary, which is then written back into the catalog. A
        /// referenced value is resolved and stored in whichever dictionary held it; dictionaries
        /// and arrays are then resolved to full depth with stream data. Nothing happens when
        /// neither place has the key.
        /// </summary>
        internal void SortControl(string key)
        {
            PdfCosDictionary container = catalog;
            PdfCosObject value = container[key];
            if (value == null)
            {
                PdfCosDictionary names = container[PdfNames.Names] as PdfCosDictionary;
                if (names == null)
                {
                    PdfCosIndirectReference namesReference = catalog[PdfNames.Names] as PdfCosIndirectReference;
                    if (namesReference != null)
                    {
                        names = SearchOptions(namesReference, securityHandler) as PdfCosDictionary;
                        if (names != null)
                            catalog[PdfNames.Names] = names;
                    }
                }
                if (names != null)
                {
                    container = names;
                    value = container[key];
                }
            }

            if (value != null && value.Type == PdfCosObjectType.IndirectReference)
            {
                value = SearchOptions(value as PdfCosIndirectReference, securityHandler);
            }

            if (value != null)
            {
                container[key] = value;
                if (value.Type == PdfCosObjectType.Cos || value.Type == PdfCosObjectType.Dictionary || value.Type == PdfCosObjectType.Array)
                {
                    ResolveReferences(value, false, true);
                }
            }
        }

        /// <summary>
        /// Loads the outline tree and returns it, or null when the catalog has none. The page tree
        /// nodes are made direct first. The full-depth resolve leaves references to /Page and
        /// /Pages containers in place, so outline destinations point at pages without pulling in
        /// the page tree. A referenced /Outlines is returned but not written back into the catalog.
        /// </summary>
        internal PdfCosDictionary FormatDrive()
        {
            ResolvePageTree(catalog[PdfNames.Pages] as PdfCosDictionary);

            PdfCosDictionary outlines = catalog[PdfNames.Outlines] as PdfCosDictionary;
            if (outlines == null)
            {
                PdfCosIndirectReference outlinesReference = catalog[PdfNames.Outlines] as PdfCosIndirectReference;
                if (outlinesReference != null)
                    outlines = SearchOptions(outlinesReference, securityHandler) as PdfCosDictionary;
            }

            if (outlines != null)
            {
                ResolveReferences(outlines, true, true);
            }

            return outlines;
        }

        /// <summary>
        /// Loads the document-level /JavaScript tree from /Names and resolves it to full depth,
        /// storing /Names and /JavaScript as direct objects in their parents. When either
        /// dictionary is absent, nothing changes.
        /// </summary>
        internal void BuildView()
        {
            PdfCosDictionary names = catalog[PdfNames.Names] as PdfCosDictionary;
            if (names == null)
            {
                PdfCosIndirectReference namesReference = catalog[PdfNames.Names] as PdfCosIndirectReference;
                if (namesReference != null)
                {
                    names = SearchOptions(namesReference, securityHandler) as PdfCosDictionary;
                    if (names != null)
                        catalog[PdfNames.Names] = names;
                }
            }


            if (names != null)
            {
                PdfCosDictionary javaScript = names[PdfNames.JavaScript] as PdfCosDictionary;
                if (javaScript == null)
                {
                    PdfCosIndirectReference javaScriptReference = names[PdfNames.JavaScript] as PdfCosIndirectReference;
                    if (javaScriptReference != null)
                    {
                        javaScript = SearchOptions(javaScriptReference, securityHandler) as PdfCosDictionary;
                    }
                }

                if (javaScript != null)
                {
                    names[PdfNames.JavaScript] = javaScript;

                    ResolveReferences(javaScript, true, true);
                }
            }
        }

        /// <summary>
        /// Same pattern for /EmbeddedFiles. loadStreams decides whether the data of streams reached
        /// in the tree is read now or left deferred for a later SearchOptions call.
        /// </summary>
        internal void AddSymbol(bool loadStreams)
        {
            PdfCosDictionary names = catalog[PdfNames.Names] as PdfCosDictionary;
            if (names == null)
            {
                PdfCosIndirectReference namesReference = catalog[PdfNames.Names] as PdfCosIndirectReference;
                if (namesReference != null)
                {
                    names = SearchOptions(namesReference, securityHandler) as PdfCosDictionary;
                    if (names != null)
                        catalog[PdfNames.Names] = names;
                }
            }

            if (names != null)
            {
                PdfCosDictionary embeddedFiles = names[PdfNames.EmbeddedFiles] as PdfCosDictionary;
                if (embeddedFiles == null)
                {
                    PdfCosIndirectReference embeddedFilesReference = names[PdfNames.EmbeddedFiles] as PdfCosIndirectReference;
                    if (embeddedFilesReference != null)
                    {
                        embeddedFiles = SearchOptions(embeddedFilesReference, securityHandler) as PdfCosDictionary;
                    }
                }

                if (embeddedFiles != null)
                {
                    names[PdfNames.EmbeddedFiles] = embeddedFiles;

                    ResolveReferences(embeddedFiles, true, loadStreams);
                }
            }
        }

        /// <summary>
        /// Same pattern for the named destinations in /Dests, resolved with stream data and with
        /// containers made direct.
        /// </summary>
        internal void ClearMenu()
        {
            PdfCosDictionary names = catalog[PdfNames.Names] as PdfCosDictionary;
            if (names == null)
            {
                PdfCosIndirectReference namesReference = catalog[PdfNames.Names] as PdfCosIndirectReference;
                if (namesReference != null)
                {
                    names = SearchOptions(namesReference, securityHandler) as PdfCosDictionary;
                    if (names != null)
                        catalog[PdfNames.Names] = names;
                }
            }

            if (names != null)
            {
                PdfCosDictionary dests = names[PdfNames.Dests] as PdfCosDictionary;
                if (dests == null)
                {
                    PdfCosIndirectReference destsReference = names[PdfNames.Dests] as PdfCosIndirectReference;
                    if (destsReference != null)
                    {
                        dests = SearchOptions(destsReference, securityHandler) as PdfCosDictionary;
                    }
                }

                if (dests != null)
                {
                    names[PdfNames.Dests] = dests;
                    ResolveReferences(dests, true, true);
                }
            }
        }

        /// <summary>
        /// Finds a page by zero-based index and resolves its entries one level deep. /Annots is
        /// resolved fully when loadAnnotations is set and /Contents when loadContents is set.
        /// /Resources is resolved together with six of its sub-dictionaries, and every other
        /// indirect value is resolved too. Throws ArgumentOutOfRangeException outside
        /// 0..pageCount-1.
        /// </summary>
        internal PdfCosDictionary InsertMemory(int pageIndex, bool loadAnnotations, bool loadContents)
        {
            if (pageIndex < 0 || pageIndex >= pageCount)
                throw new ArgumentOutOfRangeException("pageNumber");

            PdfCosDictionary page = AllocateStream(pageIndex);

            foreach (string key in page.Keys)
            {
                switch (key)
                {
                    case "/Annots":
                        if (loadAnnotations)
                            ResolveReferences(page[PdfNames.Annots], false, true);
                        break;
                    case "/Contents":
                        if (loadContents)
                        {
                            PdfCosObject contents = page[PdfNames.Contents];
                            // Referenced content is rewritten so the page holds an array. A
                            // container result keeps the reference inside a new one-element array;
                            // an array result replaces the reference.
                            if (contents.Type == PdfCosObjectType.IndirectReference)
                            {
                                PdfCosIndirectReference contentsReference = contents as PdfCosIndirectReference;
                                long objNumContents = contentsReference.ObjectNumber;
                                contents = SearchOptions(contentsReference, securityHandler);

                                if (contents.Type == PdfCosObjectType.Cos)
                                {
                                    // Clearing the cached object means the next lookup of this
                                    // number parses it from the file again instead of returning
                                    // the instance loaded here.
                                    xrefTable[(int)objNumContents].ReferencedObject = null;
                                    PdfCosArray contentsArray = new PdfCosArray();
                                    contentsArray.Add(contentsReference);
                                    page[PdfNames.Contents] = contentsArray;
                                }
                                else if (contents.Type == PdfCosObjectType.Array)
                                {
                                    xrefTable[(int)objNumContents].ReferencedObject = null;

                                    page[PdfNames.Contents] = contents;
                                }
                            }
                        }

                        break;
                    case "/Resources":
                        PdfCosObject resources = page[PdfNames.Resources];
                        if (resources.Type == PdfCosObjectType.IndirectReference)
                            resources = SearchOptions(resources as PdfCosIndirectReference, securityHandler);

                        if (resources != null)
                        {
                            page[PdfNames.Resources] = resources;

                            PdfCosDictionary resourcesDictionary = resources as PdfCosDictionary;

                            // Only these six resource categories are resolved, and only one level
                            // deep; the entries inside them stay as they were.
                            PdfCosIndirectReference fontReference = resourcesDictionary[PdfNames.Font] as PdfCosIndirectReference;
                            if (fontReference != null)
                                resourcesDictionary[PdfNames.Font] = SearchOptions(fontReference, securityHandler);

                            PdfCosIndirectReference xObjectReference = resourcesDictionary[PdfNames.XObject] as PdfCosIndirectReference;
                            if (xObjectReference != null)
                                resourcesDictionary[PdfNames.XObject] = SearchOptions(xObjectReference, securityHandler);

                            PdfCosIndirectReference colorSpaceReference = resourcesDictionary[PdfNames.ColorSpace] as PdfCosIndirectReference;
                            if (colorSpaceReference != null)
                                resourcesDictionary[PdfNames.ColorSpace] = SearchOptions(colorSpaceReference, securityHandler);

                            PdfCosIndirectReference patternReference = resourcesDictionary[PdfNames.Pattern] as PdfCosIndirectReference;
                            if (patternReference != null)
                                resourcesDictionary[PdfNames.Pattern] = SearchOptions(patternReference, securityHandler);

                            PdfCosIndirectReference shadingReference = resourcesDictionary[PdfNames.Shading] as PdfCosIndirectReference;
                            if (shadingReference != null)
                                resourcesDictionary[PdfNames.Shading] = SearchOptions(shadingReference, securityHandler);

                            PdfCosIndirectReference propertiesReference = resourcesDictionary[PdfNames.Properties] as PdfCosIndirectReference;
                            if (propertiesReference != null)
                                resourcesDictionary[PdfNames.Properties] = SearchOptions(propertiesReference, securityHandler);

                            resourcesDictionary.FreeFunction = false;
                        }

                        break;
                    default:
                        // Any other indirect value, such as /Parent, is replaced by its object
                        // without descending further.
                        PdfCosObject value = page[key];
                        if (value.Type == PdfCosObjectType.IndirectReference)
                        {
                            value = SearchOptions(value as PdfCosIndirectReference, securityHandler);
                            page[key] = value;
                        }
                        break;
                }
            }

            page.FreeFunction = false;

            return page;
        }

        /// <summary>
        /// Returns the pages at the given indices with inherited /Resources, boxes and /Rotate
        /// written onto each. A page comes from the pages list when its index falls within it,
        /// otherwise from the page tree. With copyPages, each page is copied by
        /// MethodScope.CopyPageForEditing and resolved to full depth with containers made direct.
        /// </summary>
        internal PdfCosDictionary[] CheckNetwork(int[] pageIndices, bool copyPages, bool shareXref)
        {
            PdfXrefEntry[] savedXref = xrefTable;

            // When copying without sharing, lookups run against a copy of every xref entry, so
            // objects loaded while resolving the copies are cached there. savedXref is put back
            // before returning.
            if (copyPages && !shareXref)
            {
                PdfXrefEntry[] xrefCopy = new PdfXrefEntry[xrefTable.Length];
                for (int i = 0; i < xrefCopy.Length; i++)
                {
                    if (xrefTable[i] != null)
                    {
                        xrefCopy[i] = new PdfXrefEntry(xrefTable[i]);
                    }
                }

                xrefTable = xrefCopy;
            }

            PdfCosDictionary[] result = new PdfCosDictionary[pageIndices.Length];
            for (int i = 0; i < pageIndices.Length; i++)
            {
                PdfCosDictionary page = null;

                // Indices beyond the pages list fall back to AllocateStream, which throws outside
                // 0..pageCount-1.
                if (pageIndices[i] < pages.Count)
                    page = pages[pageIndices[i]] as PdfCosDictionary;

                if (page == null)
                {
                    page = AllocateStream(pageIndices[i]);
                }

                InheritResources(page);

                if (copyPages)
                {
                    // OriginalObjectNumber is read before copying and set on the copy afterwards,
                    // so the copy still carries the source page's number.
                    long originalObjectNumber = (page as PdfCosDictionaryContainer).OriginalObjectNumber;
                    page = MethodScope.CopyPageForEditing(page);
                    (page as PdfCosDictionaryContainer).OriginalObjectNumber = originalObjectNumber;

                    ResolveReferences(page, true, true);

                    // A new array holds the same annotation objects, so adding or removing
                    // annotations on the copy leaves the source page's array unchanged.
                    PdfCosArray annotations = page[PdfNames.Annots] as PdfCosArray;
                    if (annotations != null)
                    {
                        PdfCosArray annotationsCopy = new PdfCosArray();
                        for (int j = 0; j < annotations.Length; j++)
                        {
                            annotationsCopy.Add(annotations[j]);
                        }

                        page[PdfNames.Annots] = annotationsCopy;
                    }
                }

                // Inheritance is applied after any copy, so inherited boxes land on the returned
                // dictionary.
                InheritBox(page, PdfNames.MediaBox);
                InheritBox(page, PdfNames.CropBox);
                InheritBox(page, PdfNames.TrimBox);
                InheritBox(page, PdfNames.BleedBox);
                InheritBox(page, PdfNames.ArtBox);

                InheritRotate(page);

                result[i] = page;
            }

            xrefTable = savedXref;

            return result;
        }

        /// <summary>
        /// Copies a box array from the nearest ancestor when the page lacks it. With an indirect
        /// /Parent, the chain is followed through cached xref entries only; it stops at the first
        /// entry that is not loaded or not a dictionary, and only a direct array counts. With a
        /// direct /Parent, the chain is followed through direct parents, and a referenced box is
        /// loaded and cached. Example: a page without /CropBox under a node holding [0 0 612 792]
        /// receives that array.
        /// </summary>
        private void InheritBox(PdfCosDictionary page, PdfCosName boxName)
        {

            if (page[boxName] == null)
            {
                PdfCosArray box = null;

                if (page[PdfNames.Parent] != null)
                {
                    PdfCosIndirectReference parentReference = page[PdfNames.Parent] as PdfCosIndirectReference;

                    while (parentReference != null)
                    {
                        PdfXrefEntry entry = xrefTable[(int)parentReference.ObjectNumber];
                        if (entry == null)
                            break;

                        PdfCosDictionary parent = entry.ReferencedObject as PdfCosDictionary;
                        if (parent == null)
                            break;

                        box = parent[boxName] as PdfCosArray;

                        if (box != null)
                            break;

                        parentReference = parent[PdfNames.Parent] as PdfCosIndirectReference;
                    }

                    // Only one of the two walks does any work for a given page, because /Parent is
                    // either a reference or a dictionary. The walk not taken leaves box untouched.
                    PdfCosDictionary parentDictionary = page[PdfNames.Parent] as PdfCosDictionary;

                    while (parentDictionary != null)
                    {
                        box = parentDictionary[boxName] as PdfCosArray;

                        if (box == null)
                        {
                            PdfCosIndirectReference boxReference = parentDictionary[boxName] as PdfCosIndirectReference;
                            if (boxReference != null)
                            {
                                PdfXrefEntry boxEntry = xrefTable[(int)boxReference.ObjectNumber];
                                if (boxEntry == null)
                                    break;

                                if (boxEntry.ReferencedObject == null)
                                    boxEntry.ReferencedObject = SearchOptions(boxReference, securityHandler) as PdfCosArray;

                                box = boxEntry.ReferencedObject as PdfCosArray;
                            }
                        }

                        if (box != null)
                            break;

                        parentDictionary = parentDictionary[PdfNames.Parent] as PdfCosDictionary;
                    }
                }

                if (box != null)
                {
                    page[boxName] = box;
                }
            }
        }

        /// <summary>
        /// Uses the same two walks as InheritBox for /Rotate and takes the nearest ancestor's
        /// number.
        /// </summary>
        private void InheritRotate(PdfCosDictionary page)
        {
            if (page[PdfNames.Rotate] == null)
            {
                PdfCosNumber rotate = null;

                if (page[PdfNames.Parent] != null)
                {
                    PdfCosIndirectReference parentReference = page[PdfNames.Parent] as PdfCosIndirectReference;

                    while (parentReference != null)
                    {
                        PdfXrefEntry entry = xrefTable[(int)parentReference.ObjectNumber];
                        if (entry == null)
                            break;

                        PdfCosDictionary parent = entry.ReferencedObject as PdfCosDictionary;
                        if (parent == null)
                            break;

                        rotate = parent[PdfNames.Rotate] as PdfCosNumber;

                        if (rotate != null)
                            break;

                        parentReference = parent[PdfNames.Parent] as PdfCosIndirectReference;
                    }

                    PdfCosDictionary parentDictionary = page[PdfNames.Parent] as PdfCosDictionary;

                    while (parentDictionary != null)
                    {
                        rotate = parentDictionary[PdfNames.Rotate] as PdfCosNumber;

                        if (rotate == null)
                        {
                            PdfCosIndirectReference rotateReference = parentDictionary[PdfNames.Rotate] as PdfCosIndirectReference;
                            if (rotateReference != null)
                            {
                                PdfXrefEntry rotateEntry = xrefTable[(int)rotateReference.ObjectNumber];
                                if (rotateEntry == null)
                                    break;

                                if (rotateEntry.ReferencedObject == null)
                                    rotateEntry.ReferencedObject = SearchOptions(rotateReference, securityHandler) as PdfCosArray; //yes PdfCosArray

                                rotate = rotateEntry.ReferencedObject as PdfCosNumber;
                            }
                        }

                        if (rotate != null)
                            break;

                        parentDictionary = parentDictionary[PdfNames.Parent] as PdfCosDictionary;
                    }
                }

                if (rotate != null)
                {
                    page[PdfNames.Rotate] = rotate;
                }
            }
        }

        /// <summary>
        /// Gives the page the merge of its own /Resources and the nearest ancestor's, found by the
        /// same two walks as InheritBox. A referenced own dictionary is loaded and cached, and its
        /// /Type entry is set to null. When both exist and differ, RegistrySite.MergeResources
        /// combines them. When the page has none, the inherited dictionary is used. When no
        /// ancestor has one, nothing is written and the page keeps its own entry.
        /// </summary>
        private void InheritResources(PdfCosDictionary page)
        {
            PdfCosDictionary inherited = null;

            if (page[PdfNames.Parent] != null)
            {
                PdfCosIndirectReference parentReference = page[PdfNames.Parent] as PdfCosIndirectReference;

                while (parentReference != null)
                {
                    PdfXrefEntry entry = xrefTable[(int)parentReference.ObjectNumber];
                    if (entry == null)
                        break;

                    PdfCosDictionary parent = entry.ReferencedObject as PdfCosDictionary;
                    if (parent == null)
                        break;

                    inherited = parent[PdfNames.Resources] as PdfCosDictionary;

                    if (inherited != null)
                        break;

                    parentReference = parent[PdfNames.Parent] as PdfCosIndirectReference;
                }

                PdfCosDictionary parentDictionary = page[PdfNames.Parent] as PdfCosDictionary;

                while (parentDictionary != null)
                {
                    inherited = parentDictionary[PdfNames.Resources] as PdfCosDictionary;

                    if (inherited == null)
                    {
                        PdfCosIndirectReference inheritedReference = parentDictionary[PdfNames.Resources] as PdfCosIndirectReference;
                        if (inheritedReference != null)
                        {
                            PdfXrefEntry inheritedEntry = xrefTable[(int)inheritedReference.ObjectNumber];
                            if (inheritedEntry != null)
                            {
                                if (inheritedEntry.ReferencedObject == null)
                                    inheritedEntry.ReferencedObject = SearchOptions(inheritedReference, securityHandler);

                                inherited = inheritedEntry.ReferencedObject as PdfCosDictionary;
                            }
                        }
                    }

                    if (inherited != null)
                        break;

                    parentDictionary = parentDictionary[PdfNames.Parent] as PdfCosDictionary;
                }
            }

            PdfCosDictionary resources = page[PdfNames.Resources] as PdfCosDictionary;
            if (resources == null)
            {
                PdfCosIndirectReference resourcesReference = page[PdfNames.Resources] as PdfCosIndirectReference;
                if (resourcesReference != null)
                {
                    PdfXrefEntry resourcesEntry = xrefTable[(int)resourcesReference.ObjectNumber];
                    if (resourcesEntry != null)
                    {
                        if (resourcesEntry.ReferencedObject == null)
                            resourcesEntry.ReferencedObject = SearchOptions(resourcesReference, securityHandler);

                        resources = resourcesEntry.ReferencedObject as PdfCosDictionary;
                        if (resources != null)
                            resources[PdfNames.Type] = null;
                    }
                }
            }

            if (resources != null && inherited != null)
            {
                if (resources != inherited)
                {
                    resources = RegistrySite.MergeResources(resources, inherited);
                }
            }
            else
            {
                resources = inherited;
            }

            if (resources != null)
            {
                // A container result is turned into a plain PdfCosDictionary built from its
                // RegisterView before being stored on the page.
                if (resources.Type == PdfCosObjectType.Cos)
                    resources = new PdfCosDictionary(resources.RegisterView);

                page[PdfNames.Resources] = resources;
            }
        }

        /// <summary>
        /// Builds a separate dictionary for one page, holding only /MediaBox, /CropBox, /Rotate,
        /// /Contents, /Resources, /Group and /Annots, taken after inheritance has been applied to
        /// the page. The result is resolved to full depth with containers made direct. It gets its
        /// own /Annots array, so the page's array is not shared. Throws ArgumentOutOfRangeException
        /// outside 0..pageCount-1.
        /// </summary>
        internal PdfCosDictionary UnregisterOutline(int pageIndex)
        {
            if (pageIndex < 0 || pageIndex >= pageCount)
                throw new ArgumentOutOfRangeException("pageNumber");

            PdfCosDictionary page = AllocateStream(pageIndex);

            InheritResources(page);

            InheritBox(page, PdfNames.MediaBox);
            InheritBox(page, PdfNames.CropBox);

            InheritRotate(page);

            PdfCosDictionary result = new PdfCosDictionary();

            result[PdfNames.MediaBox] = page[PdfNames.MediaBox];
            result[PdfNames.CropBox] = page[PdfNames.CropBox];
            result[PdfNames.Rotate] = page[PdfNames.Rotate];
            result[PdfNames.Contents] = page[PdfNames.Contents];
            result[PdfNames.Resources] = page[PdfNames.Resources];
            result[PdfNames.Group] = page[PdfNames.Group];
            result[PdfNames.Annots] = page[PdfNames.Annots];

            ResolveReferences(result, true, true);

            InheritBox(result, PdfNames.MediaBox);
            InheritBox(result, PdfNames.CropBox);

            PdfCosArray annotations = result[PdfNames.Annots] as PdfCosArray;
            if (annotations != null)
            {
                PdfCosArray annotationsCopy = new PdfCosArray();
                for (int i = 0; i < annotations.Length; i++)
                {
                    annotationsCopy.Add(annotations[i]);
                }

                result[PdfNames.Annots] = annotationsCopy;
            }

            return result;
        }

        internal NodeSerializer Parser
        {
            get
            {
                return parser;
            }
        }
        /// <summary>
        /// The handler currently used for lookups. The parser shares it only after DisableEmulator
        /// has found an encryption dictionary.
        /// </summary>
        internal PdfSecurityHandler PublishView
        {
            get
            {
                return securityHandler;
            }
        }
        internal string Version
        {
            get
            {
                return version;
            }
        }
        internal long StartXref
        {
            get
            {
                return startXref;
            }
        }
        internal bool IsXrefStream
        {
            get
            {
                return isXrefStream;
            }
        }
        internal XmlFileLoader Catalog
        {
            get
            {
                return catalog;
            }
        }
        internal PdfCosDictionary OCProperties
        {
            get
            {
                return ocProperties;
            }
        }
        internal PdfCosDictionary AcroForm
        {
            get
            {
                return acroForm;
            }
        }
        internal PdfCosDictionaryContainer ExtractDomain
        {
            get
            {
                return documentInfo;
            }
        }
        /// <summary>
        /// Returns the live table. During CheckNetwork with copyPages and without shareXref, this
        /// is the temporary copy.
        /// </summary>
        internal PdfXrefEntry[] XrefTable
        {
            get
            {
                return xrefTable;
            }
        }
        internal List<PdfCosObject> Pages
        {
            get
            {
                return pages;
            }
        }
        /// <summary>
        /// Setting this changes the bound used by every page-index check without touching the page
        /// tree.
        /// </summary>
        internal int FindDisk
        {
            get
            {
                return pageCount;
            }
            set
            {
                pageCount = value;
            }
        }
        internal long XrefTableLength
        {
            get
            {
                return xrefTable.Length;
            }
        }

        /// <summary>
        /// Decides whether the stream is a readable PDF and, as a side effect, fills version,
        /// startXref, xrefTable and trailers. It needs a header within the first 1024 bytes, a
        /// positive startxref value, a cross-reference chain that reads without error, and every
        /// 'n' offset inside the file. It returns false at the first failed step; fields set before
        /// that step keep their values.
        /// </summary>
        internal bool CloseAssistant()
        {
            bool IsPdfFile = false;
            int fileHeaderPosition = PrintTextFile();
            if (fileHeaderPosition >= 0)
            {
                startXref = AllocateServer();
                if (startXref > 0)
                {
                    if (OpenReference(buffer, startXref, fileHeaderPosition))
                    {
                        IsPdfFile = true;
                        for (int i = 0; i < xrefTable.Length; i++)
                        {
                            if (xrefTable[i] != null
                                && xrefTable[i].Type == 'n'
                                && !(xrefTable[i].Offset >= 0 && xrefTable[i].Offset < input.Length))
                            {
                                IsPdfFile = false;
                                break;
                            }
                        }
                    }
                }
            }

            return IsPdfFile;
        }

        /// <summary>
        /// Creates the table or grows it to size, copying the existing entries. It never shrinks,
        /// so sections of different sizes can be merged in any order.
        /// </summary>
        private void EnsureXrefCapacity(long size)
        {
            if (xrefTable == null)
            {
                xrefTable = new PdfXrefEntry[size];
            }
            else if (size > xrefTable.Length)
            {
                PdfXrefEntry[] entries = new PdfXrefEntry[size];
                Array.Copy(xrefTable, 0, entries, 0, xrefTable.Length);
                xrefTable = entries;
            }
        }

        /// <summary>
        /// Returns the position of the header signature within the first 1024 bytes, or -1. That
        /// position is also the number of bytes before the header, which ToggleDockingPane adds to
        /// offsets that fail to parse as given. The three bytes after the five-byte signature are
        /// passed to ConnectGroup, and its result becomes version.
        /// </summary>
        internal int PrintTextFile()
        {
            input.Seek(0, SeekOrigin.Begin);
            int read = input.Read(buffer, 0, 1024);
            byte[] fileHeaderSignature = new byte[] { 0x25, 0x50, 0x44, 0x46, 0x2D }; //%PDF-
            int fileHeaderPosition = FormInvoker.IndexOf(buffer, 0, fileHeaderSignature);
            if (fileHeaderPosition >= 0)
                version = PageTree.QuoteOutline.ConnectGroup(buffer, fileHeaderPosition + 5, 3);

            return fileHeaderPosition;

        }

        /// <summary>
        /// Reads the last 4096 bytes, or the whole file when it is shorter, and scans backwards so
        /// the last startxref keyword is the one found. Whitespace after the nine keyword bytes is
        /// skipped and the digits that follow are parsed. For example, startxref, a newline and
        /// 1234 yield 1234. Returns -1 when the keyword is not in that window.
        /// </summary>
        internal long AllocateServer()
        {
            byte[] data = new byte[4096];
            long xrefOffset = -1;
            long fileEnds = input.Length < data.Length ? 0 : input.Length - data.Length;
            input.Seek(fileEnds, SeekOrigin.Begin);
            int bytesRead = input.Read(data, 0, data.Length);
            if (bytesRead > 0)
            {
                byte[] startxrefSignature = new byte[] { 0x73, 0x74, 0x61, 0x72, 0x74, 0x78, 0x72, 0x65, 0x66 }; //startxref
                for (int i = bytesRead - startxrefSignature.Length; i >= 0; i--)
                {
                    if (FormInvoker.BytesEqual(data, i, startxrefSignature, 0, startxrefSignature.Length))
                    {
                        i += 9;
                        while (FormInvoker.IsWhiteSpace(data[i]) && i < bytesRead)
                            i++;

                        int numberStart = i;

                        for (; data[i] >= '0' && data[i] <= '9' && i < bytesRead; i++) ;

                        xrefOffset = (long)DomainDictionary.ParseNumber(data, numberStart, i - numberStart);
                        break;
                    }
                }
            }

            return xrefOffset;
        }

        /// <summary>
        /// Reads the cross-reference section at offset, then recursively the section named by
        /// /XRefStm and the chain of /Prev sections. Entries are stored only into empty slots, so
        /// the sections read first, the newest, win over older definitions of the same object.
        /// Returns false when any section fails to parse, or when /Prev points to itself, past the
        /// end of the file, or to a section already read.
        /// </summary>
        internal bool OpenReference(byte[] data, long offset, int headerOffset)
        {
            visitedXrefOffsets.Add(offset);

            if (ToggleDockingPane(data, offset, headerOffset))
            {
                PdfCosStream trailer = trailers[trailers.Count - 1];

                // /XRefStm is read before /Prev, so its entries take precedence over those of the
                // older sections.
                long xrefStreamOffset = (long)trailer.QuoteMemory("/XRefStm", -1);
                if (xrefStreamOffset > 0)
                {
                    if (!OpenReference(data, xrefStreamOffset, headerOffset))
                        return false;
                }

                long previousOffset = (long)trailer.QuoteMemory("/Prev", -1);
                if (previousOffset > 0)
                {
                    if (previousOffset == offset || previousOffset >= input.Length)
                        return false;

                    if (visitedXrefOffsets.Contains(previousOffset))
                        return false;

                    if (!OpenReference(data, previousOffset, headerOffset))
                        return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads one section at offset. The table reader is used when the first non-white byte is
        /// x, the stream reader when it is a digit, and any other byte fails. If reading fails and
        /// the header is not at byte 0, it retries once at offset plus headerOffset, passing
        /// headerOffset as a bias added to the file offsets read. Example: with 3 bytes before the
        /// header, a failed startxref of 1000 is retried at 1003.
        /// </summary>
        internal bool ToggleDockingPane(byte[] data, long offset, int headerOffset)
        {
            bool flag = false;

            int offsetBias = 0;
            for (int i = 0; i < 2; i++)
            {
                input.Seek(offset, SeekOrigin.Begin);
                int tokenCode = input.ReadByte();
                while (FormInvoker.IsWhiteSpace(tokenCode))
                    tokenCode = input.ReadByte();

                // Steps back onto the byte just examined, so the reader starts at the section's
                // first token.
                input.Seek(-1, SeekOrigin.Current);

                if (tokenCode == 'x')
                {
                    if (!xrefKindDetected)
                    {
                        xrefKindDetected = true;
                        isXrefStream = false;
                    }

                    flag = ReadXrefTable(data, offsetBias);
                }
                else if (tokenCode >= '0' && tokenCode <= '9')
                {
                    if (!xrefKindDetected)
                    {
                        xrefKindDetected = true;
                        isXrefStream = true;
                    }

                    flag = AddQueue(data, offsetBias);
                }

                if (flag || headerOffset == 0)
                    break;

                offset += headerOffset;
                offsetBias = headerOffset;
            }

            return flag;
        }

        /// <summary>
        /// Parses a classic table section. It expects a leading token of kind filterLength, then
        /// subsections of two numbers (first object number and count) each followed by count
        /// entries of offset, generation and type. Tokens of kind childWindow and generatorID come
        /// next, then the trailer dictionary, which is appended to trailers. Token kind 0 is the
        /// kind read as a number here, and any unexpected token returns false.
        /// </summary>
        private bool ReadXrefTable(byte[] data, int offsetBias)
        {
            DirectoryService tokenNumber;
            int length = parser.Tokenizer.NextToken(data, out tokenNumber);
            if (tokenNumber != DirectoryService.filterLength)
                return false; // syntax error;

            for (; ; )
            {
                parser.Tokenizer.SkipWhitespace();
                int next = input.Peek();
                if (next < '0' || next > '9')
                    break;

                length = parser.Tokenizer.NextToken(data, out tokenNumber);
                if (tokenNumber != 0)
                {
                    return false; // syntax error 
                }

                int firstObject = (int)DomainDictionary.ParseNumber(data, 0, length);

                length = parser.Tokenizer.NextToken(data, out tokenNumber);
                if (tokenNumber != 0)
                {
                    return false; // syntax error 
                }

                int objectCount = (int)DomainDictionary.ParseNumber(data, 0, length);

                // Rejects negative values, a count larger than the bytes left in the file, and a
                // range beyond int.MaxValue, so a corrupt header cannot force a huge table.
                if (firstObject < 0 || objectCount < 0
                    || objectCount > input.Length - input.Position
                    || (long)firstObject + objectCount > int.MaxValue)
                {
                    return false; // syntax error 
                }

                EnsureXrefCapacity(firstObject + objectCount);

                for (int i = firstObject; i < firstObject + objectCount; i++)
                {
                    length = parser.Tokenizer.NextToken(data, out tokenNumber);
                    if (tokenNumber != 0)
                    {
                        return false; // syntax error 
                    }

                    long fldOffset = (long)DomainDictionary.ParseNumber(data, 0, length);

                    length = parser.Tokenizer.NextToken(data, out tokenNumber);
                    if (tokenNumber != 0)
                    {
                        return false; // syntax error 
                    }

                    int fldRev = (int)DomainDictionary.ParseNumber(data, 0, length);

                    length = parser.Tokenizer.NextToken(data, out tokenNumber);

                    // The type is the first byte of the third token, such as n or f.
                    char fldType = (char)data[0];

                    // A subsection declared as starting at 1 whose first entry is a free entry at
                    // offset 0 with generation 65535 is renumbered from 0, so its entries land one
                    // number lower.
                    if (fldOffset == 0 && fldRev == 65535 && fldType == 'f' && i == 1)
                    {
                        i = 0;
                    }

                    // Only empty slots are filled, so entries from newer sections already read are
                    // kept.
                    if (xrefTable[i] == null)
                        xrefTable[i] = new PdfXrefEntry(fldOffset + offsetBias, fldRev, fldType);
                }
            }

            length = parser.Tokenizer.NextToken(data, out tokenNumber);
            if (tokenNumber != DirectoryService.childWindow)
                return false; // syntax error 

            length = parser.Tokenizer.NextToken(data, out tokenNumber);
            if (tokenNumber != DirectoryService.generatorID)
                return false; // syntax error 

            PdfCosDictionary dictionary = parser.ParseDictionary(data, 0, 0);

            if (dictionary == null)
                return false;

            // IncreaseForm turns the parsed dictionary into the PdfCosStream form kept in
            // trailers, the same type the stream reader stores.
            PdfCosStream stream = dictionary.IncreaseForm();

            trailers.Add(stream);

            return true;
        }

        /// <summary>
        /// Parses a cross-reference stream at the current position, appends it to trailers and
        /// decodes its binary entries. /Size sizes the table, which is also grown to hold the
        /// stream's own object number. /W gives the byte widths of the three fields, and /Index
        /// lists start and count pairs; without /Index, one range starting at 0 of length /Size is
        /// read. Returns false when the object is not a stream, /Size is negative or /W is missing.
        /// With /Index, the result is that of the last range.
        /// </summary>
        internal bool AddQueue(byte[] data, int offsetBias)
        {
            bool IsPdfFile = false;

            PdfCosStream stream = parser.ParseIndirectObject(data, true) as PdfCosStream;
            if (stream != null)
            {
                trailers.Add(stream);
                int size = (int)stream.AddQueue("/Size", 0);
                if (size < 0)
                    return false;

                EnsureXrefCapacity(size);

                if (stream.NavigateAspect >= xrefTable.Length)
                    EnsureXrefCapacity(stream.NavigateAspect + 1);

                PdfCosArray w = stream["/W"] as PdfCosArray;
                if (w != null)
                {
                    int typeWidth = w.SplitBitmap(0);
                    int offsetWidth = w.SplitBitmap(1);
                    int generationWidth = w.SplitBitmap(2);

                    PdfBlockStream inputStream = stream.DecodedStream as PdfBlockStream;

                    PdfCosArray index = stream["/Index"] as PdfCosArray;
                    if (index == null)
                    {
                        IsPdfFile = EnableReference(inputStream, 0, size, typeWidth, offsetWidth, generationWidth, offsetBias);
                    }
                    else
                    {
                        // Subsections: (Start1 Count1) (Start2 Count2) ...

                        for (int i = 0; i < index.Length; i += 2)
                        {
                            int start = index.SplitBitmap(i);
                            int count = index.SplitBitmap(i + 1);

                            IsPdfFile = EnableReference(inputStream, start, count, typeWidth, offsetWidth, generationWidth, offsetBias);
                        }
                    }
                }
            }

            return IsPdfFile;
        }

        /// <summary>
        /// Decodes count fixed-width entries for object numbers starting at firstObject. Each field
        /// is read big-endian over its width. A zero-width type defaults to 1, and zero-width
        /// offset or generation default to 0. Type 0 gives 'f', 1 gives 'n', 2 gives 'o', and any
        /// other value gives '\0', which no loader switch handles. Only 'n' offsets get offsetBias.
        /// Example: widths 1 2 1 and bytes 01 00 0F 00 give an 'n' entry at offset 15, generation
        /// 0.
        /// </summary>
        internal bool EnableReference(PdfBlockStream stream, int firstObject, int count, int typeWidth, int offsetWidth, int generationWidth, int offsetBias)
        {
            int field1, field2, field3 = field2 = field1 = 0;

            if (stream == null || firstObject < 0 || count < 0 || typeWidth < 0 || offsetWidth < 0 || generationWidth < 0)
                return false;

            long entryWidth = (long)typeWidth + offsetWidth + generationWidth;
            // The entries must fit in the unread part of the decoded stream, and the object
            // numbers must stay within int range; otherwise nothing is stored.
            if ((long)count * entryWidth > stream.Length - stream.Position || (long)firstObject + count > int.MaxValue)
                return false;

            EnsureXrefCapacity(firstObject + count);

            for (int i = firstObject; i < firstObject + count; i++)
            {
                field3 = field2 = field1 = 0;
                int j = 0;
                for (; j < typeWidth; j++)
                {
                    field1 = (field1 << 8) + stream.ReadByte();
                }

                j = 0;
                for (; j < offsetWidth; j++)
                {
                    field2 = (field2 << 8) + stream.ReadByte();
                }

                j = 0;
                for (; j < generationWidth; j++)
                {
                    field3 = (field3 << 8) + stream.ReadByte();
                }

                // Newer sections are read first, so an existing entry is kept and the bytes just
                // read are discarded.
                if (xrefTable[i] == null)
                {
                    int entryType = typeWidth != 0 ? field1 : 1;
                    char type = entryType == 2 ? 'o' : entryType == 1 ? 'n' : entryType == 0 ? 'f' : '\0';

                    long offset = offsetWidth != 0 ? field2 : 0;
                    if (type == 'n')
                        offset += offsetBias;

                    int generation = generationWidth != 0 ? field3 : 0;

                    xrefTable[i] = new PdfXrefEntry(offset, generation, type);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the object for reference, loading it and caching it in its xref entry on first
        /// use. Object number 0 or below, a number beyond the table, or a missing entry gives null.
        /// A cached stream whose data is deferred is parsed again when loadStreams is set. handler
        /// decrypts the stream data read here, and typeHint is passed to the parser. Each call may
        /// move the shared input position and overwrite buffer.
        /// </summary>
        internal PdfCosObject SearchOptions(PdfCosIndirectReference reference, PdfSecurityHandler handler, bool loadStreams = true, string typeHint = "")
        {
            PdfCosObject referencedObject = null;

            long objectNumber = reference.ObjectNumber;

            if (objectNumber > 0 && objectNumber < xrefTable.Length)
            {
                PdfXrefEntry xrefEntry = xrefTable[(int)objectNumber];
                if (xrefEntry != null)
                {
                    referencedObject = xrefEntry.ReferencedObject;
                    PdfCosStream streamObject = referencedObject as PdfCosStream;
                    bool processStreamObject = (streamObject != null && streamObject.IsDataDeferred) && loadStreams;
                    if (referencedObject == null || processStreamObject)
                    {
                        switch (xrefEntry.Type)
                        {
                            case 'n':
                                input.Seek(xrefEntry.Offset, SeekOrigin.Begin);
                                referencedObject = parser.ParseIndirectObject(buffer, loadStreams, typeHint);

                                PdfCosStream stream = referencedObject as PdfCosStream;
                                // When /Length is itself a reference, the length is resolved
                                // recursively with the number hint. The data is then read from
                                // DataOffset, because the inner lookup moved the input.
                                if (stream != null && stream.DataOffset > 0 && stream.InternalStream == null && loadStreams)
                                {
                                    PdfCosIndirectReference lengthReference = stream[PdfNames.Length] as PdfCosIndirectReference;
                                    if (lengthReference != null)
                                    {
                                        PdfCosNumber lengthNumber = SearchOptions(lengthReference, handler, true, "number") as PdfCosNumber;

                                        if (lengthNumber != null)
                                        {
                                            input.Seek(stream.DataOffset, SeekOrigin.Begin);
                                            int streamLength = (int)lengthNumber.Value;
                                            stream.InternalStream = parser.ReadStreamData(streamLength, (int)stream.NavigateAspect, (int)stream.UnregisterXmlFile, handler, buffer);
                                        }
                                    }
                                }

                                break;
                            case 'o':
                                // The object lives in an object stream: that stream is loaded
                                // through the same resolver and unpacked into the table, and the
                                // entry is read again.
                                PdfCosIndirectReference streamReference = new PdfCosIndirectReference((int)xrefEntry.Offset, 0);
                                PdfCosStream innerStream = SearchOptions(streamReference, handler) as PdfCosStream;

                                if (innerStream != null)
                                {
                                    ExtractObjectStream(innerStream, (int)objectNumber);

                                    referencedObject = xrefTable[objectNumber].ReferencedObject;

                                    // A dictionary from an object stream is wrapped so it carries
                                    // its object number, and the wrapper replaces the cached
                                    // value.
                                    PdfCosDictionary dictionary = referencedObject as PdfCosDictionary;
                                    if (dictionary != null)
                                    {
                                        PdfCosDictionaryContainer container1 = new PdfCosDictionaryContainer(dictionary);
                                        container1.NavigateAspect = objectNumber;
                                        container1.OriginalObjectNumber = objectNumber;

                                        xrefTable[objectNumber].ReferencedObject = container1;
                                        referencedObject = container1;
                                    }

                                }

                                break;
                            case 'f':
                                referencedObject = PdfCosNull.OpenMemory;
                                break;
                        }

                        // A null result leaves the entry unloaded, so a later call tries again.
                        xrefEntry.ReferencedObject = referencedObject;
                    }
                }
            }

            return referencedObject;
        }

        /// <summary>
        /// Unpacks an object stream. The decoded data starts with /N pairs of object number and
        /// relative offset, and each object begins at /First plus its offset. Example: header 12 0
        /// 15 34 with /First 20 puts object 12 at byte 20 and object 15 at byte 54. Throws
        /// PdfInvalidDataException for a negative or oversized /N and for object numbers outside 1
        /// to the table length minus 1.
        /// </summary>
        private void ExtractObjectStream(PdfCosStream objectStream, int streamObjectNumber)
        {
            int numberOfObjects = (int)objectStream.AddQueue("/N", 0);
            int first = (int)objectStream.AddQueue("/First", 0);

            PdfBlockStream inputStream = objectStream.DecodedStream as PdfBlockStream;

            if (numberOfObjects < 0 || (inputStream != null && numberOfObjects > inputStream.Length))
                throw new PdfInvalidDataException(string.Format("Object stream {0} has an invalid object count {1}.", streamObjectNumber, numberOfObjects));

            int[] objectNumbers = new int[numberOfObjects];
            int[] objectOffsets = new int[numberOfObjects];

            // A separate NodeSerializer reads the decoded data, so the main input position is not
            // disturbed; buffer is still shared.
            NodeSerializer tokenizer = new NodeSerializer(inputStream);
            DirectoryService tokenNumber = DirectoryService.childFilter;
            for (int i = 0; i < numberOfObjects; i++)
            {
                int length = tokenizer.Tokenizer.NextToken(buffer, out tokenNumber);
                // A header token that is not a number leaves its slot at 0, which then fails the
                // range check below.
                if ((int)tokenNumber == 0)
                    objectNumbers[i] = (int)DomainDictionary.ParseNumber(buffer, 0, length);

                length = tokenizer.Tokenizer.NextToken(buffer, out tokenNumber);
                if ((int)tokenNumber == 0)
                    objectOffsets[i] = (int)DomainDictionary.ParseNumber(buffer, 0, length);
            }

            for (int i = 0; i < numberOfObjects; i++)
            {
                if (objectNumbers[i] < 1 || objectNumbers[i] >= xrefTable.Length)
                {
                    throw new PdfInvalidDataException(string.Format("Object {0} is out of range (1..{1})", objectNumbers[i], xrefTable.Length - 1));
                }

                inputStream.Seek(first + objectOffsets[i], SeekOrigin.Begin);
                PdfCosObject parsedObject = tokenizer.ParseDirectValue(buffer, objectNumbers[i]);
                // An object is stored only when the table still says it lives in this stream, so
                // an entry that a newer section points elsewhere keeps its own value. Matching
                // entries are overwritten even when already loaded.
                if (xrefTable[objectNumbers[i]].Type == 'o' && xrefTable[objectNumbers[i]].Offset == objectStream.NavigateAspect)
                {
                    xrefTable[objectNumbers[i]].ReferencedObject = parsedObject;
                }
            }
        }

        /// <summary>
        /// Makes one pass over the table and, inside every object already loaded, replaces
        /// references with the objects they name. Dictionaries and arrays nested directly in an
        /// object are walked. Resolved objects are not descended into from here; their own entry is
        /// handled when the loop reaches it.
        /// </summary>
        internal void QuoteComponent()
        {
            for (int i = 0; i < xrefTable.Length; i++)
            {
                if (xrefTable[i] != null && xrefTable[i].ReferencedObject != null)
                {
                    switch (xrefTable[i].ReferencedObject.Type)
                    {
                        case PdfCosObjectType.Dictionary:
                        case PdfCosObjectType.Cos:
                            ResolveDictionary(xrefTable[i].ReferencedObject as PdfCosDictionary);
                            break;
                        case PdfCosObjectType.Array:
                            ResolveArray(xrefTable[i].ReferencedObject as PdfCosArray);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces each indirect value with its object, or with PdfCosNull.OpenMemory when it
        /// cannot be loaded, and descends into direct dictionaries and arrays.
        /// </summary>
        private void ResolveDictionary(PdfCosDictionary dictionary)
        {
            foreach (string key in dictionary.Keys)
            {
                switch (dictionary[key].Type)
                {
                    case PdfCosObjectType.IndirectReference:
                        PdfCosObject resolved = SearchOptions(dictionary[key] as PdfCosIndirectReference, securityHandler);
                        if (resolved == null)
                            resolved = PdfCosNull.OpenMemory;

                        dictionary[key] = resolved;
                        break;
                    case PdfCosObjectType.Dictionary:
                        ResolveDictionary(dictionary[key] as PdfCosDictionary);
                        break;
                    case PdfCosObjectType.Array:
                        ResolveArray(dictionary[key] as PdfCosArray);
                        break;
                }
            }
        }

        /// <summary>
        /// Array counterpart of ResolveDictionary, with the same rules.
        /// </summary>
        private void ResolveArray(PdfCosArray array)
        {
            for (int i = 0; i < array.Length; i++)
            {
                switch (array[i].Type)
                {
                    case PdfCosObjectType.IndirectReference:
                        PdfCosObject resolved = SearchOptions(array[i] as PdfCosIndirectReference, securityHandler);
                        if (resolved == null)
                            resolved = PdfCosNull.OpenMemory;

                        array[i] = resolved;
                        break;
                    case PdfCosObjectType.Dictionary:
                        ResolveDictionary(array[i] as PdfCosDictionary);
                        break;
                    case PdfCosObjectType.Array:
                        ResolveArray(array[i] as PdfCosArray);
                        break;
                }
            }
        }

        /// <summary>
        /// Position of a page object number in pageObjectNumbers, or -1 when it is not a collected
        /// page. It works as a page index only when OpenRegistry filled the list in tree order.
        /// </summary>
        internal int BuildVector(long objectNumber)
        {
            return pageObjectNumbers.IndexOf(objectNumber);
        }

        /// <summary>
        /// Finds a page by zero-based index by descending the tree from the catalog's /Pages, which
        /// must already be direct. Throws ArgumentOutOfRangeException outside 0..pageCount-1.
        /// </summary>
        internal PdfCosDictionary AllocateStream(int pageIndex)
        {
            if (pageIndex < 0 || pageIndex >= pageCount)
                throw new ArgumentOutOfRangeException("pageNumber");

            PdfCosDictionary pagesRoot = catalog[PdfNames.Pages] as PdfCosDictionary;

            int firstIndex = 0;
            return FindPage(pagesRoot, pageIndex, ref firstIndex);
        }

        /// <summary>
        /// Depth-first search in which firstIndex is the index of the first page under node. A node
        /// is returned when it is a /Page or has no /Kids, and its index is the target. Otherwise
        /// its /Count, or 1 when absent so a leaf counts as one page, decides whether to descend or
        /// skip the whole subtree. Example: a root with kids A (Count 3) and B (Count 2), target 4:
        /// A is skipped, firstIndex becomes 3, and B's second leaf matches. Kids are resolved for
        /// the search but not written back.
        /// </summary>
        private PdfCosDictionary FindPage(PdfCosDictionary node, int pageIndex, ref int firstIndex)
        {
            if ((node.EnableReference("/Type", "") == "/Page" || node[PdfNames.Kids] == null) && pageIndex == firstIndex)
            {
                return node;
            }

            int count = node.AddQueue(PdfNames.Count, 1);
            if (pageIndex >= firstIndex && pageIndex < firstIndex + count)
            {
                PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;
                if (kids == null)
                {
                    PdfCosIndirectReference kidsReference = node[PdfNames.Kids] as PdfCosIndirectReference;
                    if (kidsReference != null)
                        kids = SearchOptions(kidsReference, securityHandler) as PdfCosArray;
                }

                if (kids == null)
                    return null;

                PdfCosDictionary kid = null;
                for (int i = 0; i < kids.Length; i++)
                {
                    kid = kids[i] as PdfCosDictionary;
                    if (kid == null)
                    {
                        PdfCosIndirectReference kidReference = kids[i] as PdfCosIndirectReference;
                        if (kidReference != null)
                            kid = SearchOptions(kidReference, securityHandler) as PdfCosDictionary;
                    }

                    kid = FindPage(kid, pageIndex, ref firstIndex);
                    if (kid != null)
                        return kid;
                }

            }
            else
            {
                firstIndex += count;
            }

            return null;
        }

        /// <summary>
        /// Replaces every indirect value reachable from root with the object it names, using an
        /// explicit stack instead of recursion. With makeDirect, every container taken from the
        /// stack gets NavigateAspect 0 and FreeFunction true. loadStreams is passed on to
        /// SearchOptions, so stream data may stay deferred.
        /// </summary>
        private void ResolveReferences(PdfCosObject root, bool makeDirect, bool loadStreams)
        {
            Stack<PdfCosObject> stack = new Stack<PdfCosObject>();
            stack.Push(root);

            Dictionary<PdfCosDictionaryContainer, bool> visited = new System.Collections.Generic.Dictionary<PdfCosDictionaryContainer, bool>();

            while (stack.Count > 0)
            {
                PdfCosObject current = stack.Pop();

                switch (current.Type)
                {
                    case PdfCosObjectType.Dictionary:
                    case PdfCosObjectType.Cos:
                        if (current.Type == PdfCosObjectType.Cos && makeDirect)
                        {
                            (current as PdfCosDictionaryContainer).NavigateAspect = 0;
                            (current as PdfCosDictionaryContainer).FreeFunction = true;
                        }

                        PdfCosDictionary dictionary = current as PdfCosDictionary;
                        string[] keys = dictionary.Keys;

                        for (int i = 0; i < keys.Length; i++)
                        {
                            current = dictionary[keys[i]];

                            PdfCosObjectType ot = current.Type;

                            if (ot == PdfCosObjectType.IndirectReference)
                            {
                                current = SearchOptions(current as PdfCosIndirectReference, securityHandler, loadStreams);
                                if (current != null)
                                {
                                    PdfCosObject originalValue = dictionary[keys[i]];
                                    ot = current.Type;
                                    dictionary[keys[i]] = current;

                                    // A resolved container is walked as a dictionary unless its
                                    // /Type is /Page or /Pages. In that case the reference is put
                                    // back, so a walk from resources or annotations does not pull
                                    // in the page tree.
                                    if (current.Type == PdfCosObjectType.Cos)
                                    {
                                        current = current as PdfCosDictionaryContainer;
                                        ot = PdfCosObjectType.Dictionary;

                                        string type = (current as PdfCosDictionary).EnableReference("/Type", "");

                                        if (type == "/Page" || type == "/Pages")
                                        {
                                            ot = PdfCosObjectType.IndirectReference;
                                            dictionary[keys[i]] = originalValue;
                                        }
                                    }
                                }
                            }

                            if (ot == PdfCosObjectType.Array || ot == PdfCosObjectType.Dictionary)
                            {
                                stack.Push(current);
                            }
                        }

                        dictionary.FreeFunction = false;
                        break;
                    case PdfCosObjectType.Array:
                        PdfCosArray array = current as PdfCosArray;

                        for (int i = 0; i < array.Length; i++)
                        {
                            current = array[i];

                            PdfCosObjectType ot = current.Type;

                            if (ot == PdfCosObjectType.IndirectReference)
                            {
                                current = SearchOptions(current as PdfCosIndirectReference, securityHandler, loadStreams);
                                if (current != null)
                                {
                                    if (current.Type == PdfCosObjectType.Cos)
                                    {
                                        // In arrays, only /Page containers are left as references.
                                        // Other containers, /Pages included, replace the reference
                                        // and are walked.
                                        if ((current as PdfCosDictionary).EnableReference("/Type", "") != "/Page")
                                        {
                                            array[i] = current;
                                            ot = PdfCosObjectType.Dictionary;
                                        }
                                    }
                                    else
                                    {
                                        ot = current.Type;
                                        array[i] = current;
                                    }
                                }
                            }

                            if (ot == PdfCosObjectType.Array || ot == PdfCosObjectType.Dictionary)
                            {
                                stack.Push(current);
                            }
                        }

                        array.FreeFunction = false;
                        break;
                    default:
                        break;
                }
            }

            visited.Clear();
        }

        /// <summary>
        /// Rebuilds the cross-reference data by scanning the file from offset token by token. Every
        /// object header found records an 'n' entry at the offset of its object number token.
        /// Trailer dictionaries and /XRef stream dictionaries become synthetic trailers inserted at
        /// trailers[0]. Always returns true.
        /// </summary>
        internal bool FindAction(long offset)
        {
            input.Position = offset;
            long saveOffset = input.Position;

            input.Read(buffer, 0, 1024);

            input.Position = saveOffset;
            byte[] fileHeaderSignature = new byte[] { 0x25, 0x50, 0x44, 0x46, 0x2D }; //%PDF-
            int fileHeaderPosition = FormInvoker.IndexOf(buffer, 0, fileHeaderSignature);
            if (fileHeaderPosition >= 0)
            {
                // With no header in the first 1024 bytes, the scan starts at offset itself; with
                // one, it starts 8 bytes past the header.
                input.Position = saveOffset + fileHeaderPosition + 8;
            }

            PdfCosObject encrypt = null, id = null, root = null, info = null, prev = null;

            long tokenOffset = 0, objectNumber = 0, maxObjectNumber = 0, lastNumber = 0, objectOffset = 0, lastNumberOffset = 0;
            List<long[]> objects = new List<long[]>();
            DirectoryService operandNumber;

            do
            {
                tokenOffset = input.Position;
                int operandValue = parser.Tokenizer.NextToken(buffer, out operandNumber);
                // Numbers shift through two slots, so that when a token of kind lineDisposed
                // arrives, objectNumber and objectOffset describe the number before the last one.
                // Example: 12 at 4000, then 0 at 4003, give the entry 12, generation 0, offset
                // 4000.
                if (operandNumber == 0)
                {
                    objectOffset = lastNumberOffset;
                    objectNumber = lastNumber;
                    lastNumberOffset = tokenOffset;
                    lastNumber = (int)DomainDictionary.ParseNumber(buffer, 0, operandValue);
                }

                if (operandNumber == DirectoryService.lineDisposed)
                {
                    long[] objectEntry = new long[] { objectNumber, lastNumber, objectOffset };
                    objects.Add(objectEntry);

                    if (objectNumber > maxObjectNumber)
                        maxObjectNumber = objectNumber;

                    // ParseObject reads the object's body and skips its stream data, so scanning
                    // resumes after it.
                    PdfCosDictionary trailer = ParseObject(ref encrypt, ref id);
                    if (trailer != null && trailer.GetKeyValueAsString(PdfNames.Type, "") == "/XRef")
                    {
                        if (trailer[PdfNames.Encrypt] != null)
                            encrypt = trailer[PdfNames.Encrypt];

                        if (trailer[PdfNames.ID] != null)
                            id = trailer[PdfNames.ID];

                        if (trailer[PdfNames.Root] != null)
                            root = trailer[PdfNames.Root];

                        if (trailer[PdfNames.Info] != null)
                            info = trailer[PdfNames.Info];

                        if (trailer[PdfNames.Prev] != null)
                            prev = trailer[PdfNames.Prev];

                        // The synthetic trailer carries the values collected so far, so a later
                        // trailer without /Root still keeps the one seen earlier. /Size is the
                        // largest object number seen so far plus one.
                        PdfCosStream stream = new PdfCosStream();

                        stream[PdfNames.Size] = new PdfCosNumber(maxObjectNumber + 1);

                        stream[PdfNames.Root] = root;
                        stream[PdfNames.Encrypt] = encrypt;
                        stream[PdfNames.Info] = info;
                        stream[PdfNames.Prev] = prev;
                        stream[PdfNames.ID] = id;

                        trailers.Insert(0, stream);
                    }
                }

                // A dictionary met outside any object is handled as a trailer in the same way.
                if (operandNumber == DirectoryService.generatorID)
                {
                    PdfCosDictionary trailer = parser.ParseDictionary(buffer, 0, 0);

                    if (trailer[PdfNames.Encrypt] != null)
                        encrypt = trailer[PdfNames.Encrypt];
                    if (trailer[PdfNames.ID] != null)
                        id = trailer[PdfNames.ID];
                    if (trailer[PdfNames.Root] != null)
                        root = trailer[PdfNames.Root];
                    if (trailer[PdfNames.Info] != null)
                        info = trailer[PdfNames.Info];
                    if (trailer[PdfNames.Prev] != null)
                        prev = trailer[PdfNames.Prev];

                    PdfCosStream stream = new PdfCosStream();
                    stream[PdfNames.Size] = new PdfCosNumber(maxObjectNumber + 1);
                    stream[PdfNames.Root] = root;
                    stream[PdfNames.Encrypt] = encrypt;
                    stream[PdfNames.Info] = info;
                    stream[PdfNames.Prev] = prev;
                    stream[PdfNames.ID] = id;

                    trailers.Insert(0, stream);
                }

                if (operandNumber == DirectoryService.previousLock)
                {
                    input.ReadByte();
                }
            } while (operandNumber != DirectoryService.idList);

            EnsureXrefCapacity(maxObjectNumber + 1);

            for (int i = 0; i < objects.Count; i++)
            {
                long[] objectEntry = objects[i];
                objectNumber = objectEntry[0];
                lastNumber = objectEntry[1];
                objectOffset = objectEntry[2];

                // Entries are written without checking for duplicates, so the last definition in
                // file order wins.
                xrefTable[objectNumber] = new PdfXrefEntry(objectOffset, (int)lastNumber, 'n');
            }

            // Entry 0 is always set as a free entry.
            xrefTable[0] = new PdfXrefEntry(0, 65536, 'f');


            return true;
        }

        /// <summary>
        /// Parses an object body after its header. A dictionary is parsed and returned, and the
        /// /Encrypt and /ID of an /XRef dictionary are copied to the caller's variables. Tokens are
        /// then skipped until one of kind windowSet, syncObjectMap, previousLock or idList. On
        /// windowSet, the stream data is skipped so the caller resumes after it. Returns null when
        /// the body is not a dictionary.
        /// </summary>
        private PdfCosDictionary ParseObject(ref PdfCosObject encrypt, ref PdfCosObject id)
        {
            long streamLength = 0;
            long streamOffset = 0;
            PdfCosDictionary dictionary = null;
            DirectoryService tokenNumber;

            parser.Tokenizer.NextToken(buffer, out tokenNumber);
            if (tokenNumber == DirectoryService.generatorID)
            {
                dictionary = parser.ParseDictionary(buffer, 0, 0);

                if (dictionary == null)
                    throw new PdfInvalidDataException("Cannot parse dictionary.");

                if (dictionary.EnableReference("/Type", "") == "/XRef")
                {
                    if (dictionary[PdfNames.Encrypt] != null)
                        encrypt = dictionary[PdfNames.Encrypt];

                    if (dictionary[PdfNames.ID] != null)
                        id = dictionary[PdfNames.ID];
                }

                string subType = dictionary.EnableReference("/Subtype", "");

                streamLength = dictionary.AddQueue(PdfNames.Length, 0);

                // A zero /Length that is indirect, or that belongs to an image, is raised to 1, so
                // the data is skipped by searching for its end rather than being taken as empty.
                if (streamLength == 0 && ((dictionary[PdfNames.Length] as PdfCosIndirectReference) != null || subType == "/Image"))
                    streamLength++;
            }

            while (tokenNumber != DirectoryService.windowSet && tokenNumber != DirectoryService.syncObjectMap && tokenNumber != DirectoryService.previousLock && tokenNumber != DirectoryService.idList)
            {
                parser.Tokenizer.NextToken(buffer, out tokenNumber);
            }

            if (tokenNumber == DirectoryService.windowSet)
            {
                // A CR is consumed, then an LF right after it; any other single byte is consumed
                // as the end of the line. The data starts after it.
                int ch = input.ReadByte();
                if (ch == 13)
                {
                    ch = input.Peek();
                    if (ch == 10)
                        input.ReadByte();
                }

                streamOffset = input.Position;

                if (streamLength > 0)
                {
                    // The stated length is trusted when a token of kind firstFilter follows the
                    // data; otherwise the data is scanned.
                    input.Position = streamOffset + streamLength;
                    parser.Tokenizer.NextToken(buffer, out tokenNumber);
                    if (tokenNumber != DirectoryService.firstFilter)
                    {
                        input.Position = streamOffset;

                        byte[] endstream = { 0x65, 0x6E, 0x64, 0x73, 0x74, 0x72, 0x65, 0x61, 0x6D };
                        byte[] endobj = { 0x65, 0x6E, 0x64, 0x6F, 0x62, 0x6A };
                        int signatureLength = endobj.Length;

                        int read = input.Read(buffer, 0, signatureLength);

                        // A six-byte window slides forward one byte at a time until it matches the
                        // start of endstream or endobj, or the file ends. This leaves input just
                        // after the match.
                        while (!FormInvoker.BytesEqual(buffer, 0, endstream, 0, signatureLength) && !FormInvoker.BytesEqual(buffer, 0, endobj, 0, signatureLength))
                        {
                            ch = input.ReadByte();
                            if (ch == -1)
                                break;

                            for (int i = 0; i < signatureLength - 1; i++)
                            {
                                buffer[i] = buffer[i + 1];
                            }

                            buffer[signatureLength - 1] = (byte)ch;
                        }

                        streamLength = input.Position - streamOffset - signatureLength;
                    }
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Rebuilds catalog from the root object already cached in the xref table, without parsing.
        /// The root must have been loaded before, for example by OpenDirectory or SearchFile.
        /// Nothing happens when /Root is not a reference.
        /// </summary>
        internal void DisconnectNetwork()
        {
            PdfCosIndirectReference rootReference = trailers[0][PdfNames.Root] as PdfCosIndirectReference;
            if (rootReference != null)
            {
                PdfXrefEntry entry = xrefTable[(int)rootReference.ObjectNumber];
                catalog = new XmlFileLoader(entry.ReferencedObject as PdfCosDictionary);
            }
        }
    }
}
