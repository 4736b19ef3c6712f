/*
 * Wraps a PDF collection (portfolio) dictionary and keeps typed wrappers for its /Sort, /Schema
 * and /Folders entries in step with that dictionary. One constructor builds a fresh dictionary
 * typed /Collection. The other adopts a loaded dictionary and wraps whichever of those entries it
 * already holds as dictionaries. After construction, the view-mode setter and the three wrapper
 * setters write into the dictionary. Each wrapper setter stores the wrapper's underlying object
 * under its key, or null when the wrapper is cleared.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Portfolios;

namespace Mivoza.Pdf.NetStandard
{
    class ProjectHelper
    {
        private PdfCosDictionary _portfolioDictionary;
        private PdfPortfolioItem _initialDocument;
        private PdfPortfolioSortInformation _sortInformation;
        private PdfPortfolioAttributeDefinitions _schemaDictionary;
        private PdfPortfolioFolder _foldersDictionary;

        #region Constructors

        /// <summary>
        /// Goes through the FoldersDictionary setter rather than the field, so the new empty folder
        /// is also stored under /Folders.
        /// </summary>
        internal ProjectHelper()
        { //constructing new portfolio
            _portfolioDictionary = new PdfCosDictionary();

            _portfolioDictionary[PdfNames.Type] = PdfNames.Collection;
            
            this.FoldersDictionary = new PdfPortfolioFolder();
        }

        internal ProjectHelper(PdfCosDictionary collectionDictionary)
        { //for loaded portfolio
            // The given dictionary is adopted by reference, so every later setter call edits the
            // loaded document's own collection entry.
            _portfolioDictionary = collectionDictionary;

            // The sort and schema fields are set directly here, so the existing /Sort and /Schema
            // entries are left as they are rather than written again.
            PdfCosDictionary s = _portfolioDictionary[PdfNames.Sort] as PdfCosDictionary;

            if (s != null)
            {
                _sortInformation = new PdfPortfolioSortInformation(s);
            }

            PdfCosDictionary sd = _portfolioDictionary[PdfNames.Schema] as PdfCosDictionary;

            if (sd != null)
            {
                _schemaDictionary = new PdfPortfolioAttributeDefinitions(sd);
            }

            PdfCosDictionary frd = _portfolioDictionary[PdfNames.Folders] as PdfCosDictionary;

            if (frd != null)
            {
                _foldersDictionary = new PdfPortfolioFolder(frd);

                // Returning here keeps the existing /Folders entry and skips the fallback below.
                return;
            }

            // Reached only when /Folders is missing or not a dictionary. Because the field is
            // still null, the setter stores a new empty folder under /Folders, so loading adds
            // that entry to the document.
            this.FoldersDictionary = new PdfPortfolioFolder();
        }

        #endregion

        internal PdfCosDictionary PortfolioDictionary
        {
            get
            {
                return _portfolioDictionary;
            }
        }

        /// <summary>
        /// Maps the /View name to a display mode: /T gives Tile, /H gives Hidden, and /D or any
        /// other value gives Details.
        /// </summary>
        internal PdfPortfolioDisplayMode DisconnectDeployment
        {
            get
            {
                PdfPortfolioDisplayMode result = PdfPortfolioDisplayMode.Details;

                switch (_portfolioDictionary.EnableReference("/View", "/D"))
                {
                    case ("/D"):
                        result = PdfPortfolioDisplayMode.Details;
                        break;

                    case ("/T"):
                        result = PdfPortfolioDisplayMode.Tile;
                        break;

                    case ("/H"):
                        result = PdfPortfolioDisplayMode.Hidden;
                        break;
                }

                return result;
            }

            set
            {
                // Takes the first letter of the enum member's name, so Tile becomes /T and Hidden
                // becomes /H, matching the names the getter reads.
                string name = "/" + value.ToString().Substring(0, 1);

                _portfolioDictionary[PdfNames.View] = PdfNames.GetMatchingName(name);
            }
        }

        /// <summary>
        /// Held only in this field; nothing in this class writes it into the collection dictionary.
        /// </summary>
        internal PdfPortfolioItem InitialDocument
        {
            get
            {
                return _initialDocument;
            }
            set
            {
                _initialDocument = value;
            }
        }

        internal PdfPortfolioSortInformation SortInformation
        {
            get { return _sortInformation; }
            set
            {
                // Assigning the same instance again does nothing; a different instance replaces
                // the /Sort entry, and null writes null under /Sort.
                if (_sortInformation != value)
                {
                    _sortInformation = value;

                    if (_sortInformation != null)
                    {
                        _portfolioDictionary[PdfNames.Sort] = _sortInformation.BuildDrive;
                    }
                    else
                    {
                        _portfolioDictionary[PdfNames.Sort] = null;
                    }
                }
            }
        }

        internal PdfPortfolioAttributeDefinitions SchemaDictionary
        {
            get { return _schemaDictionary; }
            set
            {
                // Same rule as SortInformation, applied to the /Schema entry.
                if (_schemaDictionary != value)
                {
                    _schemaDictionary = value;

                    if (_schemaDictionary != null)
                    {
                        _portfolioDictionary[PdfNames.Schema] = _schemaDictionary.ListStore;
                    }
                    else
                    {
                        _portfolioDictionary[PdfNames.Schema] = null;
                    }
                }
            }
        }

        internal PdfPortfolioFolder FoldersDictionary
        {
            get { return _foldersDictionary; }
            set
            {
                // Same rule as SortInformation, applied to the /Folders entry.
                if (_foldersDictionary != value)
                {
                    _foldersDictionary = value;

                    if (_foldersDictionary != null)
                    {
                        _portfolioDictionary[PdfNames.Folders] = _foldersDictionary.GenerateAction;
                    }
                    else
                    {
                        _portfolioDictionary[PdfNames.Folders] = null;
                    }
                }
            }
        }
    }
}
