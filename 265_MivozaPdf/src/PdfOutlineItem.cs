// Missing from the shipped part: written for the build from its callers. An outline (bookmark)
// item: its dictionary, title, destination or action, and child items.
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;

namespace Mivoza.Pdf
{
    public partial class PdfOutlineItem
    {
        /// <summary>
        /// Wrappers built once in the constructor from the dictionary; the Destination and Action
        /// setters keep them and the dictionary in step.
        /// </summary>
        private PdfDestination destination;
        private PdfAction action;

        public PdfOutlineItem()
            : this(new PdfCosDictionaryContainer())
        {
        }

        internal PdfOutlineItem(PdfCosDictionary outline)
        {
            CosOutline = outline;
            // The child collection is given this item as its owner.
            Items = new PdfOutlineItemCollection(this);
            // An array whose first element is a number becomes a page number destination; any
            // other array, an empty one included, becomes a direct page destination.
            if (outline[PdfNames.Dest] is PdfCosArray destArray)
                destination = destArray.Length > 0 && destArray[0] is PdfCosNumber ? new PdfPageNumberDestination(destArray) : new PdfPageDirectDestination(destArray);
            else if (outline[PdfNames.Dest] is PdfCosString || outline[PdfNames.Dest] is PdfCosName)
                destination = new PdfNamedDestination { Name = outline[PdfNames.Dest] is PdfCosString s ? s.Value : outline[PdfNames.Dest].ToString().TrimStart('/') };
            // /A is read only when it is a dictionary; any other value leaves Action null.
            if (outline[PdfNames.A] is PdfCosDictionary actionDict)
                action = PdfAction.CreateAction(actionDict);
        }

        /// <summary>The outline item dictionary.</summary>
        internal PdfCosDictionary CosOutline { get; }

        internal PdfCosDictionary DisconnectOutline => CosOutline;

        public PdfOutlineItem Parent { get; internal set; }

        public PdfOutlineItemCollection Items { get; }

        public string Title
        {
            // Gives null when /Title is absent or not a string object.
            get => (CosOutline[PdfNames.Title] as PdfCosString)?.Value;
            set => CosOutline[PdfNames.Title] = value == null ? null : new PdfCosString(value);
        }

        public PdfDestination Destination
        {
            get => destination;
            set
            {
                destination = value;
                // Named destinations are written through DeployDatabase and all others as their
                // DestinationArray; a null value stores null under /Dest.
                if (value is PdfNamedDestination named)
                    CosOutline[PdfNames.Dest] = named.DeployDatabase;
                else
                    CosOutline[PdfNames.Dest] = value?.DestinationArray;
            }
        }

        public PdfAction Action
        {
            get => action;
            set
            {
                action = value;
                // A null action stores null under /A.
                CosOutline[PdfNames.A] = value?.CosAction;
            }
        }
    }
}
