/*
 * Wraps a document's OCProperties dictionary and exposes its groups, its default ON, OFF and
 * Locked sets, and its display tree. Each set is a PdfOptionalContentGroupList whose COS array is
 * the same array stored in the dictionary, so adding to a list writes into the document. The
 * public constructor builds an empty structure. The loading constructor fills in missing entries,
 * matches every group against the ON, OFF and Locked arrays to set its DefaultState and Locked
 * flag, and then builds the display tree from the Order array.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics.OptionalContent
{
    /// <summary>
    /// Pdf optional content properties.
    /// </summary>
    public partial class PdfOptionalContentProperties
    {
        #region Members

        PdfCosDictionary _cosOCPropertiesDictionary;

        /// <summary>
        /// Holds every dictionary group from the OCGs array. The other three lists hold subsets of
        /// it, and the display tree resolves its entries against it.
        /// </summary>
        PdfOptionalContentGroupList _ocgs;
        PdfOptionalContentGroupList _defaultOn;
        PdfOptionalContentGroupList _defaultOff;
        PdfOptionalContentGroupList _locked;

        PdfOptionalContentDisplayTree _displayTree;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfOptionalContentProperties" /> class.
        /// </summary>
        public PdfOptionalContentProperties()
        {
            _cosOCPropertiesDictionary = new PdfCosDictionaryContainer();

            _ocgs = new PdfOptionalContentGroupList();
            _cosOCPropertiesDictionary[PdfNames.OCGs] = _ocgs.CosOCGArray;

            PdfCosDictionary cosDDictionary = new PdfCosDictionary();
            // The default configuration D gets a fixed Name string. Its ON, OFF and Locked arrays
            // start empty and are shared with the three lists.
            cosDDictionary[PdfNames.Name] = new PdfCosString("MIVOZA.PDF:OptionalContent");
            _defaultOn = new PdfOptionalContentGroupList();
            cosDDictionary[PdfNames.ON] = _defaultOn.CosOCGArray;

            _defaultOff = new PdfOptionalContentGroupList();
            cosDDictionary[PdfNames.OFF] = _defaultOff.CosOCGArray;

            _locked = new PdfOptionalContentGroupList();
            cosDDictionary[PdfNames.Locked] = _locked.CosOCGArray;

            _cosOCPropertiesDictionary[PdfNames.D] = cosDDictionary;

            _displayTree = new PdfOptionalContentDisplayTree();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfOptionalContentProperties" /> class.
        /// </summary>
        /// <param name="cosOCPropertiesDictionary">The cos oc properties dictionary.</param>
        internal PdfOptionalContentProperties(PdfCosDictionary cosOCPropertiesDictionary)
        {
            _cosOCPropertiesDictionary = cosOCPropertiesDictionary;
            _ocgs = new PdfOptionalContentGroupList(cosOCPropertiesDictionary);

            // Missing D, ON, OFF, Locked and Order entries are created and written back, so
            // loading changes the given dictionary.
            PdfCosDictionary cosDDictionary = cosOCPropertiesDictionary[PdfNames.D] as PdfCosDictionary;
            if (cosDDictionary == null)
            {
                cosDDictionary = new PdfCosDictionary();
                cosOCPropertiesDictionary[PdfNames.D] = cosDDictionary;
            }

            // Set to true only when ON is absent. In that case every group is treated as
            // default-on, and its dictionary is appended to the new ON array by the Add call
            // below.
            bool allowOverride = false;
            PdfCosArray cosDefaultOnArray = cosDDictionary[PdfNames.ON] as PdfCosArray;
            if (cosDefaultOnArray == null)
            {
                cosDefaultOnArray = new PdfCosArray();
                cosDDictionary[PdfNames.ON] = cosDefaultOnArray;
                allowOverride = true;
            }

            _defaultOn = new PdfOptionalContentGroupList();
            // The list is still empty when the loaded array is attached, so the Add calls below
            // find each listed dictionary already present and change only the list.
            _defaultOn.CosOCGArray = cosDefaultOnArray;

            PdfCosArray cosDefaultOffArray = cosDDictionary[PdfNames.OFF] as PdfCosArray;
            if (cosDefaultOffArray == null)
            {
                cosDefaultOffArray = new PdfCosArray();
                cosDDictionary[PdfNames.OFF] = cosDefaultOffArray;
            }

            _defaultOff = new PdfOptionalContentGroupList();
            _defaultOff.CosOCGArray = cosDefaultOffArray;

            PdfCosArray cosLockedArray = cosDDictionary[PdfNames.Locked] as PdfCosArray;
            if (cosLockedArray == null)
            {
                cosLockedArray = new PdfCosArray();
                cosDDictionary[PdfNames.Locked] = cosLockedArray;
            }

            _locked = new PdfOptionalContentGroupList();
            _locked.CosOCGArray = cosLockedArray;

            for (int i = 0; i < _ocgs.Count; i++)
            {
                if ((cosDefaultOnArray.IndexOf(_ocgs[i].CosDictionary) != -1) || allowOverride)
                {
                    _ocgs[i].DefaultState = PdfOptionalContentGroupDefaultState.On;
                    _defaultOn.Add(_ocgs[i]);
                }

                // The OFF check runs after the ON check. A group found in both arrays, or in OFF
                // while allowOverride is set, ends with DefaultState Off but sits in both lists. A
                // group found in neither keeps None.
                if (cosDefaultOffArray.IndexOf(_ocgs[i].CosDictionary) != -1)
                {
                    _ocgs[i].DefaultState = PdfOptionalContentGroupDefaultState.Off;
                    _defaultOff.Add(_ocgs[i]);
                }

                // Only membership in the Locked array sets Locked to true; unlisted loaded groups
                // keep false.
                if (cosLockedArray.IndexOf(_ocgs[i].CosDictionary) != -1)
                {
                    _ocgs[i].Locked = true;
                    _locked.Add(_ocgs[i]);
                }
            }

            PdfCosArray cosOrderArray = cosDDictionary[PdfNames.Order] as PdfCosArray;
            if (cosOrderArray == null)
            {
                cosOrderArray = new PdfCosArray();
                cosDDictionary[PdfNames.Order] = cosOrderArray;
            }

            // The tree resolves each dictionary in the Order array through _ocgs, matching it by
            // position in the OCGs array.
            _displayTree = new PdfOptionalContentDisplayTree(cosOrderArray, _ocgs);
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets internal OCProperties cos dictionary object.
        /// </summary>
        internal PdfCosDictionary CosDictionary
        {
            get { return _cosOCPropertiesDictionary; }
            set { _cosOCPropertiesDictionary = value; }
        }

        internal PdfOptionalContentGroupList Groups
        {
            get { return _ocgs; }
        }

        internal PdfOptionalContentGroupList DefaultOn
        {
            get { return _defaultOn; }
        }

        internal PdfOptionalContentGroupList DefaultOff
        {
            get { return _defaultOff; }
        }

        internal PdfOptionalContentGroupList Locked
        {
            get { return _locked; }
        }

        /// <summary>
        /// Gets display tree.
        /// </summary>
        public PdfOptionalContentDisplayTree DisplayTree
        {
            get { return _displayTree; }
        }

        #endregion
    }
}
