using System;
using System.Globalization;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;

namespace Mivoza.Pdf.Portfolios
{
    /// <summary>
    ///   Represents PDF document that may contain multiple files embedded within it, a PDF portfolio.
    /// </summary>
    public class PdfPortfolio : PdfDocument
    {
        /// <summary>
        /// A field used to store portfolio general information.
        /// </summary>
        private Mivoza.Pdf.NETStandard.DatabaseDictionary collectionInfo;

        /// <summary>
        /// Internal field for storing portfolio root directory.
        /// </summary>
        private PdfCosDictionary pageTreeRoot;

        /// <summary>
        /// A field used to store PDF portfolio cover page.
        /// </summary>
        private PdfPage coverPage;

        /// <summary>
        /// A field used to store PDF version.
        /// </summary>
        private PdfVersionExtension pdfVersionExtension;

        /// <summary>
        /// A field used to store PDF portfolio items.
        /// </summary>
        private PdfPortfolioItemCollection portfolioItems;

        /// <summary>
        ///   Initializes a new instance of the PdfPortfolio class.
        /// </summary>
        /// <overloads>Initializes a new instance of the PdfPortfolio class.</overloads>
		public PdfPortfolio()
        {
			// A new portfolio starts from an empty file. InitDocument then adds a cover page and a
			// collection dictionary.
			pdfFile = new PdfFile();

			InitDocument(pdfFile);

        }

		/// <summary>
		///   Initializes a new instance of the PdfPortfolio class, with the specified file name.
		/// </summary>
		/// <param name="fileName">
		///   The file to read and load in PdfPortfolio object.
		/// </param>
		public PdfPortfolio(string fileName)
        {
			// The file is opened read-only and can still be read by other processes while it
			// loads.
			using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
				pdfFile = new PdfFile(stream, null, null);

				InitDocument(pdfFile);

				stream.Close();
            }
        }

