using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf
{
    /// <summary>
    /// Represents a container for content data stream and its resource dictionaries.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public partial class PdfContentStreamContainer
    {
        /// <summary>
        /// Initializes a new instance of the PdfContentStreamContainer class.
        /// </summary>
        /// <param name="contentStreamContainer">PdfCosDictionaryContainer instance used as a container for content data stream.</param>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public PdfContentStreamContainer(PdfCosDictionaryContainer contentStreamContainer)
        {
            this.contentStreamContainer = contentStreamContainer;
            // The prefix is set once per instance and never changes afterwards, so every graphics
            // state ID from this container carries the same prefix.
            resourcePrefix = NETStandard.EditorInfo.RandomPrefix(5);
            graphicsStateCounter = 0;
        }

        /// <summary>
        /// Gets or sets PdfCosDictionaryContainer instance used as a container for content data stream.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public PdfCosDictionaryContainer ContentStreamContainer
        {
            get
            {
                return this.contentStreamContainer;
            }
            set
            {
                this.contentStreamContainer = value;
            }
        }

        /// <summary>
        /// Holds a link to another container object, kept separate from the Parent entry that
        /// GetResources and FindResource follow.
        /// </summary>
        internal PdfContentStreamContainer ParentContainer
        {
            get
            {
                return parentContainer;
            }
            set
            {
                parentContainer = value;
            }
        }

        /// <summary>
        /// Gets value of the marked content identifier of this content stream container.
        /// </summary>
        /// <remarks>MarkedContentIdentifier is -1 if neither StructParent nor StructParents is set.</remarks>
        internal int MarkedContentIdentifier
        {
            get
            {
                int value = -1;
                // StructParent takes precedence; StructParents is read only when StructParent is
                // absent or is itself -1.
                value = this.contentStreamContainer.PublishAction(Mivoza.Pdf.Core.PdfNames.StructParent, -1);
                if (value == -1)
                {
                    value = this.contentStreamContainer.PublishAction(Mivoza.Pdf.Core.PdfNames.StructParents, -1);
                }
                return value;
            }
        }

        /// <summary>
        /// Hook for derived containers, run before content is written; the base does nothing.
        /// </summary>
        internal virtual void PrepareContentStream()
        {

        }

        /// <summary>
        /// Hook for derived containers, run after content is written; the base does nothing.
        /// </summary>
        internal virtual void FinalizeContentStream()
        {
        }

        /// <summary>
        /// Adds specified XObject to this page resource dictionary and returns resource ID assigned.
        /// </summary>
        /// <param name="xObject">PdfCosDictionary of the XObject to add.</param>
        /// <returns>Resource ID of added XObject.</returns>
        internal string AddXObjectResource(Mivoza.Pdf.Core.Cos.PdfCosDictionary xObject)
        {
            // Creates a Resources dictionary on this container only when neither it nor any
            // ancestor has one.
            PdfCosDictionary resources = this.GetResources();
            if (resources == null)
            {
                resources = new PdfCosDictionary();
                contentStreamContainer[PdfNames.Resources] = resources;
            }
            // A category entry that is missing or not a dictionary is replaced with a new empty
            // dictionary.
            PdfCosDictionary xObjects = resources[PdfNames.XObject] as PdfCosDictionary;
            if (xObjects == null)
            {
                xObjects = new PdfCosDictionary();
                resources[PdfNames.XObject] = xObjects;
            }

            string resourceId = "";
            // Reuses the existing name when this exact object is already registered. The match
            // compares object references, not contents, so an equal but distinct object gets a new
            // name.
            foreach (KeyValuePair<PdfCosName, PdfCosObject> entry in xObjects.RemoveActivator)
            {
                if (entry.Value == xObject)
                {
                    resourceId = entry.Key.Value;
                    break;
                }
            }
            // A zero-length ID means no existing entry referenced this object.
            if (resourceId.Length == 0)
            {
                // Probes from 0 upward for the first unused name. For example, if /XO0 and /XO1
                // are taken but /XO2 is free, the result is /XO2; gaps left by removed entries are
                // filled first.
                int counter = 0;
                resourceId = String.Format("/XO{0}", counter);

                while (xObjects[resourceId] != null)
                {
                    counter++;
                    resourceId = String.Format("/XO{0}", counter);
                }
                xObjects[resourceId] = xObject;
            }
            return resourceId;
        }

        /// <summary>
        /// Adds specified color space to this page resource dictionary and returns resource ID assigned.
        /// </summary>
        /// <param name="colorSpace">PdfColorSpace color space to add.</param>
        /// <returns>Resource ID of added color space.</returns>
        internal string AddColorSpaceResource(Mivoza.Pdf.Graphics.PdfColorSpace colorSpace)
        {
            // The device color spaces are returned by their own name and never written to the
            // ColorSpace dictionary.
            if (colorSpace.Type == PdfColorSpaceType.Rgb ||
                colorSpace.Type == PdfColorSpaceType.Cmyk ||
                colorSpace.Type == PdfColorSpaceType.Gray)
            {
                return colorSpace.Name;
            }

            PdfCosDictionary resources = this.GetResources();
            if (resources == null)
            {
                resources = new PdfCosDictionary();
                contentStreamContainer[PdfNames.Resources] = resources;
            }
            PdfCosDictionary colorSpaces = resources[PdfNames.ColorSpace] as PdfCosDictionary;
            if (colorSpaces == null)
            {
                colorSpaces = new PdfCosDictionary();
                resources[PdfNames.ColorSpace] = colorSpaces;
            }

            string resourceId = "";
            // Entries are compared with the COS object of the color space, the same object that is
            // stored on registration.
            foreach (KeyValuePair<PdfCosName, PdfCosObject> entry in colorSpaces.RemoveActivator)
            {
                if (entry.Value == colorSpace.CosColorSpace)
                {
                    resourceId = entry.Key.Value;
                    break;
                }
            }
            if (resourceId.Length == 0)
            {
                int counter = 0;
                resourceId = String.Format("/CS{0}", counter);

                while (colorSpaces[resourceId] != null)
                {
                    counter++;
                    resourceId = String.Format("/CS{0}", counter);
                }
                colorSpaces[resourceId] = colorSpace.CosColorSpace;
            }
            return resourceId;
        }

        /// <summary>
        /// Adds specified font to this page resource dictionary and returns resource ID assigned.
        /// </summary>
        /// <param name="font">PdfFont font to add.</param>
        /// <returns>Resource ID of added font.</returns>
        internal string AddFontResource(Mivoza.Pdf.Graphics.PdfFont font)
        {
            PdfCosDictionary resources = this.GetResources();
            if (resources == null)
            {
                resources = new PdfCosDictionary();
                contentStreamContainer[PdfNames.Resources] = resources;
            }
            PdfCosDictionary fonts = resources[PdfNames.Font] as PdfCosDictionary;
            if (fonts == null)
            {
                fonts = new PdfCosDictionary();
                resources[PdfNames.Font] = fonts;
            }

            string resourceId = "";
            foreach (KeyValuePair<PdfCosName, PdfCosObject> entry in fonts.RemoveActivator)
            {
                // The font is matched and stored through its COS object, so one font object maps
                // to one name within this dictionary.
                if (entry.Value == font.FontDictionary)
                {
                    resourceId = entry.Key.Value;
                    break;
                }
            }
            if (resourceId.Length == 0)
            {
                int counter = 0;
                resourceId = String.Format("/F{0}", counter);

                while (fonts[resourceId] != null)
                {
                    counter++;
                    resourceId = String.Format("/F{0}", counter);
                }
                fonts[resourceId] = font.FontDictionary;
            }
            return resourceId;
        }

        /// <summary>
        /// Adds specified graphics state dictionary to this page resource dictionary and returns resource ID assigned.
        /// </summary>
        /// <param name="extGState">Extended graphics state to add.</param>
        /// <returns>Resource ID of added extended graphics state dictionary.</returns>
        internal string AddGraphicsStateResource(Mivoza.Pdf.Graphics.PdfExtendedGraphicState extGState)
        {
            PdfCosDictionary resources = this.GetResources();
            if (resources == null)
            {
                resources = new PdfCosDictionary();
                contentStreamContainer[PdfNames.Resources] = resources;
            }
            PdfCosDictionary graphicsStates = resources[PdfNames.ExtGState] as PdfCosDictionary;
            if (graphicsStates == null)
            {
                graphicsStates = new PdfCosDictionary();
                resources[PdfNames.ExtGState] = graphicsStates;
            }

            // Graphics states are not deduplicated: every call adds a new entry, even for a state
            // already present. The ID joins "/GS", the per-instance prefix and a counter that only
            // grows. For example, with prefix P and counter 3 the ID is "/GS" + P + "3", and the
            // next call uses 4.
            string resourceId = "/GS" + this.resourcePrefix + graphicsStateCounter.ToString();
            // An existing entry with the same ID is overwritten, not probed around as in the other
            // Add methods.
            graphicsStates[resourceId] = extGState.SortCommand;
            graphicsStateCounter += 1;
            return resourceId;
        }

        /// <summary>
        /// Adds specified pattern to this page resource dictionary and returns resource ID assigned.
        /// </summary>
        /// <param name="pattern">PdfPattern pattern to add.</param>
        /// <returns>Resource ID of added pattern color space.</returns>
        internal string AddPatternResource(Mivoza.Pdf.Graphics.PdfPattern pattern)
        {
            PdfCosDictionary resources = this.GetResources();
            if (resources == null)
            {
                resources = new PdfCosDictionary();
                contentStreamContainer[PdfNames.Resources] = resources;
            }
            PdfCosDictionary patterns = resources[PdfNames.Pattern] as PdfCosDictionary;
            if (patterns == null)
            {
                patterns = new PdfCosDictionary();
                resources[PdfNames.Pattern] = patterns;
            }

            string resourceId = "";
            // The pattern is matched and stored through its COS object.
            foreach (KeyValuePair<PdfCosName, PdfCosObject> entry in patterns.RemoveActivator)
            {
                if (entry.Value == pattern.BatchBuildIcon)
                {
                    resourceId = entry.Key.Value;
                    break;
                }
            }
            if (resourceId.Length == 0)
            {
                int counter = 0;
                resourceId = String.Format("/PAT{0}", counter);

                while (patterns[resourceId] != null)
                {
                    counter++;
                    resourceId = String.Format("/PAT{0}", counter);
                }
                patterns[resourceId] = pattern.BatchBuildIcon;
            }
            return resourceId;
        }

        /// <summary>
        /// Adds specified shading to this page resource dictionary and returns resource ID assigned.
        /// </summary>
        /// <param name="shading">PdfShading shading to add.</param>
        /// <returns>Resource ID of added shading.</returns>
        internal string AddShadingResource(Mivoza.Pdf.Graphics.PdfShading shading)
        {
            PdfCosDictionary resources = this.GetResources();
            if (resources == null)
            {
                resources = new PdfCosDictionary();
                contentStreamContainer[PdfNames.Resources] = resources;
            }
            PdfCosDictionary shadings = resources[PdfNames.Shading] as PdfCosDictionary;
            if (shadings == null)
            {
                shadings = new PdfCosDictionary();
                resources[PdfNames.Shading] = shadings;
            }

            string resourceId = "";
            // The shading is matched and stored through its COS object.
            foreach (KeyValuePair<PdfCosName, PdfCosObject> entry in shadings.RemoveActivator)
            {
                if (entry.Value == shading.CosDictionary)
                {
                    resourceId = entry.Key.Value;
                    break;
                }
            }
            if (resourceId.Length == 0)
            {
                int counter = 0;
                resourceId = String.Format("/SH{0}", counter);

                while (shadings[resourceId] != null)
                {
                    counter++;
                    resourceId = String.Format("/SH{0}", counter);
                }
                shadings[resourceId] = shading.CosDictionary;
            }
            return resourceId;
        }

        /// <summary>
        /// The base container has no optional content groups, so it always returns null.
        /// </summary>
        internal virtual Mivoza.Pdf.Graphics.OptionalContent.PdfOptionalContentGroup GetOptionalContentGroup(string name)
        {
            return null;
        }

        /// <summary>
        /// Returns the resource dictionary of this container or of its nearest parent that has one.
        /// </summary>
        internal PdfCosDictionary GetResources()
        {
            // Looks in this container first, then follows the Parent chain until a level with a
            // Resources dictionary is found; returns null if no level has one. The Add methods
            // write into whatever this returns, so a resource added to a container without its own
            // Resources goes into the nearest ancestor's dictionary and is shared by everything
            // that inherits from it.
            PdfCosDictionary resources = this.contentStreamContainer[Mivoza.Pdf.Core.PdfNames.Resources] as PdfCosDictionary;
            PdfCosDictionary node = this.contentStreamContainer;
            // Records every visited dictionary so that a Parent chain that loops back on itself
            // ends the walk instead of running forever.
            HashSet<PdfCosDictionary> visited = new HashSet<PdfCosDictionary>();
            visited.Add(node);
            while (resources == null)
            {
                node = node[Mivoza.Pdf.Core.PdfNames.Parent] as PdfCosDictionary;
                if (node == null || !visited.Add(node))
                {
                    break;
                }
                resources = node[Mivoza.Pdf.Core.PdfNames.Resources] as PdfCosDictionary;
            }
            return resources;
        }

        /// <summary>
        /// Resolves a resource name the way inheritance works in a page tree. Resources are looked
        /// for at each level, moving upward only while a level has no dictionary for the category.
        /// Returns null when the name is not found.
        /// </summary>
        internal static PdfCosObject FindResource(PdfCosDictionary container, PdfCosName category, PdfCosName resourceId)
        {
            PdfCosObject resource = null;
            PdfCosDictionary categoryDictionary = null;
            PdfCosDictionary resources = container[Mivoza.Pdf.Core.PdfNames.Resources] as PdfCosDictionary;
            PdfCosDictionary node = container;
            HashSet<PdfCosDictionary> visited = new HashSet<PdfCosDictionary>();
            visited.Add(node);
            while (resource == null)
            {
                if (resources != null)
                {
                    categoryDictionary = resources[category] as PdfCosDictionary;
                    if (categoryDictionary != null)
                    {
                        resource = categoryDictionary[resourceId];
                    }
                }
                if (resource == null)
                {
                    // A level that has a dictionary for this category but lacks the name ends the
                    // search. Parents are not consulted, so a name defined only higher up is
                    // hidden by a nearer category dictionary.
                    if (categoryDictionary != null)
                    {
                        break;
                    }
                    PdfCosDictionary parent = node[Mivoza.Pdf.Core.PdfNames.Parent] as PdfCosDictionary;
                    // Stops on a missing parent, a self-reference, or any dictionary already seen,
                    // which protects against cyclic Parent links.
                    if (parent == null || parent == node || !visited.Add(parent))
                    {
                        break;
                    }
                    node = parent;
                    resources = node[PdfNames.Resources] as PdfCosDictionary;
                }
            }
            return resource;
        }

        /// <summary>
        /// Gets the extended graphics state resource specified by its resource ID.
        /// </summary>
        /// <param name="gsID">PdfCosName graphics state ID.</param>
        /// <returns>PdfCosDictionary if it is found in a page or parent nodes; otherwise, null.</returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public PdfCosDictionary GetGraphicsStateResource(PdfCosName gsID)
        {
            return PdfContentStreamContainer.FindResource(this.contentStreamContainer, PdfNames.ExtGState, gsID) as PdfCosDictionary;
        }

        /// <summary>
        /// Gets an XObject resource by its name.
        /// </summary>
        /// <param name="xObjectID">Name of an XObject resource to get.</param>
        /// <returns>XObject resource.</returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public PdfCosObject GetXObjectResource(PdfCosName xObjectID)
        {
            return PdfContentStreamContainer.FindResource(this.contentStreamContainer, PdfNames.XObject, xObjectID);
        }

        /// <summary>
        /// Gets the font resource specified by its resource ID.
        /// </summary>
        /// <param name="fontID">PdfCosName font ID.</param>
        /// <returns>PdfCosDictionary if it is found in a page or parent nodes; otherwise, null.</returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public PdfCosDictionary GetFontResource(PdfCosName fontID)
        {
            return PdfContentStreamContainer.FindResource(this.contentStreamContainer, PdfNames.Font, fontID) as PdfCosDictionary;
        }

        /// <summary>
        /// Gets the color space resource specified by its resource ID.
        /// </summary>
        /// <param name="colorSpaceID">PdfCosName color space ID.</param>
        /// <returns>PdfCosObject if it is found in a page or parent nodes; otherwise, null.</returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public PdfCosObject GetColorSpaceResource(PdfCosName colorSpaceID)
        {
            return PdfContentStreamContainer.FindResource(this.contentStreamContainer, PdfNames.ColorSpace, colorSpaceID);
        }

        /// <summary>
        /// Gets the pattern resource specified by its resource ID.
        /// </summary>
        /// <param name="patternID">PdfCosName pattern ID.</param>
        /// <returns>PdfCosDictionary if it is found in a page or parent nodes; otherwise, null.</returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public PdfCosDictionary GetPatternResource(PdfCosName patternID)
        {
            return PdfContentStreamContainer.FindResource(this.contentStreamContainer, PdfNames.Pattern, patternID) as PdfCosDictionary;
        }

        /// <summary>
        /// Gets the shading resource specified by its resource ID.
        /// </summary>
        /// <param name="shadingID">PdfCosName shading ID.</param>
        /// <returns>PdfCosDictionary if it is found in a page or parent nodes; otherwise, null.</returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public PdfCosDictionary GetShadingResource(PdfCosName shadingID)
        {
            return PdfContentStreamContainer.FindResource(this.contentStreamContainer, PdfNames.Shading, shadingID) as PdfCosDictionary;
        }

        /// <summary>
        /// Maps a marked content identifier that is specified in MP, DP, BDC or BMC operators to a PdfStructureElement.
        /// </summary>
        /// <param name="markedContentIdentifier">The marked content identifier to map.</param>
        /// <param name="structureElement">The PdfStructureElement that belongs to the specified logical structure.</param>
        public void MapMarkedContentIdentifierToStructureElement(int markedContentIdentifier, PdfStructureElement structureElement)
        {
            // Both arguments are checked before the mapping array is created, so a rejected call
            // leaves the container unchanged.
            if (markedContentIdentifier < 0)
            {
                throw new ArgumentOutOfRangeException("markedContentIdentifier", "markedContentIdentifier cannot be negative.");
            }

            if (structureElement == null)
            {
                throw new ArgumentNullException("structureElement");
            }

            // The mapping array holds flat pairs: an identifier number followed by the structure
            // element's dictionary.
            PdfCosArray mappings = this.contentStreamContainer[NETStandard.ServerHelper.addressPosition] as PdfCosArray;
            if (mappings == null)
            {
                mappings = new PdfCosArray();
                this.contentStreamContainer[NETStandard.ServerHelper.addressPosition] = mappings;
            }

            // Pairs are always appended; mapping the same identifier again adds a second pair
            // rather than replacing the first.
            mappings.Add(new PdfCosNumber(markedContentIdentifier));
            mappings.Add(structureElement.CosDictionary);
        }

        /// <summary>
        /// The base container always returns null here.
        /// </summary>
        internal virtual double[] TransformRectangle(double left, double bottom, double right, double top)
        {
            return null;
        }

        protected PdfCosDictionaryContainer contentStreamContainer;
        int graphicsStateCounter;
        string resourcePrefix;
        PdfContentStreamContainer parentContainer;
    }
}
