// Missing from the shipped part: written for the build from its callers.
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Core.Xml;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.DigitalSignatures;
using Mivoza.Pdf.DigitalSignatures.Asn1;
using Mivoza.Pdf.FlowDocument;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.Graphics.FormattedContent;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.LogicalStructure;
using Mivoza.Pdf.NETStandard;
using Mivoza.Pdf.PdfFunctions;
using Mivoza.Pdf.Portfolios;
using Mivoza.Pdf.Spatial;
using Mivoza.Pdf.Standards;
using Mivoza.Pdf.Transforms;

namespace Mivoza.Pdf
{
    public partial class PdfContentStreamContainer
    {
        /// <summary>
        /// Forwards to PrepareContentStream. None of these aliases adds checks, so their behaviour
        /// on null or bad input is that of the member they forward to.
        /// </summary>
        internal void ExtractEmulator() => PrepareContentStream();
        /// <summary>
        /// Forwards to FinalizeContentStream.
        /// </summary>
        internal void DetachPlugin() => FinalizeContentStream();
        /// <summary>
        /// QuoteDeployment and ClearMenu both return GetOptionalContentGroup for the given name, so
        /// the same name gives the same result from either.
        /// </summary>
        internal PdfOptionalContentGroup QuoteDeployment(string name) => GetOptionalContentGroup(name);
            // The same lookups and resource registrations under the names the content code calls them by.
        internal static PdfCosObject ResolveCommand(PdfCosDictionary container, PdfCosName category, PdfCosName resourceId) => FindResource(container, category, resourceId);
        /// <summary>
        /// UncheckDockingPane, LookupResource and ResolveCommand pass all three arguments to
        /// FindResource in the same order, so they agree for any input.
        /// </summary>
        internal static PdfCosObject UncheckDockingPane(PdfCosDictionary container, PdfCosName category, PdfCosName resourceId) => FindResource(container, category, resourceId);
        internal static PdfCosObject LookupResource(PdfCosDictionary container, PdfCosName category, PdfCosName resourceId) => FindResource(container, category, resourceId);
        /// <summary>
        /// Returns the string that AddColorSpaceResource gives back; DisconnectPciture does the
        /// same for a pattern through AddPatternResource.
        /// </summary>
        internal string OpenStore(PdfColorSpace colorSpace) => AddColorSpaceResource(colorSpace);
        internal string DisconnectPciture(PdfPattern pattern) => AddPatternResource(pattern);
        internal PdfOptionalContentGroup ClearMenu(string name) => GetOptionalContentGroup(name);
        /// <summary>
        /// Parent and parent differ only in letter case and read the same ParentContainer value.
        /// </summary>
        internal PdfContentStreamContainer Parent => ParentContainer;
        internal PdfContentStreamContainer parent => ParentContainer;
        /// <summary>
        /// Both properties read MarkedContentIdentifier on every access, so at any moment they hold
        /// the same value.
        /// </summary>
        internal int StructsIndex => MarkedContentIdentifier;
        internal int structureContentParentTreeKey => MarkedContentIdentifier;
}
}
