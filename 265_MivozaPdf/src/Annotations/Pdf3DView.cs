/*
 * Wraps one PDF COS dictionary that describes a 3D view and exposes its entries as typed
 * properties that read from and write back to that dictionary. A new view starts with a fresh
 * dictionary whose Type entry is PdfNames._3DView, while the internal constructor wraps a
 * dictionary supplied by the caller. The projection, background, render mode and lighting scheme
 * objects are built once from nested dictionaries and cached in fields. Their setters then keep
 * each field and its dictionary entry in step. The cross-section and node collections are built
 * over the same dictionary reference, not a separate one.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
    public class Pdf3DView
    {
        /// <summary>
        /// Cached wrappers for nested entries; each stays null until the internal constructor finds
        /// a dictionary entry for it or its setter assigns one, and the getters return these fields
        /// without rereading the dictionary.
        /// </summary>
        private Pdf3DRendering renderMode;

        private Pdf3DBackground background;

        private Pdf3DProjection projection;

        /// <summary>
        /// Backing dictionary for every property below; a containing collection also uses it as
        /// this view's identity through DeployDatabase.
        /// </summary>
        private PdfCosDictionary cosDictionary;

        private Pdf3DCrossSectionCollection crossSections;

        private Pdf3DNodeCollection nodes;

        private Pdf3DLightingScheme lightingScheme;

        public Pdf3DView()
        {
            // The Type entry is set at once, so even a view with no other properties carries it.
            cosDictionary = new PdfCosDictionaryContainer();
            cosDictionary[PdfNames.Type] = PdfNames._3DView;
            // Both collections receive this view's own dictionary, so they work on the same object
            // the properties write to.
            crossSections = new Pdf3DCrossSectionCollection(cosDictionary);
            nodes = new Pdf3DNodeCollection(cosDictionary);
        }

        internal Pdf3DView(PdfCosDictionary cosDictionary)
        {
            this.cosDictionary = cosDictionary;
            crossSections = new Pdf3DCrossSectionCollection(cosDictionary);
            nodes = new Pdf3DNodeCollection(cosDictionary);
            // Each nested entry is wrapped only when it is a dictionary; a missing entry or one of
            // another type leaves the field null, so the matching getter returns null.
            PdfCosDictionary pdfCosDictionary = cosDictionary[PdfNames.P] as PdfCosDictionary;
            if (pdfCosDictionary != null)
            {
                projection = new Pdf3DProjection(pdfCosDictionary);
            }
            PdfCosDictionary pdfCosDictionary2 = cosDictionary[PdfNames.BG] as PdfCosDictionary;
            if (pdfCosDictionary2 != null)
            {
                background = new Pdf3DBackground(pdfCosDictionary2);
            }
            PdfCosDictionary pdfCosDictionary3 = cosDictionary[PdfNames.RM] as PdfCosDictionary;
            if (pdfCosDictionary3 != null)
            {
                renderMode = new Pdf3DRendering(pdfCosDictionary3);
            }
            PdfCosDictionary pdfCosDictionary4 = cosDictionary[PdfNames.LS] as PdfCosDictionary;
            if (pdfCosDictionary4 != null)
            {
                lightingScheme = new Pdf3DLightingScheme(pdfCosDictionary4);
            }
        }

        /// <summary>
        /// Exposes the backing dictionary itself, which Pdf3DViewCollection compares and stores to
        /// keep its array aligned with its items.
        /// </summary>
        internal PdfCosDictionary DeployDatabase
        {
            get
            {
                return cosDictionary;
            }
        }

        public string ExternalName
        {
            get
            {
                return cosDictionary.DeployRegistry("/XN", null);
            }
            set
            {
                // Both null and the empty string throw ArgumentNullException, so this setter
                // cannot clear the entry once it is set.
                if (string.IsNullOrEmpty(value))
                {
                    throw new System.ArgumentNullException("ExternalName", "ExternalName cannot be null or empty.");
                }
                cosDictionary[PdfNames.XN] = new PdfCosString(value);
            }
        }

        public string InternalName
        {
            get
            {
                return cosDictionary.DeployRegistry("/IN", null);
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new System.ArgumentNullException("InternalName", "InternalName cannot be null or empty.");
                }
                cosDictionary[PdfNames.IN] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Getter yields null when the PdfNames.C2W entry is absent or is not an array.
        /// </summary>
        public double[] CameraToWorldMatrix
        {
            get
            {
                double[] result = null;
                PdfCosArray pdfCosArray = cosDictionary[PdfNames.C2W] as PdfCosArray;
                if (pdfCosArray != null)
                {
                    result = pdfCosArray.UnregisterDirectory();
                }
                return result;
            }
            set
            {
                if (value != null)
                {
                    // Only null or exactly 12 values are accepted; an 11- or 13-element array
                    // throws before anything is written.
                    if (value.Length != 12)
                    {
                        throw new System.ArgumentOutOfRangeException("CameraToWorldMatrix", "CameraToWorldMatrix array must have 12 elements.");
                    }
                    PdfCosArray pdfCosArray = new PdfCosArray(value);
                    cosDictionary[PdfNames.C2W] = pdfCosArray;
                    // Setting the matrix also writes PdfNames.M into PdfNames.MS, the same entry
                    // that U3DPath writes U3D into, so whichever of the two was set last decides
                    // its value.
                    cosDictionary[PdfNames.MS] = PdfNames.M;
                }
                else
                {
                    // Assigning null to both entries means that clearing the matrix also clears
                    // PdfNames.MS, even if U3DPath set it.
                    cosDictionary[PdfNames.C2W] = null;
                    cosDictionary[PdfNames.MS] = null;
                }
            }
        }

        public string U3DPath
        {
            get
            {
                return cosDictionary.DeployRegistry("/U3DPath", null);
            }
            set
            {
                // Unlike the name setters, null or empty is accepted here and clears the path
                // together with PdfNames.MS.
                if (string.IsNullOrEmpty(value))
                {
                    cosDictionary[PdfNames.U3DPath] = null;
                    cosDictionary[PdfNames.MS] = null;
                }
                else
                {
                    cosDictionary[PdfNames.U3DPath] = new PdfCosString(value);
                    cosDictionary[PdfNames.MS] = PdfNames.U3D;
                }
            }
        }

        public double CenterOfOrbit
        {
            get
            {
                // Returns 0 when the entry is not set.
                return cosDictionary.ToggleOptions("/CO", 0d);
            }
            set
            {
                cosDictionary[PdfNames.CO] = new PdfCosNumber(value);
            }
        }

        public Pdf3DProjection Projection
        {
            get
            {
                return projection;
            }
            set
            {
                projection = value;
                // The dictionary stores the object's SortCommand rather than the Pdf3DProjection
                // itself; null clears the entry, so field and dictionary always change together.
                // The next three setters follow the same pattern.
                if (projection != null)
                {
                    cosDictionary[PdfNames.P] = projection.SortCommand;
                }
                else
                {
                    cosDictionary[PdfNames.P] = null;
                }
            }
        }

        public Pdf3DBackground Background
        {
            get
            {
                return background;
            }
            set
            {
                background = value;
                if (background != null)
                {
                    cosDictionary[PdfNames.BG] = background.SortCommand;
                }
                else
                {
                    cosDictionary[PdfNames.BG] = null;
                }
            }
        }

        public Pdf3DRendering RenderMode
        {
            get
            {
                return renderMode;
            }
            set
            {
                renderMode = value;
                if (renderMode != null)
                {
                    cosDictionary[PdfNames.RM] = renderMode.SortCommand;
                }
                else
                {
                    cosDictionary[PdfNames.RM] = null;
                }
            }
        }

        public Pdf3DLightingScheme LightingScheme
        {
            get
            {
                return lightingScheme;
            }
            set
            {
                lightingScheme = value;
                if (lightingScheme != null)
                {
                    cosDictionary[PdfNames.LS] = lightingScheme.SortCommand;
                }
                else
                {
                    cosDictionary[PdfNames.LS] = null;
                }
            }
        }

        /// <summary>
        /// Read-only: the collection is created once in the constructor and lives for the whole
        /// life of the view.
        /// </summary>
        public Pdf3DCrossSectionCollection CrossSections
        {
            get
            {
                return crossSections;
            }
        }

        public Pdf3DNodeCollection Nodes
        {
            get
            {
                return nodes;
            }
        }

        public bool ResetNodes
        {
            get
            {
                // Returns false when the entry is not set; the setter always writes an explicit
                // boolean, even for false.
                return cosDictionary.DisableComponent("/NR", false);
            }
            set
            {
                cosDictionary[PdfNames.NR] = new PdfCosBoolean(value);
            }
        }
    }
}
