/*
 * Reads a PDF file into a table of cross-reference entries indexed by object number, and resolves
 * indirect objects from that table on demand, caching each parsed object in its entry's
 * ReferencedObject. RemoveActivator fills the trailers list and xrefEntries by following the
 * startxref chain, while ResolveDialog rebuilds both by lexing every object in the file.
 * CleanDrive or ResolveOptions then installs the security handler from the newest trailer's
 * /Encrypt entry, and ConnectProcess and OrderForm load the catalog and page tree root that every
 * later lookup reads. DeployRegistry is the single path to objects: the page, outline, name tree,
 * form and resource methods all resolve references through it and usually write the resolved
 * object back in place of the reference. The large shared buffer, the reader position of
 * fileReader and the temporary /Visited markers on page tree nodes are shared state, so calls on
 * one instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Core.Security;

namespace Mivoza.Pdf.NETStandard
{
    internal partial class PageContext
    {
        #region Protected fields

        /// <summary>
        /// Reader over the input stream. objectParser is built on top of it, so every Seek on
        /// fileReader sets where the next ParseIndirectObject or lexer token is read from.
        /// </summary>
        private GroupFactory                    fileReader              = null;
        /// <summary>
        /// Parser for indirect objects, dictionaries and stream data. Its SecurityHandler is
        /// replaced in CleanDrive once an encryption dictionary has been read.
        /// </summary>
        private MenuContext                     objectParser            = null;
        /// <summary>
        /// Handler passed to every DeployRegistry call. It starts as a plain XmlFile instance and
        /// is swapped for a PdfStandardSecurityHandler only when the newest trailer carries an
        /// encryption dictionary.
        /// </summary>
        private PdfSecurityHandler              securityHandler         = null;
        /// <summary>
        /// Three characters taken right after the %PDF- marker by FormatTextFile. Stays null when
        /// no marker was found in the first 1024 bytes.
        /// </summary>
        private string                          pdfVersion              = null;
        /// <summary>
        /// Offset parsed after the last startxref keyword. RemoveActivator treats zero or -1 as
        /// failure.
        /// </summary>
        private long                            startXrefOffset         = 0;
        /// <summary>
        /// Set by the first section AllocateReference reads, which is the one startxref points to.
        /// Sections reached later through /Prev or /XRefStm do not change usesXrefStreams, even
        /// when they use the other format.
        /// </summary>
        private bool                            xrefFormatDetected      = false;
        private bool                            usesXrefStreams         = false;
        /// <summary>
        /// Trailer dictionaries with the newest first. AllocateReference appends while it follows
        /// the chain backwards from startxref, and ResolveDialog inserts at index 0, so trailers[0]
        /// is the one read for /Root, /Encrypt, /ID and /Info.
        /// </summary>
        private List<PdfCosStream>              trailers                = null;
        /// <summary>
        /// Catalog wrapper created in ConnectProcess or ShowGroup. Most loaders read /Pages,
        /// /Names, /AcroForm and /Outlines from it, and several write resolved objects back into
        /// it.
        /// </summary>
        private ActivatorSettings               catalog                 = null;
        /// <summary>
        /// Filled by OrderTemplate, ShowAddin and SortDrive respectively; each stays null when the
        /// file lacks the entry.
        /// </summary>
        private PdfCosDictionary                ocProperties            = null;
        private PdfCosDictionary                acroForm                = null;
        private PdfCosDictionaryContainer       documentInfo            = null;
        /// <summary>
        /// Indexed by object number. A slot stays null when no section mentions that number, and
        /// the first section to fill a slot keeps it.
        /// </summary>
        private PdfXrefEntry[]                  xrefEntries             = null;
        /// <summary>
        /// Pages in tree order as BuildStream finds them. CollectPages and SplitDockingPane can
        /// also append kids that are still references.
        /// </summary>
        private List<PdfCosObject>              pageList                = null;
        /// <summary>
        /// Object numbers of the pages found by BuildStream, in the same order;
        /// RemoveTextFile(long) searches this list.
        /// </summary>
        private List<long>                      pageObjectNumbers       = null;
        /// <summary>
        /// Shared scratch buffer of 4096 * 1280 = 5,242,880 bytes, handed to the parser and lexer
        /// for tokens and stream reads. FormatTextFile, ParseObjectStream and ResolveDialog reuse
        /// it, so its contents are only valid until the next parse call.
        /// </summary>
        private readonly byte[]                 buffer                  = new byte[4096 * 1280];
        /// <summary>
        /// Page count taken from the root /Count by OrderForm. Every page-number range check
        /// compares against this value rather than against pageList.
        /// </summary>
        private int                             pageCount               = 0;

        #endregion

        #region Constructors
        /// <summary>
        /// Creates an instance of the <see cref="Mivoza.Pdf.NETStandard.PageContext"/> class.
        /// </summary>
        /// <param name="stream">A stream that will be used to read data from file.</param>
        internal PageContext(Stream stream)
        {
            // The parser wraps this same reader, so both share one file position.
            this.fileReader = new GroupFactory(stream);
            this.objectParser = new MenuContext(this.fileReader);
            this.trailers = new List<PdfCosStream>();
            this.pageList = new List<PdfCosObject>();
            this.pageObjectNumbers = new List<long>();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Needs at least one trailer, so RemoveActivator or ResolveDialog must have run first.
        /// Without /Encrypt the plain XmlFile handler stays in place and objectParser keeps
        /// whatever handler it already had.
        /// </summary>
        internal void CleanDrive(string password)
        {
            if (this.trailers.Count == 0)
            {
                throw new PdfInvalidDataException("PDF file does not contain any trailer objects.");
            }

            // process encryption/decryption--
            PdfCosDictionary    encObjDict  = null;
            // Reset to the plain handler first, so the encryption dictionary itself is read
            // without any decryption; no key exists at this point.
            this.securityHandler = new XmlFile();

            // /Encrypt may be an indirect reference or an inline dictionary, and both forms are
            // accepted below.
            PdfCosIndirectReference encObjRef = this.trailers[0]["/Encrypt"] as PdfCosIndirectReference;
            if (encObjRef != null)
            {
                encObjDict = this.DeployRegistry(encObjRef, this.securityHandler, true, "") as PdfCosDictionary;
            }
            else
            {
                encObjDict = this.trailers[0]["/Encrypt"] as PdfCosDictionary;
            }

            if (encObjDict != null)
            {
                // Nested references inside the encryption dictionary are replaced by their objects
                // before the handler reads its values.
                this.ResolveReferences(encObjDict, false, true);
                byte[] fileIDFirstPart = null;
                // Only the first element of /ID is used. When /ID is absent, the handler receives
                // null for it.
                PdfCosArray fileIDObj = this.trailers[0]["/ID"] as PdfCosArray;
                if (fileIDObj != null)
                {
                    fileIDFirstPart = (fileIDObj[0] as PdfCosString).BinaryValue;
                }
                this.securityHandler = PdfStandardSecurityHandler.ToggleFunction(encObjDict, fileIDFirstPart, password);
                // The parser keeps its own handler reference, separate from securityHandler, so
                // both are updated.
                this.objectParser.SecurityHandler = this.securityHandler;
            }
        }

        /// <summary>
        /// Builds the standard security handler for the given password and, for keyKind 1 or 2,
        /// runs one of two checks on the derived encryption and owner keys through EditXmlFile or
        /// DisconnectPciture. Returns true when there is no indirect /Encrypt entry, when it does
        /// not resolve to a container, or when keyKind is neither 1 nor 2. Unlike CleanDrive, an
        /// inline /Encrypt dictionary is not looked at, the /ID array must be present, and
        /// objectParser keeps its previous handler.
        /// </summary>
        internal bool ResolveOptions(string password, int keyKind)
        {
            bool result = true;
            this.securityHandler = new XmlFile();

            PdfCosIndirectReference     encObjRef   = this.trailers[0]["/Encrypt"] as PdfCosIndirectReference;
            if (encObjRef != null)
            {
                PdfCosDictionaryContainer encObjDict = this.DeployRegistry(encObjRef, this.securityHandler, true, "") as PdfCosDictionaryContainer;

                if (encObjDict != null)
                {
                    this.ResolveReferences(encObjDict, false, true);
                    // Both /ID and its first element must exist here; a missing /ID ends in a
                    // NullReferenceException.
                    byte[]  fileIDFirstPart = (((this.trailers[0]["/ID"] as PdfCosArray)[0] as PdfCosString).BinaryValue);

                    byte[] encryptionKey;
                    byte[] ownerKey;
                    byte[] userKey;
                    byte[] oeObj;
                    byte[] ueObj;

                    // CleanEmulator returns the handler together with the derived keys. Only
                    // encryptionKey and ownerKey are used afterwards.
                    this.securityHandler = PdfStandardSecurityHandler.CleanEmulator(encObjDict, fileIDFirstPart, password, out encryptionKey, out ownerKey, out userKey, out oeObj, out ueObj);

                    switch (keyKind)
                    {
                        case 1:
                        {
                            result = (this.securityHandler as PdfStandardSecurityHandler).EditXmlFile(encryptionKey, ownerKey);
                            break;
                        }

                        case 2:
                        {
                            result = (this.securityHandler as PdfStandardSecurityHandler).DisconnectPciture(encryptionKey, ownerKey);
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Loads the catalog from the newest trailer's /Root. Throws PdfInvalidDataException when
        /// the entry is not an indirect reference or the object does not resolve to a
        /// PdfCosDictionaryContainer.
        /// </summary>
        internal void ConnectProcess()
        {
            PdfCosIndirectReference rootRef = this.trailers[0][PdfNames.Root] as PdfCosIndirectReference;
            if (rootRef == null)
            {
                throw new PdfInvalidDataException("Root entry is missing in file trailer.");
            }

            PdfCosDictionaryContainer rootObj = this.DeployRegistry(rootRef, this.securityHandler, true, "") as PdfCosDictionaryContainer;
            if (rootObj == null)
            {
                throw new PdfInvalidDataException("Root object is missing in Pdf file.");
            }

            // create pdf document object.
            this.catalog = new ActivatorSettings(rootObj);
            // RemoveTextFile of the container serves as the object number. It becomes the
            // catalog's own number and the index of its xref slot, so later DeployRegistry calls
            // for the root number return this ActivatorSettings instance instead of parsing the
            // object again.
            this.catalog.RemoveTextFile = rootObj.RemoveTextFile;
            this.catalog.OriginalObjectNumber = rootObj.RemoveTextFile;
            this.xrefEntries[rootObj.RemoveTextFile].ReferencedObject = this.catalog;
        }

        /// <summary>
        /// Resolves the catalog's /OCProperties and, inside it, the /D configuration with its /ON,
        /// /OFF and /Locked arrays. Each resolved child is written back over its reference, so
        /// later readers find direct objects. Missing entries are skipped silently. Needs the
        /// catalog from ConnectProcess.
        /// </summary>
        internal void OrderTemplate()
        {
            // Obtain PdfCosDictionary object. It will be needed when resolving optional content objects.
            this.ocProperties = this.catalog[PdfNames.OCProperties] as PdfCosDictionary;
            if (this.ocProperties == null)
            {
                PdfCosIndirectReference ocRef = this.catalog[PdfNames.OCProperties] as PdfCosIndirectReference;
                if (ocRef != null)
                {
                    this.ocProperties = this.DeployRegistry(ocRef, this.securityHandler, true, "") as PdfCosDictionary;
                }
            }

            if (this.ocProperties != null)
            {
                PdfCosDictionary defaultConfig = this.ocProperties[PdfNames.D] as PdfCosDictionary;
                if (defaultConfig == null)
                {
                    PdfCosIndirectReference defaultConfigRef = this.ocProperties[PdfNames.D] as PdfCosIndirectReference;
                    if (defaultConfigRef != null)
                    {
                        defaultConfig = this.DeployRegistry(defaultConfigRef, this.securityHandler, true, "") as PdfCosDictionary;
                        if (defaultConfig != null)
                        {
                            // Written back so callers reading ocProperties through
                            // DisconnectPciture see the direct dictionary. The resolved
                            // /OCProperties itself is kept only in the field; the catalog entry
                            // keeps its reference.
                            this.ocProperties[PdfNames.D] = defaultConfig;
                        }
                    }
                }

                if (defaultConfig != null)
                {
                    // ON, OFF and Locked follow the same pattern: take a direct array, otherwise
                    // resolve a reference and store the result in defaultConfig.
                    PdfCosArray onArray = defaultConfig[PdfNames.ON] as PdfCosArray;
                    if (onArray == null)
                    {
                        PdfCosIndirectReference onRef = defaultConfig[PdfNames.ON] as PdfCosIndirectReference;
                        if (onRef != null)
                        {
                            onArray = this.DeployRegistry(onRef, this.securityHandler, true, "") as PdfCosArray;
                            if (onArray != null)
                            {
                                defaultConfig[PdfNames.ON] = onArray;
                            }
                        }
                    }

                    PdfCosArray offArray = defaultConfig[PdfNames.OFF] as PdfCosArray;
                    if (offArray == null)
                    {
                        PdfCosIndirectReference offRef = defaultConfig[PdfNames.OFF] as PdfCosIndirectReference;
                        if (offRef != null)
                        {
                            offArray = this.DeployRegistry(offRef, this.securityHandler, true, "") as PdfCosArray;
                            if (offArray != null)
                            {
                                defaultConfig[PdfNames.OFF] = offArray;
                            }
                        }
                    }

                    PdfCosArray lockedArray = defaultConfig[PdfNames.Locked] as PdfCosArray;
                    if (lockedArray == null)
                    {
                        PdfCosIndirectReference lockedRef = defaultConfig[PdfNames.Locked] as PdfCosIndirectReference;
                        if (lockedRef != null)
                        {
                            lockedArray = this.DeployRegistry(lockedRef, this.securityHandler, true, "") as PdfCosArray;
                            if (lockedArray != null)
                            {
                                defaultConfig[PdfNames.Locked] = lockedArray;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves /AcroForm, its /DR resources and the /Font dictionary under them, writing /DR
        /// and /Font back in place. It then resolves every reference reachable from the font
        /// dictionary. The form dictionary is stored in acroForm only; the catalog entry keeps its
        /// reference.
        /// </summary>
        internal void ShowAddin()
        {
            this.acroForm = this.catalog[PdfNames.AcroForm] as PdfCosDictionary;
            if (this.acroForm == null)
            {
                PdfCosIndirectReference formRef = this.catalog[PdfNames.AcroForm] as PdfCosIndirectReference;
                if (formRef != null)
                {
                    this.acroForm = this.DeployRegistry(formRef, this.securityHandler, true, "") as PdfCosDictionary;
                }
            }

            if (this.acroForm != null)
            {
                PdfCosDictionary formResources = this.acroForm[PdfNames.DR] as PdfCosDictionary;

                if (formResources == null)
                {
                    PdfCosIndirectReference formResourcesRef = this.acroForm[PdfNames.DR] as PdfCosIndirectReference;
                    if (formResourcesRef != null)
                    {
                        formResources = this.DeployRegistry(formResourcesRef, this.securityHandler, true, "") as PdfCosDictionary;
                        if (formResources != null)
                        {
                            this.acroForm[PdfNames.DR] = formResources;
                        }
                    }
                }

                if (formResources != null)
                {
                    PdfCosDictionary fontDict = formResources[PdfNames.Font] as PdfCosDictionary;
                    if (fontDict == null)
                    {
                        PdfCosIndirectReference fontRef = formResources[PdfNames.Font] as PdfCosIndirectReference;
                        if (fontRef != null)
                        {
                            fontDict = this.DeployRegistry(fontRef, this.securityHandler, true, "") as PdfCosDictionary;
                            if (fontDict != null)
                            {
                                formResources[PdfNames.Font] = fontDict;
                            }
                        }
                    }

                    if (fontDict != null)
                    {
                        // Recursive resolution without resetting containers, with stream data
                        // loaded.
                        this.ResolveReferences(fontDict, false, true);
                    }
                }
            }
        }

        /// <summary>
        /// Reads /Info only when it is an indirect reference; an inline info dictionary leaves
        /// documentInfo null.
        /// </summary>
        internal void SortDrive()
        {
            PdfCosIndirectReference infoRef = this.trailers[0][PdfNames.Info] as PdfCosIndirectReference;
            if (infoRef != null)
            {
                this.documentInfo = this.DeployRegistry(infoRef, this.securityHandler, true, "") as PdfCosDictionaryContainer;
            }
        }

        /// <summary>
        /// Expects catalog /Pages to hold a dictionary already, which OrderForm puts there; with
        /// only a reference the lookup gives null. CollectPages runs first to resolve kids in
        /// place. Its page list is then discarded, and BuildStream rebuilds pageList from the whole
        /// tree.
        /// </summary>
        internal void OrderDockingPane()
        {
            //============================== Collect pages from pages tree ===============================

            // Obtain root nodes of document's pages.
            PdfCosDictionary rootPageTreeNode = this.catalog[PdfNames.Pages] as PdfCosDictionary;

            this.CollectPages(rootPageTreeNode);

            // Clear pages list.
            this.pageList.Clear();

            // Collect all pages.
            this.BuildStream(rootPageTreeNode);
        }

        /// <summary>
        /// Resolves the /Pages root and wraps a plain dictionary in a PdfCosDictionaryContainer
        /// carrying the reference's object number. It stores the result in the catalog and sets
        /// pageCount from its /Count, which is 0 when absent. Throws when /Pages is not an indirect
        /// reference or does not resolve to a Dictionary or Cos object.
        /// </summary>
        internal PdfCosDictionary OrderForm()
        {
            //============================== Collect pages from pages tree ===============================

            // Obtain root nodes of document's pages.
            PdfCosIndirectReference pageTreeRootObjRef = this.catalog[PdfNames.Pages] as PdfCosIndirectReference;
            if (pageTreeRootObjRef == null)
            {
                throw new PdfInvalidDataException("Pages entry is missing in document catalog.");
            }

            PdfCosDictionaryContainer rootPageTreeNode = null;

            PdfCosObject temp = this.DeployRegistry(pageTreeRootObjRef, this.securityHandler, true, "");
            if ((temp == null) || ((temp.Type != PdfCosObjectType.Dictionary) && (temp.Type != PdfCosObjectType.Cos)))
            {
                throw new PdfInvalidDataException("Pages object is missing in Pdf file.");
            }

            if (temp.Type == PdfCosObjectType.Dictionary)
            {
                rootPageTreeNode = new PdfCosDictionaryContainer(temp as PdfCosDictionary);
                rootPageTreeNode.RemoveTextFile = pageTreeRootObjRef.ObjectNumber;
                rootPageTreeNode.OriginalObjectNumber = pageTreeRootObjRef.ObjectNumber;
            }
            else
            {
                rootPageTreeNode = temp as PdfCosDictionaryContainer;
            }

            // Replacing the reference is what lets OrderDockingPane, ConnectPackage,
            // SplitDockingPane and ExtractIcon read /Pages as a dictionary.
            this.catalog[PdfNames.Pages] = rootPageTreeNode;

            if (rootPageTreeNode[PdfNames.Count] != null)
            {
                // An indirect /Count is resolved so that PublishAction below reads a number.
                if (rootPageTreeNode[PdfNames.Count].Type == PdfCosObjectType.IndirectReference)
                {
                    PdfCosObject pagesCountObj = this.DeployRegistry(rootPageTreeNode[PdfNames.Count] as PdfCosIndirectReference, this.securityHandler, true, "");
                    rootPageTreeNode[PdfNames.Count] = pagesCountObj;
                }
            }

            // Get number of pages.
            this.pageCount = rootPageTreeNode.PublishAction("/Count", 0);

            return rootPageTreeNode;
        }

        /// <summary>
        /// Walks the page tree and uses /Count to guess whether a node's kids are pages or further
        /// nodes. When the number of kids equals /Count, the kids are taken as pages and appended
        /// to pageList as they stand, references included. Otherwise each referenced kid is
        /// resolved, stored back into the kids array and walked. Example: a node with /Count 10 and
        /// two kids recurses into both, while a node with /Count 3 and three kids adds all three.
        /// </summary>
        private void CollectPages(PdfCosDictionary node)
        {
            // The temporary /Visited key stops a cyclic tree from recursing forever. It is removed
            // again at the end of the call, so a later traversal can visit the node.
            if (node["/Visited"] != null)
            {
                // Page tree branch or leaf has been already parsed.
                return;
            }

            // Mark page tree branch or leaf as visited.
            node["/Visited"] = PdfCosNull.Instance;

            // Try to obtain child nodes of this page tree node.
            // Child nodes is array of page tree nodes and pages.
            PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;
            if (kids == null)
            {
                PdfCosIndirectReference kidsRef = node[PdfNames.Kids] as PdfCosIndirectReference;
                if (kidsRef != null)
                {
                    // Kids can be present only in non-leaf nodes.
                    kids = this.DeployRegistry(kidsRef, this.securityHandler, true, "") as PdfCosArray;
                }
            }

            // This is page tree branch node.

            int pagesCount = node.PublishAction("/Count", 0);

            if (kids != null)
            {
                if (kids.Length != pagesCount)
                {
                    // We've assume that node of page tree is leaf, but it's branch node - fix situation.
                    for (int i = 0; i < kids.Length; i++)
                    {
                        PdfCosIndirectReference kidsObjPkidsObjRef = kids[i] as PdfCosIndirectReference;
                        if (kidsObjPkidsObjRef != null)
                        {
                            PdfCosObject kidsObjPkidsObj = this.DeployRegistry(kidsObjPkidsObjRef, this.securityHandler, true, "");
                            if (kidsObjPkidsObj != null)
                            {
                                kids[i] = kidsObjPkidsObj;
                                this.CollectPages(kidsObjPkidsObj as PdfCosDictionaryContainer);
                            }
                        }
                    }

                    // The array's EditXmlFile flag is reset once its items have been replaced.
                    // Every traversal here does the same for the nodes and arrays it touches.
                    kids.EditXmlFile = false;
                }
                else
                {
                    // If all children of the page is leafs (pages) - register pages.
                    for (int i = 0; i < kids.Length; i++)
                    {
                        this.pageList.Add(kids[i]);
                    }
                }
            }

            // Mark page tree node as not visited.
            node.DisposeDirectory("/Visited");
            node.EditXmlFile = false;
        }

        /// <summary>
        /// Full page-tree walk that builds pageList and pageObjectNumbers in document order. A node
        /// without /Kids is a page. For branches, /Parent is replaced by the resolved parent
        /// object, every kid is resolved and stored back, and kids that cannot be resolved to a
        /// dictionary are removed. The lists are appended to without clearing, so callers clear
        /// pageList first.
        /// </summary>
        internal void BuildStream(PdfCosDictionary node)
        {
            if (node["/Visited"] != null)
            {
                // Page tree branch or leaf has been already parsed.
                return;
            }

            // Mark page tree branch or leaf as visited.
            node["/Visited"] = PdfCosNull.Instance;

            // Try to obtain child nodes of this page tree node.
            // Child nodes is array of page tree nodes and pages.
            PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;
            if (kids == null)
            {
                PdfCosIndirectReference kidsRef = node[PdfNames.Kids] as PdfCosIndirectReference;
                if (kidsRef != null)
                {
                    // Kids can be present only in non-leaf nodes.
                    kids = this.DeployRegistry(kidsRef, this.securityHandler, true, "") as PdfCosArray;
                }
            }

            // Try to fix Parent reference to current branch node.
            PdfCosIndirectReference parentRef = node[PdfNames.Parent] as PdfCosIndirectReference;
            if (parentRef != null)
            {
                // With /Parent direct, the count adjustment below and the dictionary walk in
                // InheritPageBox can climb the tree without further lookups.
                node[PdfNames.Parent] = this.DeployRegistry(parentRef, this.securityHandler, true, "");
            }

            if (kids != null)
            {
                // This is page tree branch node.

                // Try to resolve references in array of child nodes.
                for (int i = 0; i < kids.Length; i++)
                {
                    PdfCosDictionary kidsObj = kids[i] as PdfCosDictionary;
                    if (kidsObj == null)
                    {
                        // If child node is reference - try to resolve it.
                        PdfCosIndirectReference kidsRef = kids[i] as PdfCosIndirectReference;
                        if (kidsRef != null)
                        {
                            kidsObj = this.DeployRegistry(kidsRef, this.securityHandler, true, "") as PdfCosDictionary;
                        }
                    }

                    if (kidsObj != null)
                    {
                        // Store resolved object in child nodes array.
                        kids[i] = kidsObj;
                        this.BuildStream(kidsObj as PdfCosDictionaryContainer);
                    }
                    else
                    {
                        // Remove child node, because it's object failed to be obtained.
                        kids.RemoveAt(i);
                        // Stepping back keeps the loop on the item that moved into the removed
                        // slot.
                        i--;

                        // Resolve invalid page count of pages in branches where defect child node is localized.
                        PdfCosDictionary currentDict = node;
                        PdfCosDictionary parentDict = node;
                        // Every ancestor's /Count drops by one for the removed kid. Example: a
                        // node with /Count 5 under a root with /Count 12 ends with 4 and 11.
                        // Counts already at 0 are left alone. The walk ends when /Parent is
                        // missing or does not resolve to a dictionary.
                        while (currentDict != null)
                        {
                            int cnt = currentDict.PublishAction(PdfNames.Count, 0);

                            if (cnt != 0)
                            {
                                cnt--;
                                currentDict[PdfNames.Count] = new PdfCosNumber(cnt);
                            }

                            parentDict = currentDict[PdfNames.Parent] as PdfCosDictionary;
                            if (parentDict == null)
                            {
                                PdfCosIndirectReference parentRef1 = currentDict[PdfNames.Parent] as PdfCosIndirectReference;

                                if (parentRef1 != null)
                                {
                                    parentDict = this.DeployRegistry(parentRef1, this.securityHandler, true, "") as PdfCosDictionary;
                                }
                            }

                            currentDict = parentDict;
                        }
                    }
                }

                kids.EditXmlFile = false;
            }
            else
            {
                // If object does not have any child nodes, it's leaf (page).
                this.pageList.Add(node);
                // Leaves are cast to PdfCosDictionaryContainer here. OriginalObjectNumber is what
                // RemoveTextFile(long) later searches to turn an object number into a page index.
                this.pageObjectNumbers.Add((node as PdfCosDictionaryContainer).OriginalObjectNumber);
            }

            // Mark page tree node as not visited.
            node.DisposeDirectory("/Visited");
            node.EditXmlFile = false;
        }

        /// <summary>
        /// Requires the /Pages dictionary set by OrderForm.
        /// </summary>
        internal void ConnectPackage()
        {
            PdfCosDictionary rootPages = this.catalog[PdfNames.Pages] as PdfCosDictionary;
            this.CollectPageObjectNumbers(rootPages);
        }

        /// <summary>
        /// Records page object numbers for the tree below node. This method itself handles only the
        /// node it is given. Each resolved child goes to BuildStream, which adds every leaf below
        /// it to both pageList and pageObjectNumbers. Unresolvable kids are skipped, without
        /// removal or /Count changes.
        /// </summary>
        private void CollectPageObjectNumbers(PdfCosDictionary node)
        {
            if (node["/Visited"] != null)
            {
                // Page tree branch or leaf has been already parsed.
                return;
            }

            // Mark page tree branch or leaf as visited.
            node["/Visited"] = PdfCosNull.Instance;

            // Try to obtain child nodes of this page tree node.
            // Child nodes is array of page tree nodes and pages.
            PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;
            if (kids == null)
            {
                PdfCosIndirectReference kidsRef = node[PdfNames.Kids] as PdfCosIndirectReference;
                if (kidsRef != null)
                {
                    // Kids can be present only in non-leaf nodes.
                    kids = this.DeployRegistry(kidsRef, this.securityHandler, true, "") as PdfCosArray;
                }
            }

            if (kids != null)
            {
                // This is page tree branch node.

                // Try to resolve references in array of child nodes.
                for (int i = 0; i < kids.Length; i++)
                {
                    PdfCosDictionary kidsObj = kids[i] as PdfCosDictionary;
                    if (kidsObj == null)
                    {
                        // If child node is reference - try to resolve it.
                        PdfCosIndirectReference kidsRef = kids[i] as PdfCosIndirectReference;
                        if (kidsRef != null)
                        {
                            kidsObj = this.DeployRegistry(kidsRef, this.securityHandler, true, "") as PdfCosDictionary;
                        }
                    }

                    if (kidsObj != null)
                    {
                        // Store resolved object in child nodes array.
                        kids[i] = kidsObj;
                        this.BuildStream(kidsObj as PdfCosDictionaryContainer);
                    }
                }

                kids.EditXmlFile = false;
            }
            else
            {
                // If object does not have any child nodes, it's leaf (page).
                this.pageObjectNumbers.Add((node as PdfCosDictionaryContainer).OriginalObjectNumber);
            }

            // Mark page tree node as not visited.
            node.DisposeDirectory("/Visited");
            node.EditXmlFile = false;
        }

        /// <summary>
        /// Parses every xref entry that has no cached object yet. Stream data is loaded when the
        /// stream dictionary has an indirect /Length. Entries of type 'o' load their whole object
        /// stream through ParseObjectStream, free entries get PdfCosNull, and entries with any
        /// other type character stay uncached.
        /// </summary>
        internal void SearchIcon()
        {
            for (int i = 0; i < this.xrefEntries.Length; i++)
            {
                if (this.xrefEntries[i] != null)
                {
                    if (this.xrefEntries[i].ReferencedObject == null)
                    {
                        switch (this.xrefEntries[i].Type)
                        {
                            case 'n':
                            {
                                // Seeking the shared reader positions the parser at the object.
                                this.fileReader.Seek(this.xrefEntries[i].Offset, SeekOrigin.Begin);
                                this.xrefEntries[i].ReferencedObject = this.objectParser.ParseIndirectObject(this.buffer, true, "");

                                PdfCosStream streamObj = this.xrefEntries[i].ReferencedObject as PdfCosStream;
                                if (streamObj == null)
                                {
                                    break;
                                }

                                // ViewOutline is used as the file position of the stream data;
                                // zero or less means there is nothing to read.
                                if (streamObj.ViewOutline <= 0)
                                {
                                    break;
                                }

                                if (streamObj.InternalStream != null)
                                {
                                    break;
                                }

                                // Only an indirect /Length is looked up here. With a direct one,
                                // the stream is left as parsed.
                                PdfCosIndirectReference streamLengthObjRef = streamObj[PdfNames.Length] as PdfCosIndirectReference;
                                if (streamLengthObjRef == null)
                                {
                                    break;
                                }

                                PdfCosNumber streamLengthObj = this.DeployRegistry(streamLengthObjRef, this.securityHandler, true, "") as PdfCosNumber;

                                // Check if inline image
                                if (streamLengthObj == null)
                                {
                                    // When the length object does not resolve to a number, the
                                    // size is taken as width × height × 3. For example, 100 × 50
                                    // gives 15000 bytes. A missing /Width or /Height reads as 0.
                                    int    inlWidth    = streamObj.PublishAction(PdfNames.Width, 0);
                                    int    inlHeight    = streamObj.PublishAction(PdfNames.Height, 0);

                                    streamLengthObj = new PdfCosNumber(inlWidth * inlHeight * 3);
                                }

                                if (streamLengthObj == null)
                                {
                                    break;
                                }

                                long tt = this.fileReader.Seek(streamObj.ViewOutline, SeekOrigin.Begin);
                                int    streamLength = (int)streamLengthObj.Value;
                                // The stream's RemoveTextFile and SequenceNumber go to
                                // ReadStreamData together with the current handler.
                                streamObj.InternalStream = this.objectParser.ReadStreamData(streamLength, (int)streamObj.RemoveTextFile, (int)streamObj.SequenceNumber, this.securityHandler, this.buffer);
                                break;
                            }
                            case 'o':
                            {
                                // For 'o' entries, Offset holds the object number of the
                                // containing object stream, which is resolved as an ordinary
                                // object with generation 0.
                                PdfCosIndirectReference    objStmRef   = new PdfCosIndirectReference((int)this.xrefEntries[i].Offset, 0);
                                PdfCosStream               objStm      = this.DeployRegistry(objStmRef, this.securityHandler, true, "") as PdfCosStream;

                                if (objStm != null)
                                {
                                    this.ParseObjectStream(objStm, i);
                                }
                                break;
                            }

                            case 'f':
                            {
                                this.xrefEntries[i].ReferencedObject = PdfCosNull.Instance;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads every remaining object in two passes. The first pass parses objects and object
        /// streams, and collects by xref index the streams whose data is still missing or empty.
        /// The second pass reads their data, using /Length when it gives a nonzero number and
        /// otherwise estimating the length from the next object's offset. Object streams are read
        /// at once in the first pass, because their contained objects can only be parsed from
        /// decoded data.
        /// </summary>
        internal void AttachCommand()
        {
            Dictionary<int, PdfCosStream>    streamDict         = new Dictionary<int, PdfCosStream>();

            // Now it's time to parse document's objects and then retrieve streams data.

            for (int i = 0; i < this.xrefEntries.Length; i++)
            {
                if ((this.xrefEntries[i] != null) && (this.xrefEntries[i].ReferencedObject == null))
                {
                    switch (this.xrefEntries[i].Type)
                    {
                        // If xref entry is object descriptor.

                        case 'n':
                        {
                            this.fileReader.Seek(this.xrefEntries[i].Offset, SeekOrigin.Begin);
                            this.xrefEntries[i].ReferencedObject = this.objectParser.ParseIndirectObject(this.buffer, true, "");

                            PdfCosStream streamObj = this.xrefEntries[i].ReferencedObject as PdfCosStream;
                            if (streamObj == null)
                            {
                                break;
                            }

                            if (streamObj.ViewOutline <= 0)
                            {
                                break;
                            }

                            // A stream whose data was already read and is not empty needs nothing
                            // more.
                            if ((streamObj.InternalStream != null) && (streamObj.InternalStream.Length != 0))
                            {
                                break;
                            }

                            // Register stream to retrieve data on next step.
                            streamDict[i] = streamObj;

                            break;
                        }

                        case 'o':
                        {
                            // if xref entry is object stream descriptor.

                            // Try to get stream object by its object number.
                            // If stream object was already parsed - it's not needed to parse xref stream.
                            PdfCosIndirectReference    objStmRef   = new PdfCosIndirectReference((int)this.xrefEntries[i].Offset, 0);
                            PdfCosStream               objStm      = this.DeployRegistry(objStmRef, this.securityHandler, true, "") as PdfCosStream;

                            if (objStm == null)
                            {
                                break;
                            }

                            // Data is read here so ParseObjectStream can decode the contained
                            // objects.
                            if (objStm.InternalStream == null)
                            {
                                PdfCosIndirectReference    streamLengthObjRef   = objStm[PdfNames.Length] as PdfCosIndirectReference;

                                if (streamLengthObjRef != null)
                                {
                                    PdfCosNumber streamLengthObj   = this.DeployRegistry(streamLengthObjRef, this.securityHandler, true, "") as PdfCosNumber;
                                    if (streamLengthObj != null)
                                    {
                                        long offset = this.fileReader.Seek(objStm.ViewOutline, SeekOrigin.Begin);
                                        int    streamLength = (int)streamLengthObj.Value;
                                        objStm.InternalStream = this.objectParser.ReadStreamData(streamLength, (int)objStm.RemoveTextFile, (int)objStm.SequenceNumber, this.securityHandler, this.buffer);

                                        // streamDict is keyed by xref index, which equals the
                                        // object number, so the object stream's own number removes
                                        // any first-pass registration and the data is not read
                                        // twice.
                                        bool removeResult = streamDict.Remove((int)objStm.OriginalObjectNumber);
                                    }
                                }
                            }

                            // An object stream whose data could not be read is skipped, and its
                            // contained objects stay uncached.
                            if (objStm.InternalStream == null)
                            {
                                break;
                            }

                            this.ParseObjectStream(objStm, i);

                            break;
                        }

                        case 'f':
                        {
                            this.xrefEntries[i].ReferencedObject = PdfCosNull.Instance;
                            break;
                        }
                    }
                }
            }

            if (streamDict.Count > 0)
            {
                long[] sortedOffsets = this.GetSortedOffsets();

                foreach (KeyValuePair<int, PdfCosStream>    entry in streamDict)
                {
                    PdfCosStream               streamObj      = entry.Value;

                    // Subtype decides below whether a guessed length goes through the end-marker
                    // trimming.
                    string                     sst            = streamObj.DeployRegistry("/Subtype", "");

                    PdfCosNumber               streamLengthObj   = null;
                    PdfCosIndirectReference    streamLengthObjRef   = streamObj[PdfNames.Length] as PdfCosIndirectReference;

                    if (streamLengthObjRef != null)
                    {
                        streamLengthObj = this.DeployRegistry(streamLengthObjRef, this.securityHandler, true, "") as PdfCosNumber;
                    }
                    else
                    {
                        streamLengthObj = streamObj[PdfNames.Length] as PdfCosNumber;
                    }

                    // A missing or unresolvable /Length counts as 0, which starts the estimate
                    // below.
                    if (streamLengthObj == null)
                    {
                        streamLengthObj = new PdfCosNumber(0);
                    }

                    bool hadZeroLen = false;

                    this.fileReader.Seek(streamObj.ViewOutline, SeekOrigin.Begin);

                    int    streamLength = (int)streamLengthObj.Value;

                    if (streamLength == 0)
                    {
                        // Estimates the length from the sorted object offsets. Entries equal to
                        // this object's offset are skipped, and the next larger one is taken as
                        // the end, or the file end when none remains. Example: an object at 1000
                        // whose data starts at 1040, with the next object at 1800, gets 760 bytes.
                        // When the offset is not found, the length stays 0 and an empty stream is
                        // stored.
                        long    curOffs    = this.xrefEntries[entry.Key].Offset;
                        int        index    = Array.IndexOf(sortedOffsets, curOffs);

                        if (index != -1)
                        {
                            while (index < sortedOffsets.Length)
                            {
                                if (sortedOffsets[index] != curOffs)
                                {
                                    break;
                                }

                                index++;
                            }

                            if (index == sortedOffsets.Length)
                            {
                                streamLength = (int)(this.objectParser.Stream.Length - streamObj.ViewOutline);
                            }
                            else
                            {
                                streamLength = (int)(sortedOffsets[index] - streamObj.ViewOutline);
                            }

                            hadZeroLen = true;
                        }
                    }

                    if (streamLength > 0)
                    {
                        // A guessed length runs past the data into the following bytes. For
                        // non-image streams, the bytes are therefore read raw through a fresh
                        // XmlFile handler, cut at the last endstream marker, and only then passed
                        // through the real handler.
                        if ((sst != "/Image") && hadZeroLen)
                        {
                            streamObj.InternalStream = this.objectParser.ReadStreamData(streamLength, (int)streamObj.RemoveTextFile, (int)streamObj.SequenceNumber, new XmlFile(), this.buffer);

                            byte[]    eos1    = new byte[] { (byte)'e', (byte)'n', (byte)'d', (byte)'s', (byte)'t', (byte)'r', (byte)'e', (byte)'a', (byte)'m' };
                            byte[]    eos2    = new byte[eos1.Length];

                            if (streamObj.InternalStream.Length > eos1.Length)
                            {
                                long    ix    = streamObj.InternalStream.Length - eos1.Length;
                                // Scans backwards from the last position where the nine-byte
                                // marker fits. The first match found is therefore the last
                                // occurrence, and the data is cut just before it.
                                for (; ix > 0; ix--)
                                {
                                    streamObj.InternalStream.Position = ix;
                                    streamObj.InternalStream.Read(eos2, 0, eos2.Length);

                                    if (EditorInfo.BytesEqual(eos1, 0, eos2, 0, eos1.Length))
                                    {
                                        break;
                                    }
                                }

                                if (ix > 0)
                                {
                                    streamObj.InternalStream.SetLength(ix);
                                }
                                else
                                {
                                    // When no marker is found, data of at most 21 bytes is dropped
                                    // and longer data is kept as read.
                                    if (streamObj.InternalStream.Length <= 9 + 12)
                                    {
                                        streamObj.InternalStream.SetLength(0);
                                    }
                                }
                            }
                            else
                            {
                                streamObj.InternalStream.SetLength(0);
                            }

                            // Decryption is skipped for empty data and when the handler is the
                            // plain XmlFile instance.
                            if ((streamObj.InternalStream.Length > 0) && !(this.securityHandler is XmlFile))
                            {
                                streamObj.InternalStream = this.securityHandler.BuildStream(streamObj.InternalStream, (int)streamObj.RemoveTextFile, (int)streamObj.SequenceNumber) as PdfStream;
                            }
                        }
                        else
                        {
                            // Images, and streams whose length came from /Length, are read
                            // straight through the current handler.
                            streamObj.InternalStream = this.objectParser.ReadStreamData(streamLength, (int)streamObj.RemoveTextFile, (int)streamObj.SequenceNumber, this.securityHandler, this.buffer);
                        }
                    }
                    else
                    {
                        // Streams with no usable length get an empty PdfBlockStream, so their
                        // InternalStream is not left null.
                        streamObj.InternalStream = new PdfBlockStream();
                    }
                }
            }
        }
        /// <summary>
        /// Returns the Offset of every xref slot in ascending order, with 0 for empty slots, so the
        /// array has one element per slot. AttachCommand uses it to find where the next object
        /// starts.
        /// </summary>
        private long[] GetSortedOffsets()
        {
            long[] sortedOffsets = new long[this.xrefEntries.Length];

            for (int i = 0; i < this.xrefEntries.Length; i++)
            {
                if (this.xrefEntries[i] != null)
                {
                    sortedOffsets[i] = this.xrefEntries[i].Offset;
                }
            }

            Array.Sort(sortedOffsets);
            return sortedOffsets;
        }

        /// <summary>
        /// Looks up a name first in the catalog and then, when it is absent there, in the catalog's
        /// /Names dictionary. That dictionary is resolved and written back if it is a reference. A
        /// found reference is resolved, and arrays, dictionaries and Cos objects are resolved
        /// recursively. An unknown name leaves everything unchanged.
        /// </summary>
        internal void AttachMenu(string name)
        {
            PdfCosDictionary names = this.catalog;
            PdfCosObject namedObj = names[name];

            if (namedObj == null)
            {
                // If form has embedded javascript then name dictionary is such like following:
                // {"/JavaScript" << "/Names" [(Name1) (JS1) (Name2) (JS2)...] >>}

                PdfCosDictionary cd = names[PdfNames.Names] as PdfCosDictionary;

                if (cd == null)
                {
                    PdfCosIndirectReference cdRef = this.catalog[PdfNames.Names] as PdfCosIndirectReference;
                    if (cdRef != null)
                    {
                        cd = this.DeployRegistry(cdRef, this.securityHandler, true, "") as PdfCosDictionary;
                        if (cd != null)
                        {
                            this.catalog[PdfNames.Names] = cd;
                        }
                    }
                }

                if (cd != null)
                {
                    names = cd;
                    namedObj = names[name];
                }
            }

            if (namedObj != null)
            {
                if (namedObj.Type == PdfCosObjectType.IndirectReference)
                {
                    namedObj = this.DeployRegistry(namedObj as PdfCosIndirectReference, this.securityHandler, true, "");
                }
            }

            if (namedObj != null)
            {
                // Written back to the dictionary the name was found in, which is /Names when the
                // catalog lacked it.
                names[name] = namedObj;

                if ((namedObj.Type == PdfCosObjectType.Array) || (namedObj.Type == PdfCosObjectType.Dictionary) || (namedObj.Type == PdfCosObjectType.Cos))
                {
                    this.ResolveReferences(namedObj, false, true);
                }
            }
        }

        /// <summary>
        /// Runs CollectPages first, which appends to pageList without clearing it. It then resolves
        /// /Outlines with resetContainers set, which zeroes RemoveTextFile and sets the EditXmlFile
        /// flag on the Cos containers reached. Returns null when the catalog has no outline
        /// dictionary. The resolved outline is not stored back in the catalog.
        /// </summary>
        internal PdfCosDictionary SplitDockingPane()
        {
            this.CollectPages(this.catalog[PdfNames.Pages] as PdfCosDictionary);

            PdfCosDictionary outlineDict = this.catalog[PdfNames.Outlines] as PdfCosDictionary;
            if (outlineDict == null)
            {
                PdfCosIndirectReference    outlineRef    = this.catalog[PdfNames.Outlines] as PdfCosIndirectReference;

                if (outlineRef != null)
                {
                    outlineDict = this.DeployRegistry(outlineRef, this.securityHandler, true, "") as PdfCosDictionary;
                }
            }

            if (outlineDict != null)
            {
                this.ResolveReferences(outlineDict, true, true);
            }

            return outlineDict;
        }

        /// <summary>
        /// Resolves /Names and its /JavaScript tree, writes both back into their parents, and
        /// resolves every reference below the tree with containers reset. Does nothing when either
        /// level is missing.
        /// </summary>
        internal void DetachMethod()
        {
            PdfCosDictionary names = this.catalog[PdfNames.Names] as PdfCosDictionary;
            if (names == null)
            {
                PdfCosIndirectReference namesRef = this.catalog[PdfNames.Names] as PdfCosIndirectReference;
                if (namesRef != null)
                {
                    names = this.DeployRegistry(namesRef, this.securityHandler, true, "") as PdfCosDictionary;
                    if (names != null)
                    {
                        this.catalog[PdfNames.Names] = names;
                    }
                }
            }

            if (names != null)
            {
                PdfCosDictionary scriptsDict = names[PdfNames.JavaScript] as PdfCosDictionary;
                if (scriptsDict == null)
                {
                    PdfCosIndirectReference scriptsDictRef = names[PdfNames.JavaScript] as PdfCosIndirectReference;
                    if (scriptsDictRef != null)
                    {
                        scriptsDict = this.DeployRegistry(scriptsDictRef, this.securityHandler, true, "") as PdfCosDictionary;
                    }
                }

                if (scriptsDict != null)
                {
                    names[PdfNames.JavaScript] = scriptsDict;
                    this.ResolveReferences(scriptsDict, true, true);
                }
            }
        }

        /// <summary>
        /// Same pattern for /EmbeddedFiles. loadStreams is passed through, so the caller decides
        /// whether embedded file data is read now.
        /// </summary>
        internal void OrderSolution(bool loadStreams)
        {
            PdfCosDictionary names = this.catalog[PdfNames.Names] as PdfCosDictionary;
            if (names == null)
            {
                PdfCosIndirectReference namesRef = this.catalog[PdfNames.Names] as PdfCosIndirectReference;
                if (namesRef != null)
                {
                    names = this.DeployRegistry(namesRef, this.securityHandler, true, "") as PdfCosDictionary;
                    if (names != null)
                    {
                        this.catalog[PdfNames.Names] = names;
                    }
                }
            }

            if (names != null)
            {
                PdfCosDictionary attachmentsDict = names[PdfNames.EmbeddedFiles] as PdfCosDictionary;
                if (attachmentsDict == null)
                {
                    PdfCosIndirectReference attachmentsDictRef = names[PdfNames.EmbeddedFiles] as PdfCosIndirectReference;
                    if (attachmentsDictRef != null)
                    {
                        attachmentsDict = this.DeployRegistry(attachmentsDictRef, this.securityHandler, true, "") as PdfCosDictionary;
                    }
                }

                if (attachmentsDict != null)
                {
                    names[PdfNames.EmbeddedFiles] = attachmentsDict;
                    this.ResolveReferences(attachmentsDict, true, loadStreams);
                }
            }
        }

        /// <summary>
        /// Same pattern for the /Dests name tree, always with stream data loaded.
        /// </summary>
        internal void SortContext()
        {
            PdfCosDictionary names = this.catalog[PdfNames.Names] as PdfCosDictionary;
            if (names == null)
            {
                PdfCosIndirectReference namesRef = this.catalog[PdfNames.Names] as PdfCosIndirectReference;
                if (namesRef != null)
                {
                    names = this.DeployRegistry(namesRef, this.securityHandler, true, "") as PdfCosDictionary;
                    if (names != null)
                    {
                        this.catalog[PdfNames.Names] = names;
                    }
                }
            }

            if (names != null)
            {
                PdfCosDictionary destinationsDict = names[PdfNames.Dests] as PdfCosDictionary;
                if (destinationsDict == null)
                {
                    PdfCosIndirectReference destinationsDictRef = names[PdfNames.Dests] as PdfCosIndirectReference;
                    if (destinationsDictRef != null)
                    {
                        destinationsDict = this.DeployRegistry(destinationsDictRef, this.securityHandler, true, "") as PdfCosDictionary;
                    }
                }

                if (destinationsDict != null)
                {
                    names[PdfNames.Dests] = destinationsDict;
                    this.ResolveReferences(destinationsDict, true, true);
                }
            }
        }

        /// <summary>
        /// Returns page pageNumber, counted from 0, with its direct entries resolved. Throws
        /// ArgumentOutOfRangeException outside 0..pageCount-1. Annotations and contents are
        /// resolved only on request, and /Resources is resolved with six of its sub-entries one
        /// level deep. Every other reference, /Parent included, is replaced by its object.
        /// </summary>
        internal PdfCosDictionary ShowToolbox(int pageNumber, bool resolveAnnotations, bool resolveContents)
        {
            if ((pageNumber < 0) || (pageNumber >= this.pageCount))
            {
                throw new ArgumentOutOfRangeException("pageNumber");
            }

            // Get specified page.
            PdfCosDictionary page = this.ExtractIcon(pageNumber);

            // Keys yields a string array, as ResolveReferences shows, so writing page entries
            // inside the loop does not disturb the iteration.
            foreach (string key in page.Keys)
            {
                switch (key)
                {
                    case "/Annots":
                    {
                        // Annotations are resolved recursively without resetting containers; their
                        // links to pages stay as references.
                        if (resolveAnnotations)
                        {
                            this.ResolveReferences(page[PdfNames.Annots], false, true);
                        }
                        break;
                    }

                    case "/Contents":
                    {
                        if (resolveContents)
                        {
                            PdfCosObject contentsObj = page[PdfNames.Contents];
                            // Only an indirect /Contents is reworked; a direct array is left as it
                            // is.
                            if (contentsObj.Type == PdfCosObjectType.IndirectReference)
                            {
                                // Page can contain single stream object.
                                // Stream object reference.
                                PdfCosIndirectReference contentsRef = contentsObj as PdfCosIndirectReference;
                                long    id       = contentsRef.ObjectNumber;

                                // Resolve reference.
                                contentsObj = this.DeployRegistry(contentsRef, this.securityHandler, true, "");

                                // A Cos-typed result is kept as a reference inside a new
                                // one-element array, so /Contents becomes an array. The cached
                                // object is dropped, so the next lookup of that number parses it
                                // again.
                                if (contentsObj.Type == PdfCosObjectType.Cos)
                                {
                                    // Drop cached stream object.

                                    this.xrefEntries[id].ReferencedObject = null;

                                    // Resolved object is stream.
                                    PdfCosArray contentsArray = new PdfCosArray();
                                    contentsArray.Add(contentsRef);
                                    page[PdfNames.Contents] = contentsArray;
                                }
                                else
                                {
                                    // An array is stored directly, but its cache slot is cleared
                                    // as well. Later lookups of the same number therefore parse a
                                    // fresh array instead of returning the one now held by this
                                    // page.
                                    if (contentsObj.Type == PdfCosObjectType.Array)
                                    {
                                        // Drop cached array object.
                                        this.xrefEntries[id].ReferencedObject = null;
                                        page[PdfNames.Contents] = contentsObj;
                                    }
                                }
                            }
                        }
                        break;
                    }

                    case "/Resources":
                    {
                        // Try to resolve page resource.
                        PdfCosObject resources = page[PdfNames.Resources];
                        if (resources.Type == PdfCosObjectType.IndirectReference)
                        {
                            resources = this.DeployRegistry(resources as PdfCosIndirectReference, this.securityHandler, true, "");
                        }

                        // A reference that does not resolve leaves the original entry untouched.
                        if (resources == null)
                        {
                            break;
                        }

                        // Store resolved resources.
                        page[PdfNames.Resources] = resources;

                        // Only these six sub-entries are resolved, and only one level deep: their
                        // own members stay as references.
                        PdfCosDictionary resourcesDict = resources as PdfCosDictionary;

                        PdfCosIndirectReference fontsRef = resourcesDict[PdfNames.Font] as PdfCosIndirectReference;

                        if (fontsRef != null)
                        {
                            resourcesDict[PdfNames.Font] = this.DeployRegistry(fontsRef, this.securityHandler, true, "");
                        }

                        PdfCosIndirectReference xobjsRef = resourcesDict[PdfNames.XObject] as PdfCosIndirectReference;

                        if (xobjsRef != null)
                        {
                            resourcesDict[PdfNames.XObject] = this.DeployRegistry(xobjsRef, this.securityHandler, true, "");
                        }

                        PdfCosIndirectReference colorSpaceRef = resourcesDict[PdfNames.ColorSpace] as PdfCosIndirectReference;

                        if (colorSpaceRef != null)
                        {
                            resourcesDict[PdfNames.ColorSpace] = this.DeployRegistry(colorSpaceRef, this.securityHandler, true, "");
                        }

                        PdfCosIndirectReference patternRef = resourcesDict[PdfNames.Pattern] as PdfCosIndirectReference;

                        if (patternRef != null)
                        {
                            resourcesDict[PdfNames.Pattern] = this.DeployRegistry(patternRef, this.securityHandler, true, "");
                        }

                        PdfCosIndirectReference shadingRef = resourcesDict[PdfNames.Shading] as PdfCosIndirectReference;

                        if (shadingRef != null)
                        {
                            resourcesDict[PdfNames.Shading] = this.DeployRegistry(shadingRef, this.securityHandler, true, "");
                        }

                        PdfCosIndirectReference propertiesRef = resourcesDict[PdfNames.Properties] as PdfCosIndirectReference;

                        if (propertiesRef != null)
                        {
                            resourcesDict[PdfNames.Properties] = this.DeployRegistry(propertiesRef, this.securityHandler, true, "");
                        }

                        resourcesDict.EditXmlFile = false;

                        break;
                    }

                    default:
                    {
                        // Any other indirect value is resolved in place, and a null result
                        // replaces the entry as well.
                        PdfCosObject tempObj = page[key];
                        if (tempObj.Type == PdfCosObjectType.IndirectReference)
                        {
                            // Try to resolve all other reference objects.
                            tempObj = this.DeployRegistry(tempObj as PdfCosIndirectReference, this.securityHandler, true, "");
                            page[key] = tempObj;
                        }

                        break;
                    }
                }
            }

            page.EditXmlFile = false;

            return page;
        }

        /// <summary>
        /// Collects pages by number and prepares each one: resources, page boxes and rotation are
        /// inherited from the tree. With copyPages, each page is replaced by the result of
        /// QueueService.AllocatePath and fully resolved. pageNumbers may repeat and come in any
        /// order. Each position in the returned array matches the same position in pageNumbers.
        /// </summary>
        internal PdfCosDictionary[] ExtractEmulator(int[] pageNumbers, bool copyPages, bool shareObjects)
        {
            PdfXrefEntry[] tempRefs = this.xrefEntries;

            // When copying without sharing, resolution runs against a table of PdfXrefEntry
            // copies, so objects cached during the copy go into those copies. The original table
            // is put back at the end of the method.
            if (copyPages && !shareObjects)
            {
                PdfXrefEntry[] lockedRefs = new PdfXrefEntry[this.xrefEntries.Length];
                for (int i = 0; i < lockedRefs.Length; i++)
                {
                    if (this.xrefEntries[i] != null)
                    {
                        lockedRefs[i] = new PdfXrefEntry(this.xrefEntries[i]);
                    }
                }

                this.xrefEntries = lockedRefs;
            }

            PdfCosDictionary[]    pages    = new PdfCosDictionary[pageNumbers.Length];

            for (int i = 0; i < pageNumbers.Length; i++)
            {
                PdfCosDictionary    page   = null;

                int                    index  = pageNumbers[i];
                // pageList entries that are still references, and indexes past the end of the
                // list, fall back to a tree walk through ExtractIcon, which checks the range.
                if (index < this.pageList.Count)
                {
                    page = this.pageList[index] as PdfCosDictionary;
                }

                if (page == null)
                {
                    // Get specified page.
                    page = this.ExtractIcon(pageNumbers[i]);
                }

                // Resources are inherited before copying, so the copy carries the merged
                // dictionary.
                this.InheritResources(page);

                if (copyPages)
                {
                    // The original object number is saved and put back on the copy, so the copy
                    // still carries its source page's number.
                    long    backUp    = (page as PdfCosDictionaryContainer).OriginalObjectNumber;
                    page = QueueService.AllocatePath(page);
                    (page as PdfCosDictionaryContainer).OriginalObjectNumber = backUp;

                    // ResolveReferences keeps /Page and /Pages objects as references, so the copy
                    // does not pull in the whole page tree. The inheritance helpers below follow
                    // such indirect parents through the xref cache.
                    this.ResolveReferences(page, true, true);

                    // Copy annotations for direct resolving.
                    PdfCosArray annots = page[PdfNames.Annots] as PdfCosArray;
                    if (annots != null)
                    {
                        // A fresh array replaces /Annots, so changing the copy's annotation list
                        // leaves the resolved source array unchanged; the annotation objects
                        // themselves are shared.
                        PdfCosArray newAnnots = new PdfCosArray();
                        for (int j = 0; j < annots.Length; j++)
                        {
                            newAnnots.Add(annots[j]);
                        }

                        page[PdfNames.Annots] = newAnnots;
                    }
                }

                // Boxes and rotation are inherited after copying, so they land on the returned
                // page.
                this.InheritPageBox(page, PdfNames.MediaBox);
                this.InheritPageBox(page, PdfNames.CropBox);
                this.InheritPageBox(page, PdfNames.TrimBox);
                this.InheritPageBox(page, PdfNames.BleedBox);
                this.InheritPageBox(page, PdfNames.ArtBox);
                this.InheritRotation(page);

                pages[i] = page;
            }

            // Restores the table that was active on entry. Entries cached in the temporary copies
            // are dropped with it, though the returned pages keep the objects they already hold.
            this.xrefEntries = tempRefs;
            return pages;
        }

        /// <summary>
        /// Copies boxName from the nearest ancestor when the page lacks it. Which walk runs depends
        /// on the form of /Parent. An indirect parent is followed only through entries already
        /// cached in the xref table, and only a direct box array is taken. A direct parent
        /// dictionary is climbed through direct /Parent links, and an indirect box there may be
        /// resolved through the cache. Example: a page without /CropBox, under a node without one,
        /// under a root with a /CropBox array, receives the root's array.
        /// </summary>
        private void InheritPageBox(PdfCosDictionary page, PdfCosName boxName)
        {
            // Page boxes are inheritable from parent page tree nodes.
            if (page[boxName] == null)
            {
                PdfCosArray mediaBoxObj = null;

                if (page[PdfNames.Parent] != null)
                {
                    PdfCosIndirectReference parentRef = page[PdfNames.Parent] as PdfCosIndirectReference;
                    while (parentRef != null)
                    {
                        // An uncached or missing parent ends the walk, so nothing is parsed in
                        // this loop.
                        PdfXrefEntry parentRefData = this.UncheckDockingPane[parentRef.ObjectNumber];
                        if (parentRefData == null)
                        {
                            break;
                        }

                        PdfCosDictionary parentDict = parentRefData.ReferencedObject as PdfCosDictionary;
                        if (parentDict == null)
                        {
                            break;
                        }

                        mediaBoxObj = parentDict[boxName] as PdfCosArray;
                        if (mediaBoxObj != null)
                        {
                            break;
                        }

                        parentRef = parentDict[PdfNames.Parent] as PdfCosIndirectReference;
                    }

                    PdfCosDictionary parent = page[PdfNames.Parent] as PdfCosDictionary;
                    while (parent != null)
                    {
                        mediaBoxObj = parent[boxName] as PdfCosArray;
                        if (mediaBoxObj == null)
                        {
                            PdfCosIndirectReference mediaBoxObjRef = parent[boxName] as PdfCosIndirectReference;
                            if (mediaBoxObjRef != null)
                            {
                                PdfXrefEntry mediaBoxObjRefData = this.UncheckDockingPane[mediaBoxObjRef.ObjectNumber];
                                if (mediaBoxObjRefData == null)
                                {
                                    break;
                                }

                                if (mediaBoxObjRefData.ReferencedObject == null)
                                {
                                    mediaBoxObjRefData.ReferencedObject = this.DeployRegistry(mediaBoxObjRef, this.securityHandler, true, "") as PdfCosArray;
                                }

                                mediaBoxObj = mediaBoxObjRefData.ReferencedObject as PdfCosArray;
                            }
                        }

                        if (mediaBoxObj != null)
                        {
                            break;
                        }

                        parent = parent[PdfNames.Parent] as PdfCosDictionary;
                    }
                }

                if (mediaBoxObj != null)
                {
                    page[boxName] = mediaBoxObj;
                }
            }
        }

        /// <summary>
        /// Same two-walk inheritance as InheritPageBox, applied to /Rotate. The value found is
        /// stored on the page only when it is a PdfCosNumber.
        /// </summary>
        private void InheritRotation(PdfCosDictionary page)
        {
            // Page rotation is inheritable from parent page tree nodes.
            if (page[PdfNames.Rotate] == null)
            {
                PdfCosNumber rotationObj = null;

                if (page[PdfNames.Parent] != null)
                {
                    PdfCosIndirectReference parentRef = page[PdfNames.Parent] as PdfCosIndirectReference;
                    while (parentRef != null)
                    {
                        PdfXrefEntry parentRefData = this.UncheckDockingPane[parentRef.ObjectNumber];
                        if (parentRefData == null)
                        {
                            break;
                        }

                        PdfCosDictionary parentDict = parentRefData.ReferencedObject as PdfCosDictionary;
                        if (parentDict == null)
                        {
                            break;
                        }

                        rotationObj = parentDict[PdfNames.Rotate] as PdfCosNumber;
                        if (rotationObj != null)
                        {
                            break;
                        }

                        parentRef = parentDict[PdfNames.Parent] as PdfCosIndirectReference;
                    }

                    PdfCosDictionary parent = page[PdfNames.Parent] as PdfCosDictionary;
                    while (parent != null)
                    {
                        rotationObj = parent[PdfNames.Rotate] as PdfCosNumber;
                        if (rotationObj == null)
                        {
                            PdfCosIndirectReference rotationObjRef = parent[PdfNames.Rotate] as PdfCosIndirectReference;
                            if (rotationObjRef != null)
                            {
                                PdfXrefEntry rotateRefData = this.UncheckDockingPane[rotationObjRef.ObjectNumber];
                                if (rotateRefData == null)
                                {
                                    break;
                                }

                                if (rotateRefData.ReferencedObject == null)
                                {
                                    rotateRefData.ReferencedObject = this.DeployRegistry(rotationObjRef, this.securityHandler, true, "") as PdfCosArray;
                                }

                                rotationObj = rotateRefData.ReferencedObject as PdfCosNumber;
                            }
                        }

                        if (rotationObj != null)
                        {
                            break;
                        }

                        parent = parent[PdfNames.Parent] as PdfCosDictionary;
                    }
                }

                if (rotationObj != null)
                {
                    page[PdfNames.Rotate] = rotationObj;
                }
            }
        }

        /// <summary>
        /// Merges the page's resources with those of the nearest ancestor that has any, using the
        /// same two walks as InheritPageBox. In the direct-parent walk, an indirect ancestor
        /// /Resources is resolved through the cache and parsed if it is not loaded yet.
        /// </summary>
        private void InheritResources(PdfCosDictionary page)
        {
            PdfCosDictionary parentRes = null;

            if (page[PdfNames.Parent] != null)
            {
                PdfCosIndirectReference parentRef = page[PdfNames.Parent] as PdfCosIndirectReference;

                while (parentRef != null)
                {
                    PdfXrefEntry parentRefData = this.UncheckDockingPane[parentRef.ObjectNumber];

                    if (parentRefData == null)
                    {
                        break;
                    }

                    PdfCosDictionary parentDict = parentRefData.ReferencedObject as PdfCosDictionary;
                    if (parentDict == null)
                    {
                        break;
                    }

                    parentRes = parentDict[PdfNames.Resources] as PdfCosDictionary;
                    if (parentRes != null)
                    {
                        break;
                    }

                    parentRef = parentDict[PdfNames.Parent] as PdfCosIndirectReference;
                }

                PdfCosDictionary parent = page[PdfNames.Parent] as PdfCosDictionary;

                while (parent != null)
                {
                    parentRes = parent[PdfNames.Resources] as PdfCosDictionary;

                    if (parentRes == null)
                    {
                        PdfCosIndirectReference parentResRef = parent[PdfNames.Resources] as PdfCosIndirectReference;
                        if (parentResRef != null)
                        {
                            PdfXrefEntry parentResRefData = this.UncheckDockingPane[parentResRef.ObjectNumber];
                            if (parentResRefData != null)
                            {
                                if (parentResRefData.ReferencedObject == null)
                                {
                                    parentResRefData.ReferencedObject = this.DeployRegistry(parentResRef, this.securityHandler, true, "");
                                }

                                parentRes = parentResRefData.ReferencedObject as PdfCosDictionary;
                            }
                        }
                    }

                    if (parentRes != null)
                    {
                        break;
                    }

                    parent = parent[PdfNames.Parent] as PdfCosDictionary;
                }
            }

            // An indirect page /Resources is resolved through the cache and parsed when not loaded
            // yet.
            PdfCosDictionary pageRes = page[PdfNames.Resources] as PdfCosDictionary;

            if (pageRes == null)
            {
                PdfCosIndirectReference pageResRef = page[PdfNames.Resources] as PdfCosIndirectReference;
                if (pageResRef != null)
                {
                    PdfXrefEntry pageResRefData = this.UncheckDockingPane[pageResRef.ObjectNumber];
                    if (pageResRefData != null)
                    {
                        if (pageResRefData.ReferencedObject == null)
                        {
                            pageResRefData.ReferencedObject = this.DeployRegistry(pageResRef, this.securityHandler, true, "");
                        }

                        pageRes = pageResRefData.ReferencedObject as PdfCosDictionary;

                        // Workaround for non-conforming files - remove Type key from resources dictionary.
                        if (pageRes != null)
                        {
                            pageRes[PdfNames.Type] = null;
                        }
                    }
                }
            }

            // When both are present and differ, ViewTable.MergeResources combines them and its
            // result is used. If the page has none, the ancestor's dictionary is used as is. If no
            // ancestor has any, pageRes becomes null and the page keeps its original entry.
            if ((pageRes != null) && (parentRes != null))
            {
                if (pageRes != parentRes)
                {
                    // Parent dictionary modify page resources dictionary.
                    pageRes = ViewTable.MergeResources(pageRes, parentRes);
                }
            }
            else
            {
                pageRes = parentRes;
            }

            if (pageRes != null)
            {
                // A Cos-typed result is rebuilt as a plain PdfCosDictionary from its
                // RemoveActivator value before being stored.
                if (pageRes.Type == PdfCosObjectType.Cos)
                {
                    pageRes = new PdfCosDictionary(pageRes.RemoveActivator);
                }

                page[PdfNames.Resources] = pageRes;
            }
        }

        /// <summary>
        /// Builds a new page dictionary without /Parent that holds only the boxes, /Rotate,
        /// /Contents, /Resources, /Group and /Annots of the page. MediaBox and CropBox are first
        /// inherited into the source page. Everything reachable is resolved with containers reset.
        /// /Annots gets a fresh array, so the returned page's list can change without touching the
        /// source list.
        /// </summary>
        internal PdfCosDictionary UpdateContext(int pageNumber)
        {
            if ((pageNumber < 0) || (pageNumber >= this.pageCount))
            {
                throw new ArgumentOutOfRangeException("pageNumber");
            }

            PdfCosDictionary defPageDict = this.ExtractIcon(pageNumber);

            this.InheritPageBox(defPageDict, PdfNames.MediaBox);
            this.InheritPageBox(defPageDict, PdfNames.CropBox);

            PdfCosDictionary    newPage           = new PdfCosDictionary();
            newPage[PdfNames.MediaBox] = defPageDict[PdfNames.MediaBox];
            newPage[PdfNames.CropBox]  = defPageDict[PdfNames.CropBox];
            newPage[PdfNames.Rotate]     = defPageDict[PdfNames.Rotate];
            newPage[PdfNames.Contents] = defPageDict[PdfNames.Contents];
            newPage[PdfNames.Resources]   = defPageDict[PdfNames.Resources];
            newPage[PdfNames.Group]      = defPageDict[PdfNames.Group];
            newPage[PdfNames.Annots]      = defPageDict[PdfNames.Annots];

            this.ResolveReferences(newPage, true, true);

            // Each page must have media box, and must be inheritable.
            this.InheritPageBox(newPage, PdfNames.MediaBox);
            this.InheritPageBox(newPage, PdfNames.CropBox);

            // Copy annotations for direct resolving.
            PdfCosArray annots = newPage[PdfNames.Annots] as PdfCosArray;
            if (annots != null)
            {
                PdfCosArray newAnnots = new PdfCosArray();
                for (int i = 0; i < annots.Length; i++)
                {
                    newAnnots.Add(annots[i]);
                }

                newPage[PdfNames.Annots] = newAnnots;
            }

            return newPage;
        }

        #endregion

        #region Protected properties

        /// <summary>
        /// Exposes the parser that shares fileReader's position.
        /// </summary>
        internal MenuContext FreeSolution
        {
            get { return this.objectParser; }
        }

        /// <summary>
        /// XmlFile until CleanDrive or ResolveOptions processes an encryption dictionary.
        /// </summary>
        internal PdfSecurityHandler DisableMenuItem
        {
            get { return this.securityHandler; }
        }

        internal string HidePackage
        {
            get { return this.pdfVersion; }
        }

        /// <summary>
        /// Zero until RemoveActivator runs, and -1 when no startxref keyword was found.
        /// </summary>
        internal long OpenStore
        {
            get { return this.startXrefOffset; }
        }

        /// <summary>
        /// Meaningful only after a section has been read; false before that.
        /// </summary>
        internal bool SaveSolution
        {
            get { return this.usesXrefStreams; }
        }

        internal ActivatorSettings EditXmlFile
        {
            get { return this.catalog; }
        }

        internal PdfCosDictionary DisconnectPciture
        {
            get { return this.ocProperties; }
        }

        internal PdfCosDictionary ToggleFunction
        {
            get { return this.acroForm; }
        }

        internal PdfCosDictionaryContainer CleanEmulator
        {
            get { return this.documentInfo; }
        }

        internal PdfXrefEntry[] UncheckDockingPane
        {
            get { return this.xrefEntries; }
        }

        /// <summary>
        /// The live list, not a copy.
        /// </summary>
        internal List<PdfCosObject> DisableDeployment
        {
            get { return this.pageList; }
        }

        /// <summary>
        /// The setter changes the limit that ExtractIcon, ShowToolbox and UpdateContext check page
        /// numbers against.
        /// </summary>
        internal int UnregisterDirectory
        {
            get { return this.pageCount; }
            set { this.pageCount = value; }
        }

        /// <summary>
        /// Number of xref slots, one more than the highest object number the table can hold.
        /// </summary>
        internal long EnableResource
        {
            get { return this.xrefEntries.Length; }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Loads the cross-reference data through the normal chain and reports whether it is
        /// usable. That requires a %PDF- marker within the first 1024 bytes, a positive startxref
        /// offset, a readable section chain, every 'n' entry pointing inside the file, and a /Root
        /// that resolves to a PdfCosDictionaryContainer. As a side effect, it installs the plain
        /// XmlFile handler.
        /// </summary>
        internal bool RemoveActivator()
        {
            bool    result    = false;
            int        start    = this.FormatTextFile();
            if (start >= 0)
            {
                this.startXrefOffset = this.ConnectTemplate();

                if (this.startXrefOffset > 0)
                {
                    // The marker index is passed on, so a section can be retried with offsets
                    // shifted by it; see AllocateReference.
                    if (this.AddToolbar(this.buffer, this.startXrefOffset, start))
                    {
                        result = true;

                        for (int i = 0; i < this.xrefEntries.Length; i++)
                        {
                            if ((this.xrefEntries[i] != null))
                            {
                                if ((this.xrefEntries[i].Type == 'n'))
                                {
                                    // One offset outside the file is enough to reject the whole
                                    // table.
                                    if ((this.xrefEntries[i].Offset >= 0) &&
                                        (this.xrefEntries[i].Offset < this.fileReader.Length))
                                    {
                                        continue;
                                    }

                                    result = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            if (result)
            {
                // The root is read without decryption here; encryption is set up only by
                // CleanDrive or ResolveOptions.
                this.securityHandler = new XmlFile();
                PdfCosDictionaryContainer rootObj = null;
                PdfCosIndirectReference rootRef = this.trailers[0][PdfNames.Root] as PdfCosIndirectReference;

                if (rootRef != null)
                {
                    rootObj = this.DeployRegistry(rootRef, this.securityHandler, true, "") as PdfCosDictionaryContainer;
                }

                result = rootObj != null;
            }
            return result;
        }

        /// <summary>
        /// Creates the table on first use and afterwards only grows it, keeping existing entries; a
        /// smaller length is ignored. Example: a table of 10 slots asked for 25 becomes 25 slots
        /// with the first 10 copied.
        /// </summary>
        private void ResizeXref(long length)
        {
            // Resize the Xref array.
            if (this.xrefEntries == null)
            {
                this.xrefEntries = new PdfXrefEntry[length];
                return;
            }

            if (length > this.xrefEntries.Length)
            {
                PdfXrefEntry[] newXref = new PdfXrefEntry[length];
                Array.Copy(this.xrefEntries, 0, newXref, 0, this.xrefEntries.Length);
                this.xrefEntries = newXref;
            }
        }

        /// <summary>
        /// Searches the first 1024 bytes for %PDF- and returns its index, or -1. The version is the
        /// three bytes after the five-byte marker, so "%PDF-1.7" found at 0 gives version 1.7 and
        /// returns 0.
        /// </summary>
        internal int FormatTextFile()
        {
            // Check if header is present at the top of the file
            this.fileReader.Seek(0, SeekOrigin.Begin);
            this.fileReader.Read(this.buffer, 0, 1024);

            byte[] strPDFPattern = new byte[] { (byte)'%', (byte)'P', (byte)'D', (byte)'F', (byte)'-' };
            int startIndex = EditorInfo.IndexOf(this.buffer, 0, strPDFPattern);
            if (startIndex >= 0)
            {
                this.pdfVersion = BitmapManager.Instance.Decode(this.buffer, startIndex + 5, 3);
            }

            return startIndex;
        }

        /// <summary>
        /// Reads at most the last 4096 bytes, searches backwards for startxref, then parses the
        /// decimal number that follows any whitespace. Returns -1 when the keyword is absent.
        /// Example: in a 10000-byte file the window starts at 5904, and in a 3000-byte file it
        /// starts at 0.
        /// </summary>
        internal long ConnectTemplate()
        {
            // Find XrefStart position

            byte[] buffer = new byte[4096];
            long xrefOffset = -1;
            long startPos = (this.fileReader.Length < buffer.Length ? 0 : this.fileReader.Length - buffer.Length);
            this.fileReader.Seek(startPos, SeekOrigin.Begin);

            int            bytesRcv    = this.fileReader.Read(buffer, 0, buffer.Length);

            if (bytesRcv > 0)
            {
                byte[]        strStartXrefPattern    = new byte[] { (byte)'s', (byte)'t', (byte)'a', (byte)'r', (byte)'t', (byte)'x', (byte)'r', (byte)'e', (byte)'f' };

                // Search for "startxref" from the end to define xref location
                for (int i = bytesRcv - strStartXrefPattern.Length; i >= 0; i--)
                {
                    // Searching backwards makes the last occurrence win, which is the one written
                    // by the newest update.
                    if (EditorInfo.BytesEqual(buffer, i, strStartXrefPattern, 0, strStartXrefPattern.Length))
                    {
                        // Got startxref position.
                        i += (int)strStartXrefPattern.Length;

                        while (EditorInfo.IsWhiteSpace(buffer[i]) && (i < bytesRcv))
                        {
                            i++;
                        }

                        int    numStart    = i;
                        for (; (buffer[i] >= 48 && buffer[i] <= 57) && (i < bytesRcv); i++) ;

                        xrefOffset = (long)BuilderAttribute.ParseNumber(buffer, numStart, i - numStart);
                        break;
                    }
                }
            }

            return xrefOffset;
        }

        /// <summary>
        /// Follows the cross-reference chain from xrefOffset. The section there is read by
        /// AllocateReference and appended to trailers, then its /XRefStm section, then its /Prev
        /// section, each recursively. Because a slot filled once is never overwritten, the newest
        /// sections, read first, win over older ones. Fails if any section fails, or if /Prev
        /// points at the current offset or beyond the end of the file.
        /// </summary>
        internal bool AddToolbar(byte[] tokenBuffer, long xrefOffset, int headerOffset)
        {
            // It's possible to encounter both tables.
            if (this.AllocateReference(tokenBuffer, xrefOffset, headerOffset))
            {
                // X-Ref stream.
                PdfCosStream    xrefStream    = this.trailers[this.trailers.Count - 1];

                // /XRefStm and /Prev are read from the trailer just appended, which is the last
                // one in the list.
                long            trailerXRefStm   = (long)xrefStream.ToggleOptions("/XRefStm", -1);
                if (trailerXRefStm > 0)
                {
                    if (!this.AddToolbar(tokenBuffer, trailerXRefStm, headerOffset))
                    {
                        return false;
                    }
                }

                long trailerPrev = (long)xrefStream.ToggleOptions("/Prev", -1);
                if (trailerPrev > 0)
                {
                    if (trailerPrev == xrefOffset || trailerPrev >= this.fileReader.Length)
                    {
                        return false;
                    }

                    if (!this.AddToolbar(tokenBuffer, trailerPrev, headerOffset))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads one section at xrefOffset and chooses the parser from the first non-whitespace
        /// byte: 120 selects the table parser, and an ASCII digit (48–57) selects the stream
        /// parser, since an xref stream starts with an object number. If that fails and the marker
        /// was not at offset 0, it retries once at xrefOffset + headerOffset with entry offsets
        /// shifted by headerOffset. Example: a marker at byte 100 and a startxref of 5000 give a
        /// second try at 5100, and an entry offset of 300 is stored as 400.
        /// </summary>
        internal bool AllocateReference(byte[] tokenBuffer, long xrefOffset, int headerOffset)
        {
            bool    result    = false;
            int        backup    = 0;
            for (int i = 0; i < 2; i++)
            {
                // read after xref
                long position = this.fileReader.Seek(xrefOffset, SeekOrigin.Begin);
                int read = this.fileReader.ReadByte();
                while (EditorInfo.IsWhiteSpace(read))
                {
                    read = this.fileReader.ReadByte();
                }

                // Steps back one byte, so the parser starts at the byte that was just examined.
                long    currentPosition    = this.fileReader.Seek(-1, SeekOrigin.Current);

                if (read == 120)
                {
                    if (!this.xrefFormatDetected)
                    {
                        this.xrefFormatDetected = true;
                        this.usesXrefStreams = false;
                    }

                    // backup is 0 on the first try and headerOffset on the retry; it becomes the
                    // offset shift.
                    result = this.ParseXrefTable(tokenBuffer, backup);
                }
                else if (read >= 48 && read <= 57)
                {
                    if (!this.xrefFormatDetected)
                    {
                        this.xrefFormatDetected = true;
                        this.usesXrefStreams = true;
                    }

                    result = this.ToggleOptions(tokenBuffer, backup);
                }

                if (result || headerOffset == 0)
                {
                    break;
                }

                xrefOffset += headerOffset;
                backup = headerOffset;
            }
            return result;
        }

        /// <summary>
        /// Parses a classic table at the current position. The first token must be of kind
        /// sessionLength. Subsections of start and count numbers follow, each with entries of
        /// offset, generation and type, until a non-digit is met. Then tokens of kinds outputCache
        /// and generatorCount must follow before the trailer dictionary is parsed and appended to
        /// trailers. offsetShift is added to every entry's offset.
        /// </summary>
        private bool ParseXrefTable(byte[] tokenBuffer, int offsetShift)
        {
            // Parse xref tables while trailer keyword is not met.
            ContextHelper result;
            int valueSize = this.objectParser.Lexer.NextToken(tokenBuffer, out result);

            if (result != ContextHelper.sessionLength)
            {
                return false;
            }

            while (true)
            {
                this.objectParser.Lexer.SkipWhitespace();

                // Peek next char to check if it is numeric, so next to the trailer keyword xref subsection is defined.
                int pk = this.fileReader.Peek();
                // Peeking avoids consuming the token that follows the last subsection.
                if (!(pk >= 48 && pk <= 57))
                {
                    break;
                }

                // Here we've got xref subsection.
                // Read the first number, it will tell where this xref subsection starts.
                valueSize = this.objectParser.Lexer.NextToken(tokenBuffer, out result);
                if (result != ContextHelper.batchBuildFile)
                {
                    return false;
                }
                int subSectionIndex = (int)BuilderAttribute.ParseNumber(tokenBuffer, 0, valueSize);

                // Read the second number, it is count of entries in xref subsection.
                valueSize = this.objectParser.Lexer.NextToken(tokenBuffer, out result);
                if (result != ContextHelper.batchBuildFile)
                {
                    return false;
                }
                // Example for the checks below: a count of 1000 with 500 bytes left in the file is
                // rejected, as is a start index whose range would pass int.MaxValue, so ResizeXref
                // is never asked for such a size.
                int subSectionCount = (int)BuilderAttribute.ParseNumber(tokenBuffer, 0, valueSize);

                // Every entry of the subsection occupies at least one byte of the remaining file data.
                if ((subSectionIndex < 0) || (subSectionCount < 0) ||
                    (subSectionCount > this.fileReader.Length - this.fileReader.Position) ||
                    ((long)subSectionIndex + subSectionCount > int.MaxValue))
                {
                    return false;
                }

                // Resize resizeable array of xref sections (it is needed for all xref subsections and all xref sections of the multi xref file).
                this.ResizeXref(subSectionIndex + subSectionCount);

                // Parse an array of 20-byte entries. 
                for (int i = subSectionIndex; i < subSectionIndex + subSectionCount; i++)
                {
                    // Read 10-digit number with leading 0, it tells some byte offset depending on entry type.
                    valueSize = this.objectParser.Lexer.NextToken(tokenBuffer, out result);
                    if (result != ContextHelper.batchBuildFile)
                    {
                        return false;
                    }
                    long valueN = (long)BuilderAttribute.ParseNumber(tokenBuffer, 0, valueSize);

                    // Read 5-digit number with leading 0, it tells revision generation number of object.
                    valueSize = this.objectParser.Lexer.NextToken(tokenBuffer, out result);
                    if (result != ContextHelper.batchBuildFile)
                    {
                        return false;
                    }
                    int valueGenR = (int)BuilderAttribute.ParseNumber(tokenBuffer, 0, valueSize);

                    // Read "n" or "f" character. Which are flag, defines wich entry type is below 
                    // Current xref entry
                    valueSize = this.objectParser.Lexer.NextToken(tokenBuffer, out result);
                    // Only the first byte of the token is kept as the type character.
                    char valueType = (char)tokenBuffer[0];

                    // The entry for object number zero shall always be free(f) and shall have a generation number of 65,535.
                    if ((valueN == 0) && (valueGenR == 65535) && (valueType == 'f') && (i == 1))
                    {
                        // A subsection declared as starting at 1 whose first entry is the free
                        // head entry is treated as starting at object 0. This entry goes to slot
                        // 0, and the following entries land one slot lower than the declared
                        // numbering.
                        i = 0;
                    }

                    // Add object xref data, if it is not exists. 
                    if (this.xrefEntries[i] == null)
                    {
                        // Filled only if empty, so an entry from a newer section that was read
                        // earlier is kept.
                        this.xrefEntries[i] = new PdfXrefEntry(valueN + offsetShift, valueGenR, valueType);
                    }
                }
            }

            valueSize = this.objectParser.Lexer.NextToken(tokenBuffer, out result);
            if (result != ContextHelper.outputCache)
            {
                return false;
            }

            valueSize = this.objectParser.Lexer.NextToken(tokenBuffer, out result);
            if (result != ContextHelper.generatorCount)
            {
                return false;
            }

            PdfCosDictionary trailer = this.objectParser.ParseDictionary(tokenBuffer, 0, 0);
            if (trailer == null)
            {
                return false;
            }

            // The trailer dictionary is converted with CopyPlugin, so classic trailers and xref
            // streams share one list type.
            PdfCosStream newTrailer = trailer.CopyPlugin();
            this.trailers.Add(newTrailer);

            return true;
        }

        /// <summary>
        /// Parses an xref stream object at the current position and appends it to trailers. It
        /// sizes the table from /Size and from the stream's own object number, then reads entries
        /// as described by /W and /Index. Returns false when the object is not a stream, /Size is
        /// negative, /W is missing, or an /Index range fails. Without /Index the range is 0 to
        /// /Size−1.
        /// </summary>
        internal bool ToggleOptions(byte[] tokenBuffer, int offsetShift)
        {
            // Parse xref stream here.
            bool    result    = false;
            PdfCosStream xrefStream    = this.objectParser.ParseIndirectObject(tokenBuffer, true, "") as PdfCosStream;

            if (xrefStream != null)
            {
                this.trailers.Add(xrefStream);

                // Get xref object size.
                int size = xrefStream.PublishAction("/Size", 0);
                // A missing /Size reads as 0. ResizeXref then creates an empty table or keeps the
                // existing one.
                if (size < 0)
                {
                    return false;
                }

                this.ResizeXref(size);

                // The table must also hold the stream's own number. For example, a /Size of 50
                // with the stream numbered 60 grows the table to 61 slots.
                if (xrefStream.RemoveTextFile >= this.xrefEntries.Length)
                {
                    this.ResizeXref(xrefStream.RemoveTextFile + 1);
                }

                // Parse /W array.
                PdfCosArray wArray = xrefStream["/W"] as PdfCosArray;
                if (wArray != null)
                {
                    // Only the first three /W widths are read.
                    int[] w = new int[]{ wArray.CleanEmulator(0), wArray.CleanEmulator(1), wArray.CleanEmulator(2) };

                    PdfBlockStream decodedStrm = xrefStream.DecodedStream as PdfBlockStream;

                    PdfCosArray indexArray = xrefStream["/Index"] as PdfCosArray;
                    if (indexArray == null)
                    {
                        result = this.PublishAction(decodedStrm, 0, size, w[0], w[1], w[2], offsetShift);
                    }
                    else
                    {
                        // /Index holds pairs of start and count. For example, [0 5 20 3] reads
                        // objects 0–4 and 20–22. Processing stops at the first pair that fails.
                        for (int j = 0; j < indexArray.Length; j += 2)
                        {
                            int startInx = indexArray.CleanEmulator(j);
                            int count = indexArray.CleanEmulator(j + 1);
                            result = this.PublishAction(decodedStrm, startInx, count, w[0], w[1], w[2], offsetShift);
                            if (!result)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Decodes count fixed-width binary entries for the objects from firstIndex onward. Each
        /// field is big-endian and typeWidth, offsetWidth or generationWidth bytes wide. A zero
        /// type width means type 1, and a zero width elsewhere means 0. Example with widths 1, 2,
        /// 1: the bytes 01 00 A0 00 give type 1, offset 160 and generation 0, stored as 'n'.
        /// </summary>
        internal bool PublishAction(PdfBlockStream stream, int firstIndex, int count, int typeWidth, int offsetWidth, int generationWidth, int offsetShift)
        {
            // Parse xref stream dictionary W element.
            if ((firstIndex < 0) || (count < 0) || (typeWidth < 0) || (offsetWidth < 0) || (generationWidth < 0) ||
                ((long)firstIndex + count > int.MaxValue))
            {
                return false;
            }

            long    entrySize    = (long)typeWidth + offsetWidth + generationWidth;
            // Rejects a range whose bytes would run past the decoded data. For example, 100
            // entries of 4 bytes need 400 bytes from the current position.
            if ((count > 0) && ((long)count * entrySize > stream.Length - stream.Position))
            {
                return false;
            }

            this.ResizeXref(firstIndex + count);

            int    tokenType    = 0;
            int    tokenOffset    = 0;
            int    tokenGenInx    = 0;
            for (int i = firstIndex; i < firstIndex + count; i++)
            {
                tokenType    = tokenOffset    = tokenGenInx    = 0;

                // Read token type.
                int    fieldSize    = typeWidth;
                for (int j = 0; j < fieldSize; j++)
                {
                    tokenType = (tokenType << 8) + stream.ReadByte();
                }

                // Read token offset.
                fieldSize = offsetWidth;
                for (int j = 0; j < fieldSize; j++)
                {
                    tokenOffset = (tokenOffset << 8) + stream.ReadByte();
                }

                // Read token generation/object index.
                fieldSize = generationWidth;
                for (int j = 0; j < fieldSize; j++)
                {
                    tokenGenInx = (tokenGenInx << 8) + stream.ReadByte();
                }

                // Apply xref entry
                if (this.xrefEntries[i] == null)
                {
                    int    t    = (typeWidth == 0) ? 1 : tokenType;
                    char    c;

                    // Type 2 marks an object inside an object stream, 1 an ordinary object and 0 a
                    // free one. Any other value is stored with a zero character, which none of the
                    // loaders in this class handle.
                    switch (t)
                    {
                        case 2: 
                        {
                            c = 'o'; 
                            break;
                        }

                        case 1:
                        {
                            c = 'n'; 
                            break;
                        }

                        case 0:
                        {
                            c = 'f';
                            break;
                        }

                        default:
                        {
                            c = '\0';
                            break;
                        }
                    }

                    long    offset    = (offsetWidth == 0) ? 0 : tokenOffset;
                    // The header shift applies only to 'n' entries, because for 'o' entries the
                    // offset field holds an object number.
                    if (c == 'n')
                    {
                        offset += offsetShift;
                    }

                    int genInx = (generationWidth == 0) ? 0 : tokenGenInx;

                    this.xrefEntries[i] = new PdfXrefEntry(offset, genInx, c);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the object for a reference, parsing it on first use and caching it in the xref
        /// entry. Returns null for object numbers below 1, numbers beyond the table, empty slots
        /// and entries of unknown type. A cached stream is parsed again when its ListComponent is
        /// set and loadStreams is true. expectedType goes to the parser unchanged; only the nested
        /// /Length lookup asks for "number".
        /// </summary>
        internal PdfCosObject DeployRegistry(PdfCosIndirectReference reference, PdfSecurityHandler handler, bool loadStreams = true, string expectedType = "")
        {
            PdfCosObject result = null;

            long    actualObjNumber    = reference.ObjectNumber;
            if (actualObjNumber > 0)
            {
                // If object number is less than number of indirect objects.
                if (actualObjNumber < this.xrefEntries.Length)
                {
                    PdfXrefEntry    objOffset    = this.xrefEntries[actualObjNumber];

                    // If indirect object is defined in documents body or it is free object.
                    if (objOffset != null)
                    {
                        result = objOffset.ReferencedObject;
                        PdfCosStream    streamObj    = result as PdfCosStream;
                        bool canLoadComponent = streamObj != null && streamObj.ListComponent & loadStreams;

                        // If object was not parsed.
                        if ((result == null) || canLoadComponent)
                        {
                            switch (objOffset.Type)
                            {
                                // If it is not free object.

                                case 'n':
                                {
                                    this.fileReader.Seek(objOffset.Offset, SeekOrigin.Begin);
                                    result = this.objectParser.ParseIndirectObject(this.buffer, loadStreams, expectedType);

                                    PdfCosStream    streamObj1    = result as PdfCosStream;
                                    if (streamObj1 != null)
                                    {
                                        // Stream data is read only when loadStreams is set and the
                                        // stream has an indirect /Length that resolves to a
                                        // number. The length object is fetched through this
                                        // method, so its own cache entry fills too.
                                        if (streamObj1.ViewOutline > 0)
                                        {
                                            if (streamObj1.InternalStream == null)
                                            {
                                                if (loadStreams)
                                                {
                                                    PdfCosIndirectReference streamLengthObjRef = streamObj1[PdfNames.Length] as PdfCosIndirectReference;
                                                    if (streamLengthObjRef != null)
                                                    {
                                                        PdfCosNumber streamLengthObj = this.DeployRegistry(streamLengthObjRef, handler, loadStreams, "number") as PdfCosNumber;
                                                        if (streamLengthObj != null)
                                                        {
                                                            long tt = this.fileReader.Seek(streamObj1.ViewOutline, SeekOrigin.Begin);
                                                            int streamLength = (int)streamLengthObj.Value;
                                                            streamObj1.InternalStream = this.objectParser.ReadStreamData(streamLength, (int)streamObj1.RemoveTextFile, (int)streamObj1.SequenceNumber, handler, this.buffer);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;
                                }

                                case 'o':
                                {
                                    // if xref entry is object stream descriptor.

                                    PdfCosIndirectReference    objStmRef   = new PdfCosIndirectReference((int)objOffset.Offset, 0);
                                    PdfCosStream               objStm      = this.DeployRegistry(objStmRef, handler, true, "") as PdfCosStream;

                                    if (objStm != null)
                                    {
                                        this.ParseObjectStream(objStm, (int)actualObjNumber);
                                        result = this.xrefEntries[actualObjNumber].ReferencedObject;

                                        PdfCosDictionary    compObjDict    = result as PdfCosDictionary;
                                        if (compObjDict != null)
                                        {
                                            // Dictionaries from object streams are wrapped in a
                                            // PdfCosDictionaryContainer tagged with the object
                                            // number. Callers that cast results to that type, as
                                            // ConnectProcess and BuildStream do, therefore also
                                            // get one for these objects.
                                            PdfCosDictionaryContainer    compObjContainer    = new PdfCosDictionaryContainer(compObjDict);
                                            compObjContainer.RemoveTextFile = actualObjNumber;
                                            compObjContainer.OriginalObjectNumber = actualObjNumber;
                                            this.xrefEntries[actualObjNumber].ReferencedObject = compObjContainer;
                                            result = compObjContainer;
                                        }
                                    }

                                    break;
                                }

                                case 'f':
                                {
                                    result = PdfCosNull.Instance;
                                    break;
                                }
                            }

                            // Stored even when null, so an entry of unknown type is looked up
                            // again on the next call.
                            objOffset.ReferencedObject = result;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the /N pairs of object number and relative offset from the start of the decoded
        /// data, then parses each object at /First plus its offset. Example: /First 40 and the pair
        /// 7 15 put object 7 at byte 55. An object is cached only when its own xref entry is of
        /// type 'o' and names this stream, so a newer copy stored elsewhere is not replaced. Throws
        /// PdfInvalidDataException for object numbers outside 1 to table length−1, which includes
        /// pairs whose number token did not parse and stayed 0.
        /// </summary>
        private void ParseObjectStream(PdfCosStream objectStream, int objectIndex)
        {
            int    numObjs    = objectStream.PublishAction("/N", 0);
            int    firstIX    = objectStream.PublishAction("/First", 0);

            int[]    objNums    = new int[numObjs];
            int[]    objIndx    = new int[numObjs];

            PdfBlockStream    objSteam    = objectStream.DecodedStream as PdfBlockStream;
            MenuContext    objParser    = new MenuContext(objSteam);
            ContextHelper    tokenKind        = ContextHelper.windowCache;

            for (int i = 0; i < numObjs; i++)
            {
                // The shared buffer holds each token while it is parsed.
                int    intTokenLength    = objParser.Lexer.NextToken(this.buffer, out tokenKind);
                if (tokenKind == ContextHelper.batchBuildFile)
                {
                    objNums[i] = (int)BuilderAttribute.ParseNumber(this.buffer, 0, intTokenLength);
                }

                intTokenLength = objParser.Lexer.NextToken(this.buffer, out tokenKind);
                if (tokenKind == ContextHelper.batchBuildFile)
                {
                    objIndx[i] = (int)BuilderAttribute.ParseNumber(this.buffer, 0, intTokenLength);
                }
            }

            for (int i = 0; i < numObjs; i++)
            {
                // Check possible object number value.
                if (objNums[i] < 1 || objNums[i] >= this.xrefEntries.Length)
                {
                    throw new PdfInvalidDataException(string.Format("Object {0} is out of range (1..{1})", objNums[i], this.xrefEntries.Length - 1));
                }

                long    saveObjPos    = objSteam.Seek(firstIX + objIndx[i], SeekOrigin.Begin);
                PdfCosObject    compObj       = objParser.ParseDirectValue(this.buffer, objNums[i]);
                if ((this.xrefEntries[objNums[i]].Type == 'o'))
                {
                    if ((this.xrefEntries[objNums[i]].Offset == objectStream.RemoveTextFile))
                    {
                        this.xrefEntries[objNums[i]].ReferencedObject = compObj;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces references inside every cached dictionary, Cos object and array with the
        /// objects they point to, descending into nested direct dictionaries and arrays. References
        /// that do not resolve become PdfCosNull. Objects first cached during the loop are
        /// processed only if their slot comes after the current index.
        /// </summary>
        internal void DisposeDirectory()
        {
            for (int i = 0; i < this.xrefEntries.Length; i++)
            {
                if (this.xrefEntries[i] != null)
                {
                    if (this.xrefEntries[i].ReferencedObject != null)
                    {
                        PdfCosObjectType objType = this.xrefEntries[i].ReferencedObject.Type;
                        switch (objType)
                        {
                            case PdfCosObjectType.Cos:
                            case PdfCosObjectType.Dictionary:
                            {
                                this.ResolveDictionary(this.xrefEntries[i].ReferencedObject as PdfCosDictionary);
                                break;
                            }

                            case PdfCosObjectType.Array:
                            {
                                this.ResolveArray(this.xrefEntries[i].ReferencedObject as PdfCosArray);
                                break;
                            }
                        }
                    }

                }
            }
        }

        private void ResolveDictionary(PdfCosDictionary dict)
        {
            foreach (string key in dict.Keys)
            {
                // Recurses into nested direct dictionaries and arrays, but not into the objects
                // that references resolve to.
                PdfCosObjectType itemType = dict[key].Type;
                switch (itemType)
                {
                    case PdfCosObjectType.IndirectReference:
                    {
                        PdfCosObject temp = this.DeployRegistry(dict[key] as PdfCosIndirectReference, this.securityHandler, true, "");
                        if (temp == null)
                        {
                            temp = PdfCosNull.Instance;
                        }

                        dict[key] = temp;
                        break;
                    }

                    case PdfCosObjectType.Dictionary:
                    {
                        this.ResolveDictionary(dict[key] as PdfCosDictionary);
                        break;
                    }

                    case PdfCosObjectType.Array:
                    {
                        this.ResolveArray(dict[key] as PdfCosArray);
                        break;
                    }
                }
            }
        }

        private void ResolveArray(PdfCosArray array)
        {
            // Mirrors ResolveDictionary for arrays and replaces items in place.
            for (int i = 0; i < array.Length; i++)
            {
                PdfCosObjectType itemType = array[i].Type;

                switch (itemType)
                {
                    case PdfCosObjectType.IndirectReference:
                    {
                        PdfCosObject temp = this.DeployRegistry(array[i] as PdfCosIndirectReference, this.securityHandler, true, "");
                        if (temp == null)
                        {
                            temp = PdfCosNull.Instance;
                        }

                        array[i] = temp;
                        break;
                    }

                    case PdfCosObjectType.Dictionary:
                    {
                        this.ResolveDictionary(array[i] as PdfCosDictionary);
                        break;
                    }

                    case PdfCosObjectType.Array:
                    {
                        this.ResolveArray(array[i] as PdfCosArray);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Maps an object number to its page index, counted from 0, using the list built by
        /// BuildStream. Returns -1 when the number is not a recorded page. A number recorded twice
        /// gives its first position.
        /// </summary>
        internal int RemoveTextFile(long objectNumber)
        {
            return this.pageObjectNumbers.IndexOf(objectNumber);
        }

        /// <summary>
        /// Range-checks against pageCount, then walks the /Pages dictionary set by OrderForm with a
        /// running page counter that starts at 0.
        /// </summary>
        internal PdfCosDictionary ExtractIcon(int pageNumber)
        {
            if ((pageNumber < 0) || (pageNumber >= this.pageCount))
            {
                throw new ArgumentOutOfRangeException("pageNumber");
            }

            PdfCosDictionary rootPages = this.catalog[PdfNames.Pages] as PdfCosDictionary;
            int backUp = 0;
            return this.FindPage(rootPages, pageNumber, ref backUp);
        }

        /// <summary>
        /// Descends only into nodes whose page range contains pageNumber, and adds the /Count of
        /// every skipped node to currentIndex. A node counts as a page when its /Type is /Page or
        /// it has no /Kids, and a missing /Count counts as 1. Example: a root with kids A (/Count
        /// 4) and B (/Count 6), looking for page 6: A covers 0–3 and is skipped with currentIndex
        /// set to 4, then B covers 4–9 and is searched. Returns null when the page cannot be
        /// reached.
        /// </summary>
        private PdfCosDictionary FindPage(PdfCosDictionary node, int pageNumber, ref int currentIndex)
        {
            // If current dictionary is leaf, decrement page number.
            if ((node.DeployRegistry("/Type", "") == "/Page") || (node[PdfNames.Kids] == null))
            {
                // Found matching leaf.
                if (pageNumber == currentIndex)
                {
                    return node;
                }
            }

            // For a page that did not match, the range is only currentIndex, which was already
            // compared above. The else branch therefore advances the counter by one.
            int    nodePageCount    = node.PublishAction("/Count", 1);

            if ((pageNumber >= currentIndex) && (pageNumber < currentIndex + nodePageCount))
            {
                PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;

                if (kids == null)
                {
                    PdfCosIndirectReference kidsRef = node[PdfNames.Kids] as PdfCosIndirectReference;
                    if (kidsRef != null)
                    {
                        // Kids can be present only in non-leaf nodes.
                        kids = this.DeployRegistry(kidsRef, this.securityHandler, true, "") as PdfCosArray;
                    }
                }

                if (kids == null)
                {
                    return null;
                }

                PdfCosDictionary kidsd = null;

                for (int i = 0; i < kids.Length; i++)
                {
                    kidsd = kids[i] as PdfCosDictionary;

                    if (kidsd == null)
                    {
                        PdfCosIndirectReference kidsRef = kids[i] as PdfCosIndirectReference;

                        if (kidsRef != null)
                        {
                            kidsd = this.DeployRegistry(kidsRef, this.securityHandler, true, "") as PdfCosDictionary;
                        }
                    }

                    // currentIndex is shared by reference, so siblings after a skipped subtree see
                    // the advanced count.
                    kidsd = this.FindPage(kidsd, pageNumber, ref currentIndex);
                    if (kidsd != null)
                    {
                        return kidsd;
                    }
                }
            }
            else
            {
                currentIndex = currentIndex + nodePageCount;
            }

            return null;
        }

        /// <summary>
        /// Resolves every reference reachable from root, depth first with an explicit stack, and
        /// writes the resolved objects in place of the references. Page-tree objects stay as
        /// references: in dictionaries, a Cos result whose /Type is /Page or /Pages puts the
        /// reference back, and in arrays a Cos /Page result is not stored. Following a /Parent or a
        /// page link therefore does not pull in the whole tree. With resetContainers, every Cos
        /// object popped from the stack gets RemoveTextFile 0 and its EditXmlFile flag set.
        /// </summary>
        private void ResolveReferences(PdfCosObject root, bool resetContainers, bool loadStreams)
        {
            Stack<PdfCosObject>    objStack    = new Stack<PdfCosObject>();

            objStack.Push(root);

            Dictionary<PdfCosDictionaryContainer, bool>    parsedObjects    = new Dictionary<PdfCosDictionaryContainer, bool>();

            while (objStack.Count > 0)
            {
                PdfCosObject    currObj    = objStack.Pop();

                switch (currObj.Type)
                {
                    case PdfCosObjectType.Cos:
                    case PdfCosObjectType.Dictionary:
                    {
                        if ((currObj.Type == PdfCosObjectType.Cos) && resetContainers)
                        {
                            (currObj as PdfCosDictionaryContainer).RemoveTextFile = 0;
                            (currObj as PdfCosDictionaryContainer).EditXmlFile = true;
                        }
                        PdfCosDictionary dict  = currObj as PdfCosDictionary;

                        string[]    keys    = dict.Keys;
                        for (int i = 0; i < keys.Length; i++)
                        {
                            currObj = dict[keys[i]];
                            PdfCosObjectType itemType = currObj.Type;
                            if (itemType == PdfCosObjectType.IndirectReference)
                            {
                                // loadStreams decides whether stream data is read while resolving.
                                currObj = this.DeployRegistry(currObj as PdfCosIndirectReference, this.securityHandler, loadStreams, "");
                                if (currObj != null)
                                {
                                    PdfCosObject old = dict[keys[i]];
                                    itemType = currObj.Type;

                                    dict[keys[i]] = currObj;

                                    if (currObj.Type == PdfCosObjectType.Cos)
                                    {
                                        currObj = currObj as PdfCosDictionaryContainer;
                                        itemType = PdfCosObjectType.Dictionary;

                                        string s = ((currObj as PdfCosDictionary).DeployRegistry("/Type", ""));
                                        if ((s == "/Page" || s == "/Pages"))
                                        {
                                            itemType = PdfCosObjectType.IndirectReference;
                                            dict[keys[i]] = old;
                                        }
                                    }
                                }
                            }

                            // Only dictionaries and arrays are pushed, and their contents are
                            // resolved when they are popped.
                            if ((itemType == PdfCosObjectType.Array) || (itemType == PdfCosObjectType.Dictionary))
                            {
                                objStack.Push(currObj);
                            }
                        }

                        dict.EditXmlFile = false;
                        break;
                    }

                    case PdfCosObjectType.Array:
                    {
                        PdfCosArray array = currObj as PdfCosArray;

                        for (int i = 0; i < array.Length; i++)
                        {
                            currObj = array[i];
                            PdfCosObjectType itemType = currObj.Type;
                            if (itemType == PdfCosObjectType.IndirectReference)
                            {
                                currObj = this.DeployRegistry(currObj as PdfCosIndirectReference, this.securityHandler, loadStreams, "");
                                if (currObj != null)
                                {
                                    if (currObj.Type == PdfCosObjectType.Cos)
                                    {
                                        if (((currObj as PdfCosDictionary).DeployRegistry("/Type", "") != "/Page"))
                                        {
                                            array[i] = currObj;
                                            itemType = PdfCosObjectType.Dictionary;
                                        }
                                    }
                                    else
                                    {
                                        itemType = currObj.Type;
                                        array[i] = currObj;
                                    }
                                }
                            }

                            if ((itemType == PdfCosObjectType.Array) || (itemType == PdfCosObjectType.Dictionary))
                            {
                                objStack.Push(currObj);
                            }
                        }

                        array.EditXmlFile = false;

                        break;
                    }
                }
            }

            parsedObjects.Clear();
        }

        /// <summary>
        /// Rebuilds the xref table by lexing the whole file from offset, without using the
        /// cross-reference chain. Each object header found records the object's number, generation
        /// and start position. Every dictionary found after an xref-typed object, or at top level,
        /// becomes a synthetic trailer placed at trailers[0]. Trailer values accumulate, so a key
        /// missing from a later trailer keeps the last value seen. Always returns true.
        /// </summary>
        internal bool ResolveDialog(long offset)
        {
            // Move at the begining of the pdf header
            this.fileReader.Position = offset;

            // Get header position.
            long    startOffset    = this.fileReader.Position;

            int bytesRead = this.fileReader.Read(this.buffer, 0, 1024);

            // Return to the begining of the header
            this.fileReader.Position = startOffset;

            // Check if header is present at the top of the file
            byte[] strPDFPattern = new byte[] { (byte)'%', (byte)'P', (byte)'D', (byte)'F', (byte)'-' };

            int pdfStartIndex = EditorInfo.IndexOf(this.buffer, 0, strPDFPattern);

            // Lexing starts 8 bytes past the %PDF- marker, which skips a header such as
            // "%PDF-1.7". Without a marker it starts at offset.
            if (pdfStartIndex >= 0)
            {
                // Set start of pdf file.
                this.fileReader.Position = (startOffset + pdfStartIndex + 8);
            }

            PdfCosObject encobj = null;
            PdfCosObject fileID = null;
            PdfCosObject root = null;
        PdfCosObject    info    = null;
            PdfCosObject prev = null;

            long            tokenStart    = 0;
            long            tokenN        = 0;
            long            tokenPos        = 0;
            long            tokenGenInx    = 0;
        long        tokenStrtR    = 0;
            long            maxObjNum        = 0;
            List<long[]>    objPosList    = new List<long[]>();

            ContextHelper resulttoken;
            do
            {
                tokenStart = this.fileReader.Position;
                int len = this.objectParser.Lexer.NextToken(this.buffer, out resulttoken);

                // Numeric tokens shift through a two-deep history: tokenPos and tokenStrtR hold
                // the latest number and its position, and tokenGenInx and tokenN hold the one
                // before. For "12 0" at byte 500 followed by a ContextHelper.nextColor token, the
                // entry becomes number 12, generation 0, position 500.
                if (resulttoken == ContextHelper.batchBuildFile)
                {
                    tokenGenInx = tokenPos;
                    tokenN = tokenStrtR;
                    tokenPos = tokenStart;
                    tokenStrtR = (int)BuilderAttribute.ParseNumber(this.buffer, 0, len);
                }

                if (resulttoken == ContextHelper.nextColor)
                {
                    // Entries are kept in file order and applied after the scan, so a number
                    // defined twice ends with its later definition.
                    long[]    newXrefEntry    = new long[3] { tokenN, tokenStrtR, tokenGenInx };
                    objPosList.Add(newXrefEntry);

                    if (tokenN > maxObjNum)
                    {
                        maxObjNum = tokenN;
                    }

                    // Parse trailer object.
                    PdfCosDictionary trailerDict = this.ParseObjectDictionary(ref encobj, ref fileID);

                    if (trailerDict != null)
                    {
                        // Partial support only
                        // Root object must not be here empty
                        if (trailerDict.GetKeyValueAsString(PdfNames.Type, "") == "/XRef")
                        {
                            if (trailerDict[PdfNames.Encrypt] != null)
                            {
                                encobj = trailerDict[PdfNames.Encrypt];
                            }

                            if (trailerDict[PdfNames.ID] != null)
                            {
                                fileID = trailerDict[PdfNames.ID];
                            }

                            if (trailerDict[PdfNames.Root] != null)
                            {
                                root = trailerDict[PdfNames.Root];
                            }

                            if (trailerDict[PdfNames.Info] != null)
                            {
                                info = trailerDict[PdfNames.Info];
                            }

                            if (trailerDict[PdfNames.Prev] != null)
                            {
                                prev = trailerDict[PdfNames.Prev];
                            }

                            PdfCosStream trailer = new PdfCosStream();
                            // /Size is one more than the highest object number seen so far, not in
                            // the whole file.
                            trailer[PdfNames.Size] = new PdfCosNumber(maxObjNum + 1);
                            trailer[PdfNames.Root] = root;
                            trailer[PdfNames.Encrypt] = encobj;
                            trailer[PdfNames.Info] = info;
                            trailer[PdfNames.Prev] = prev;
                            trailer[PdfNames.ID] = fileID;

                            this.trailers.Insert(0, trailer);
                        }
                    }
                }
                else if (resulttoken == ContextHelper.generatorCount)
                {
                    // Get trailer as dictionary.
                    PdfCosDictionary dict = this.objectParser.ParseDictionary(this.buffer, 0, 0) ?? new PdfCosDictionary();

                    if (dict[PdfNames.Encrypt] != null)
                    {
                        encobj = dict[PdfNames.Encrypt];
                    }

                    if (dict[PdfNames.ID] != null)
                    {
                        fileID = dict[PdfNames.ID];
                    }

                    if (dict[PdfNames.Root] != null)
                    {
                        root = dict[PdfNames.Root];
                    }

                    if (dict[PdfNames.Info] != null)
                    {
                        info = dict[PdfNames.Info];
                    }

                    if (dict[PdfNames.Prev] != null)
                    {
                        prev = dict[PdfNames.Prev];
                    }

                    PdfCosStream trailer = new PdfCosStream();
                    trailer[PdfNames.Size] = new PdfCosNumber(maxObjNum + 1);
                    trailer[PdfNames.Root] = root;
                    trailer[PdfNames.Encrypt] = encobj;
                    trailer[PdfNames.Info] = info;
                    trailer[PdfNames.Prev] = prev;
                    trailer[PdfNames.ID] = fileID;

                    this.trailers.Insert(0, trailer);
                }

                // A ContextHelper.rootLine token makes the scan skip one byte before lexing again.
                if (resulttoken == ContextHelper.rootLine)
                {
                    // Skip one byte when parsing non-conforming file.
                    int c = this.fileReader.ReadByte();
                }
            } while (resulttoken != ContextHelper.childHandler);

            // The table is sized to the highest object number plus one before the recorded entries
            // are applied.
            this.ResizeXref(maxObjNum + 1);
            for (int i = 0; i < objPosList.Count; i++)
            {
                long[]    objPos  = objPosList[i];

                tokenN = objPos[0];
                tokenStrtR = objPos[1];
                tokenGenInx = objPos[2];
                this.xrefEntries[tokenN] = new PdfXrefEntry(tokenGenInx, (int)tokenStrtR, 'n');
            }

            // Slot 0 is set to a free entry; DeployRegistry never returns it, since it ignores
            // object numbers below 1.
            this.xrefEntries[0] = new PdfXrefEntry(0, 65536, 'f');
            return true;
        }

        /// <summary>
        /// Called right after an object header. Parses the dictionary if one follows and records
        /// /Encrypt and /ID from xref-typed dictionaries through the ref parameters. It then skips
        /// tokens until one of four stop kinds appears. Returns the dictionary, or null when no
        /// dictionary follows; throws when one starts but cannot be parsed.
        /// </summary>
        private PdfCosDictionary ParseObjectDictionary(ref PdfCosObject encrypt, ref PdfCosObject fileId)
        {
            long       length    = 0;
            long       startObj    = 0;
            PdfCosDictionary    trailer    = null;

            ContextHelper result;
            int                 valueSize           = this.objectParser.Lexer.NextToken(this.buffer, out result);

            // Found dictionary.
            if (result == ContextHelper.generatorCount)
            {
                trailer = this.objectParser.ParseDictionary(this.buffer, 0, 0);

                if (trailer == null)
                {
                    throw new PdfInvalidDataException("Cannot parse dictionary.");
                }

                if (trailer.DeployRegistry("/Type", "") == "/XRef")
                {
                    if (trailer[PdfNames.Encrypt] != null)
                    {
                        encrypt = trailer[PdfNames.Encrypt];
                    }

                    if (trailer[PdfNames.ID] != null)
                    {
                        fileId = trailer[PdfNames.ID];
                    }
                }

                string    obSubType    = trailer.DeployRegistry("/Subtype", "");
                length = trailer.PublishAction("/Length", 0);

                if ((length == 0) && ((trailer[PdfNames.Length] is PdfCosIndirectReference) || (obSubType == "/Image")))
                {
                    // A workaround for malformed PDF files.
                    // If the /Length key points to an invalid (or non-existing) object, the length will be zero.
                    // In this case, we assume that the stream length is 1 and fix it later, if possible.
                    length = 1;
                }
            }

            // Skip tokens until stream, end of object or end of file is met.
            while ((result != ContextHelper.queryCollection) && (result != ContextHelper.optionsList) &&
                   (result != ContextHelper.rootLine) && (result != ContextHelper.childHandler))
            {
                valueSize = this.objectParser.Lexer.NextToken(this.buffer, out result);
            }

            // Found token stream.
            if (result == ContextHelper.queryCollection)
            {
                // Get next char
                int        b    = this.fileReader.ReadByte();
                // One byte after the stream token is always consumed, and if it is a CR, a
                // following LF is consumed too, so startObj is the first data byte.
                if (b == 13)
                {
                    // Eat LF
                    b = this.fileReader.Peek();
                    if (b == 10)
                    {
                        int tx = this.fileReader.ReadByte();
                    }
                }

                startObj = this.fileReader.Position;
                if (length > 0)
                {
                    // Jumps by the declared length and checks that a ContextHelper.previousLog
                    // token follows. If it does not, the data is rescanned from its start.
                    this.fileReader.Position = startObj + length;
                    valueSize = this.objectParser.Lexer.NextToken(this.buffer, out result);
                    if (result != ContextHelper.previousLog)
                    {
                        this.fileReader.Position = startObj;
                        byte[] strEndStreamPattern = new byte[] { (byte)'e', (byte)'n', (byte)'d', (byte)'s', (byte)'t', (byte)'r', (byte)'e', (byte)'a', (byte)'m' };
                        byte[] strEndObjPattern = new byte[] { (byte)'e', (byte)'n', (byte)'d', (byte)'o', (byte)'b', (byte)'j' };

                        // The window is 6 bytes, the length of endobj, so only the first 6 bytes
                        // of endstream are compared. Each step drops the oldest byte and appends
                        // the next one, until either marker matches or the file ends.
                        int    firstCharofPattern    = strEndObjPattern.Length;
                        int bytesRcv = this.fileReader.Read(this.buffer, 0, firstCharofPattern);

                        while (!(EditorInfo.BytesEqual(this.buffer, 0, strEndStreamPattern, 0, firstCharofPattern) ||
                                EditorInfo.BytesEqual(this.buffer, 0, strEndObjPattern, 0, firstCharofPattern)))
                        {
                            b = this.fileReader.ReadByte();
                            if (b == -1)
                            {
                                break;
                            }

                            for (int i = 0; i < (firstCharofPattern - 1); i++)
                            {
                                this.buffer[i] = this.buffer[i + 1];
                            }

                            this.buffer[firstCharofPattern - 1] = (byte)b;
                        }

                        // After the scan, the reader stands just after the matched marker, where
                        // the main loop resumes lexing.
                        length = this.fileReader.Position - startObj - firstCharofPattern;
                    }
                }
            }

            return trailer;
        }

        /// <summary>
        /// Rebuilds the catalog from the root object already cached in the xref table, without
        /// parsing anything. The root must have been loaded before, as RemoveActivator and
        /// ConnectProcess do. Unlike ConnectProcess, the new catalog gets no object number and the
        /// cache slot keeps the old object.
        /// </summary>
        internal void ShowGroup()
        {
            PdfCosIndirectReference rootRef = this.trailers[0][PdfNames.Root] as PdfCosIndirectReference;
            if (rootRef != null)
            {
                PdfXrefEntry    rootRefData    = this.UncheckDockingPane[rootRef.ObjectNumber];
                this.catalog = new ActivatorSettings(rootRefData.ReferencedObject as PdfCosDictionary);
            }
        }

        #endregion
    }
}
