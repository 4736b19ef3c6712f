// Missing from the shipped part: written for the build from its callers.
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf;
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

namespace Mivoza.Pdf.NetStandard
{
    public abstract partial class MenuList : FunctionSettings
    {
        /// <summary>
        /// Internal virtual targets of the explicit FunctionSettings implementations in the other
        /// MenuList partial declaration. The base bodies throw NotImplementedException, so a
        /// concrete subclass must override every member it expects to be reached through the
        /// interface.
        /// </summary>
        internal virtual DriveFactory DisableDirectory(DriveFactory captionHandle, int lastColor) { throw new NotImplementedException(); }
        internal virtual DriveFactory JoinSymbol(DriveFactory captionHandle, int lastColor) { throw new NotImplementedException(); }
        internal virtual Int32 InsertStream(Int32 captionHandle) { throw new NotImplementedException(); }
        internal virtual Int32 ProcessDockingPane(Int32 captionHandle) { throw new NotImplementedException(); }
        internal virtual Int32 CopyXmlFile(Int32 captionHandle) { throw new NotImplementedException(); }
        internal virtual Int32 DeployXmlFile(Int32 captionHandle) { throw new NotImplementedException(); }
        internal virtual Int32 ExtractCommand(Int32 captionHandle) { throw new NotImplementedException(); }
        internal virtual Int32 BuildToolbox(Int32 captionHandle) { throw new NotImplementedException(); }
        internal virtual Int32 HideImage(Int32 captionHandle) { throw new NotImplementedException(); }
        internal virtual Int32 ResolveClient(Int32 captionHandle) { throw new NotImplementedException(); }
        /// <summary>
        /// For the two-argument members the interface's first argument arrives as captionHandle and
        /// the second as lastColor.
        /// </summary>
        internal virtual Int32 UpdateIcon(Int32 captionHandle, Int32 lastColor) { throw new NotImplementedException(); }
        internal virtual Int32 SplitPath(Int32 captionHandle, Int32 lastColor) { throw new NotImplementedException(); }
    }
}