		/// <summary>
		///   Initializes a new instance of the PdfPortfolio class, with the specified file name and password.
		/// </summary>
		/// <param name="fileName">
		///   The file to read and load in PdfPortfolio object.
		/// </param>
		/// <param name="password">
		///   The password to use while trying to open encrypted document with file open-password, or null 
		///   if such file open-password is not required.
		/// </param> 
		public PdfPortfolio(string fileName, string password)
		{
			using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				// A null password means the file is opened without a file open-password.
				pdfFile = new PdfFile(stream, password, null);

				InitDocument(pdfFile);

				stream.Close();
			}
		}

		/// <summary>
		///   Initializes a new instance of the PdfPortfolio class, with the specified stream.
		/// </summary>
		/// <param name="stream">
		///   Stream that provides reading (seeking should be supported also) with document content for loading.
		///   Stream should be open and current position should point to the beginning of document.
		/// </param>
        public PdfPortfolio(Stream stream) : this(stream, null)
        {

        }

		/// <summary>
		///   Initializes a new instance of the PdfPortfolio class, with the specified stream and password.
		/// </summary>
		/// <param name="stream">
		///   Stream that provides reading (seeking should be supported also) with document content for loading.
		///   Stream should be open and current position should point to the beginning of document.
		/// </param>
		/// <param name="password">
		///   The password to use while trying to open encrypted document with file open-password, or null 
		///   if such file open-password is not required.
		/// </param> 
		public PdfPortfolio(Stream stream, string password)
		{
			// The stream is not disposed here, so the caller keeps ownership of it.
			pdfFile = new PdfFile(stream, password, null);

			InitDocument(pdfFile);
		}

		/// <summary>
		/// Creates a new instance of the PdfPortfolio class for the document represented by the PDF file specified.
		/// </summary>
		/// <param name="file">PDF file object containing initialized data container.</param>
        internal PdfPortfolio(PdfFile file)
        {
            // The given file is used as it is, without opening or reading anything here.
            InitDocument(file);
        }

		/// <summary>
		/// Performs the initialization of the document.
		/// </summary>
		/// <param name="file">File object representing body of the PDF document</param>
		protected override void InitDocument(PdfFile file)
        {
            // pdfFile is assigned before the base initialisation, so the steps below that read
            // pdfFile see this file.
            pdfFile = file;

            base.InitDocument(file);

            // A new 16-byte identifier is generated on every load or creation. System.Random is
            // seeded per instance, and its output is not cryptographic.
            Random random = new Random();        
            
            id = new byte[16];

            for (int i = 0; i < id.Length; i++)
            {
                id[i] = (byte)random.Next(256);
            }

            PdfVersionExtension versionExtension = new PdfVersionExtension();

            // Extension level 3 on base version 1.7 is written into the catalog's Extensions
            // dictionary through the VersionExtension setter.
            versionExtension.Level = 3;
            versionExtension.PdfVersion = PdfVersion.Version17;

            VersionExtension = versionExtension;

            // PageMode UseAttachments asks a viewer to open with the attachments panel shown. The
            // Perms entry is removed from the catalog.
            file.Catalog[PdfNames.PageMode] = PdfNames.UseAttachments;
            file.Catalog[PdfNames.Perms] = null;

            // The cover page is set up before Reader is cleared below, because InitCoverPage
            // reads Reader when the document already has pages.
            InitCoverPage();

            InitItems();

            // This must stay after InitCoverPage for the reason given above.
            pdfFile.Reader = null;
        }

        /// <summary>
        /// Initializes the cover of the portfolio.
        /// </summary>
        private void InitCoverPage()
        {
            PdfCosDictionary pageTree = pdfFile.Catalog[PdfNames.Pages] as PdfCosDictionary;

            // A document without a Pages entry gets a new, empty page tree.
            if (pageTree == null)
            {
                pageTree = new PdfCosDictionaryContainer();
                pageTree[PdfNames.Type] = PdfNames.Pages;
                pdfFile.Catalog[PdfNames.Pages] = pageTree;
            }

            // A missing Count is treated as 0, so a new or empty tree always gets exactly one
            // cover page.
            if (pageTree.PublishAction("/Count", 0) == 0)
            {
                pageTree[PdfNames.Count] = new PdfCosNumber(1);
                PdfCosArray kids = new PdfCosArray();
                pageTree[PdfNames.Kids] = kids;

                // initialization of cover is required
                PdfCosDictionaryContainer page = new PdfCosDictionaryContainer();
                page[PdfNames.Type] = PdfNames.Page;
                // The MediaBox is 612 x 792 points, which is 8.5 x 11 inches at 72 points per
                // inch.
                page[PdfNames.MediaBox] = new PdfCosArray(new double[4] { 0, 0, 612, 792 });
                page[PdfNames.Resources] = new PdfCosDictionary();
                page[PdfNames.Parent] = pageTree;
                kids.Add(page);

                coverPage = new PdfPage(page, 3, true, true);
            }
            else
            {
                // When pages already exist, the first one is taken as the cover.
                coverPage = new PdfPage(pdfFile.Reader.DisableDeployment[0] as PdfCosDictionaryContainer, 3, true, true);
            }

            // The cover's parent is kept as the tree root, so the CoverPage setter can edit its
            // Kids array later.
            pageTreeRoot = coverPage.CosDictionary[PdfNames.Parent] as PdfCosDictionary;
        }


        /// <summary>
        /// Initializes the collection of attachments in the portfolio.
        /// </summary>
        private void InitItems()
        {
            portfolioItems = new PdfPortfolioItemCollection(pdfFile.Catalog);

            // Load the collection dictionary and find the startup document.

            PdfCosDictionary collection = pdfFile.Catalog[PdfNames.Collection] as PdfCosDictionary;

            if (collection != null)
            {
                collectionInfo = new Mivoza.Pdf.NETStandard.DatabaseDictionary(collection);

                // "/D" holds the name-tree key of the startup document. An empty string means none
                // is set.
                string defaultKeyString = collectionInfo.DisconnectOutline.DeployRegistry("/D", "");

                if (defaultKeyString != "")
                {
                    // SortCommand is a flat name-tree array of key, value pairs, so item index = i
                    // / 2. For example, i = 4 is item 2.
                    for (int i = 0; i < portfolioItems.SortCommand.Length; i += 2)
                    {
                        PdfCosString etcKey = portfolioItems.SortCommand[i] as PdfCosString;

                        if (etcKey != null)
                        {
                            if (etcKey.Value == defaultKeyString)
                            {
                                // There is no break, so if two keys match, the later item wins.
                                collectionInfo.DeployDatabase = portfolioItems[i / 2];
                            }
                        }
                    }
                }

                // Assign the items to their folders.

                if (collectionInfo.OpenMemory != null)
                {
                    for (int i = 0; i < portfolioItems.SortCommand.Length; i += 2)
                    {
                        PdfCosString etc = portfolioItems.SortCommand[i] as PdfCosString;

                        if (etc != null)
                        {
                            string strEtc = etc.Value;

                            // Keys have the form "<folderId>fileName". For example,
                            // "<3>report.pdf" gives folder 3. The check below requires at least
                            // one character between the brackets.
                            int startIndex = strEtc.IndexOf('<');
                            int endIndex = strEtc.IndexOf('>');

                            if (startIndex != -1 && endIndex != -1 && startIndex < endIndex - 1)
                            {
                                string id = strEtc.Substring(startIndex + 1, endIndex - startIndex - 1);
                                int ID = -1;

                                // A non-numeric id is skipped, and that item stays without a
                                // folder.
                                if (int.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out ID))
                                {
                                    portfolioItems[i / 2].Folder = collectionInfo.OpenMemory.DisconnectDomain(ID);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // A document without a Collection gets a new one in Details mode, stored in the
                // catalog so that it is saved.
                collectionInfo = new Mivoza.Pdf.NETStandard.DatabaseDictionary();
                collectionInfo.SortGroup = PdfPortfolioDisplayMode.Details;
                pdfFile.Catalog[PdfNames.Collection] = collectionInfo.DisconnectOutline;
            }
        }

        /// <summary>
        ///   Gets or sets page used as portfolio cover page.
        /// </summary>
        public PdfPage CoverPage
        {
            get
            {
                return coverPage;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("CoverPage cannot be null");
                }

                // The old cover is removed from Kids, and the new cover always goes in at position
                // 0, so it becomes the first page. Count is not changed here.
                PdfCosArray kids = pageTreeRoot[PdfNames.Kids] as PdfCosArray;

                kids.Remove(coverPage.CosDictionary);
                coverPage = value;
                kids.Insert(0, coverPage.CosDictionary);

                coverPage.CosDictionary[PdfNames.Parent] = pageTreeRoot;
            }
        }

        /// <summary>
        ///   Gets or sets the PDF version number.
        /// </summary>
        public PdfVersion PdfVersion
        {
            get
            {
                PdfVersion version = PdfVersion.Unknown;

                // The Version name is read from the catalog. A missing or unlisted value gives
                // Unknown.
                string txt = DisableMenuItem.Catalog.DeployRegistry("/Version", "");

                switch (txt)
                {
                    case "/1.0":
                        version = PdfVersion.Version10;
                        break;
                    case "/1.1":
                        version = PdfVersion.Version11;
                        break;
                    case "/1.2":
                        version = PdfVersion.Version12;
                        break;
                    case "/1.3":
                        version = PdfVersion.Version13;
                        break;
                    case "/1.4":
                        version = PdfVersion.Version14;
                        break;
                    case "/1.5":
                        version = PdfVersion.Version15;
                        break;
                    case "/1.6":
                        version = PdfVersion.Version16;
                        break;
                    case "/1.7":
                        version = PdfVersion.Version17;
                        break;
                }

                return version;
            }

            set
            {
                if (value == PdfVersion.Unknown)
                {
                    throw new ArgumentOutOfRangeException("PdfVersion", "PdfVersion cannot be set to unknown.");
                }

                // "/1.4" is written for any value that the switch does not list.
                string pdfVersion = "/1.4";

                switch (value)
                {
                    case PdfVersion.Version10:
                        pdfVersion = "/1.0";
                        break;
                    case PdfVersion.Version11:
                        pdfVersion = "/1.1";
                        break;
                    case PdfVersion.Version12:
                        pdfVersion = "/1.2";
                        break;
                    case PdfVersion.Version13:
                        pdfVersion = "/1.3";
                        break;
                    case PdfVersion.Version14:
                        pdfVersion = "/1.4";
                        break;
                    case PdfVersion.Version15:
                        pdfVersion = "/1.5";
                        break;
                    case PdfVersion.Version16:
                        pdfVersion = "/1.6";
                        break;
                    case PdfVersion.Version17:
                        pdfVersion = "/1.7";
                        break;
                }
                
                DisableMenuItem.Catalog[PdfNames.Version] = new PdfCosName(pdfVersion);
            }
        }

        /// <summary>
        ///   Gets or sets PDF version extensions.
        /// </summary>
        public PdfVersionExtension VersionExtension
        {
            get
            {
                return pdfVersionExtension;
            }

            set
            {
                // Assigning the same reference does nothing.
                if (pdfVersionExtension != value)
                {
                    pdfVersionExtension = value;

                    if (pdfVersionExtension != null)
                    {
                        PdfCosDictionary extensions = DisableMenuItem.Catalog[PdfNames.Extensions] as PdfCosDictionary;

                        if (extensions == null)
                        {
                            extensions = new PdfCosDictionary();
                            DisableMenuItem.Catalog[PdfNames.Extensions] = extensions;
                        }

                        PdfCosDictionary extensionADBE = extensions[PdfNames.ADBE] as PdfCosDictionary;

                        // A new ADBE entry takes the extension's dictionary itself. An existing
                        // one keeps its other keys, and only these two keys are overwritten.
                        if (extensionADBE == null)
                        {
                            extensions[PdfNames.ADBE] = pdfVersionExtension.BatchBuildIcon;
                        }
                        else
                        {
                            extensionADBE[PdfNames.ExtensionLevel] = pdfVersionExtension.BatchBuildIcon[PdfNames.ExtensionLevel];
                            extensionADBE[PdfNames.BaseVersion] = pdfVersionExtension.BatchBuildIcon[PdfNames.BaseVersion];
                        }
                    }
                    else
                    {
                        PdfCosDictionary extensions = DisableMenuItem.Catalog[PdfNames.Extensions] as PdfCosDictionary;

                        if (extensions != null)
                        {
                            PdfCosDictionary extensionADBE = extensions[PdfNames.ADBE] as PdfCosDictionary;

                            if (extensionADBE != null)
                            {
                                // Setting null clears only these two keys. The ADBE and Extensions
                                // dictionaries themselves remain.
                                extensionADBE[PdfNames.ExtensionLevel] = null;
                                extensionADBE[PdfNames.BaseVersion] = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets portfolio items collection. Each item refer to some file attached to the portfolio.
        /// </summary>
        public PdfPortfolioItemCollection Items
        {
            get
            {
                return portfolioItems;
            }
        }

        /// <summary>
        /// Gets or sets portfolio display mode, see PdfPortfolioDisplayMode for details.
        /// </summary>
        public PdfPortfolioDisplayMode DisplayMode
        {
            get
            {
                return collectionInfo.SortGroup;
            }

            set
            {
                collectionInfo.SortGroup = value;
            }
        }

		/// <summary>
		/// Gets or sets the PDF document item that should be initially presented in the portfolio. Portfolio 
        /// document has to contain this docuemnt in its items collection and the portfolio file viewer should 
        /// support this.
		/// </summary>
		public PdfPortfolioItem StartupDocument
        {
            get
            {
                return collectionInfo.DeployDatabase;
            }

            set
            {
                collectionInfo.DeployDatabase = value;
            }
        }

		/// <summary>
		/// Gets or sets portfolio presentation sort information that is used by the portfolio file viewer.
		/// </summary>
		public PdfPortfolioSortInformation SortInformation
        {
            get
            {
                return collectionInfo.EnableBookmark;
            }

            set
            {
                collectionInfo.EnableBookmark = value;
            }
        }

        /// <summary>
        /// Gets or sets PDF portfolio attributte definitions.
        /// </summary>
        public PdfPortfolioAttributeDefinitions AttributeDefinitions
        {
            get
            {
                return collectionInfo.DisconnectDomain;
            }

            set
            {
                collectionInfo.DisconnectDomain = value;
            }
        }

        /// <summary>
        /// Gets the collection of PdfPortfolioFolder objects of the portfolio.
        /// </summary>
        public PdfPortfolioFolderCollection Folders
        {
            get
            {
                return collectionInfo.OpenMemory.Folders;
            }
        }

        /// <summary>
        /// Updates [EmbeddedFiles] tree associated with this document. The names of the
        /// embedded files are rebuilt from the portfolio items and their folders, so this
        /// method is called right before the document is saved.
        /// </summary>
        protected override void UpdateFileAttachments()
        {
            // Folder data is processed first, before item keys are built from folder values below.
            if (collectionInfo.OpenMemory != null)
            {
                int count = 0;
                collectionInfo.OpenMemory.EnableBookmark(ref count);
            }

            if (portfolioItems != null)
            {
                if (portfolioItems.Count > 0)
                {
                    PdfCosDictionary names = DisableMenuItem.Catalog[PdfNames.Names] as PdfCosDictionary;

                    if (names == null)
                    {
                        names = new PdfCosDictionary();
                        DisableMenuItem.Catalog[PdfNames.Names] = names;
                    }

                    PdfCosDictionary efTree = names[PdfNames.EmbeddedFiles] as PdfCosDictionary;

                    if (efTree == null)
                    {
                        efTree = new PdfCosDictionaryContainer();
                        names[PdfNames.EmbeddedFiles] = efTree;
                    }

                    // Every key is rebuilt as "<folder>fileName", the same format that InitItems
                    // parses when the document is loaded again.
                    for (int i = 0; i < portfolioItems.SortCommand.Length; i += 2)
                    {
                        string etc = "";

                        if (portfolioItems[i / 2].Folder != null)
                        {
                            etc = "<" + portfolioItems[i / 2].Folder.SortGroup + ">";
                        }

                        PdfCosString etcKey = new PdfCosString(etc + portfolioItems[i / 2].FileName);

                        portfolioItems[i / 2].DisconnectOutline = etcKey;
                        portfolioItems.SortCommand[i] = etcKey;

                        if (collectionInfo != null)
                        {
                            if (collectionInfo.DeployDatabase != null)
                            {
                                // The startup item is found by reference comparison of the value
                                // entry, and "/D" is pointed at its newly built key.
                                if (portfolioItems.SortCommand[i + 1] == collectionInfo.DeployDatabase.DeleteBuilder.BatchBuildIcon)
                                {
                                    collectionInfo.DisconnectOutline[PdfNames.D] = etcKey;
                                }
                            }
                        }
                    }

                    portfolioItems.DeleteBuilder();

                    // The rebuilt array replaces the EmbeddedFiles Names entry. If there are no
                    // items, the tree is left unchanged.
                    efTree[PdfNames.Names] = portfolioItems.SortCommand;
                }
            }
        }

        /// <summary>
        /// Saves PDF file to the stream specified.
        /// </summary>
        /// <param name="stream">Output stream.</param>
        /// <param name="securityHandler">A container to hold security options encapsulation.</param>
        /// <param name="enableObjectCompression">Flag indicating whether additional file size optimization should be performed by grouping file objects to object streams.</param>
        public override void Save(Stream stream, PdfSecurityHandler securityHandler, bool enableObjectCompression)
        {
            // The catalog Random is obtained before UpdateFileAttachments runs, and its next value
            // is passed to the writer.
            Random catalog = pdfFile.OrderTemplate();

            // Attachment keys are rebuilt right before writing, so renames and folder changes are
            // saved.
            UpdateFileAttachments();

            pdfFile.RebuildCondition(stream, id, securityHandler, enableObjectCompression, catalog.Next());
        }
    }
}
