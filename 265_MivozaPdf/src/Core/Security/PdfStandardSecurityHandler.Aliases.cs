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

namespace Mivoza.Pdf.Core.Security
{
    public abstract partial class PdfStandardSecurityHandler
    {
        // The factories and password checks under the names that the two readers call them by.
        internal static PdfSecurityHandler CopyDevice(PdfCosDictionary encryptDictionary, byte[] id, string password) => CreateSecurityHandler(encryptDictionary, id, password);
        internal static PdfSecurityHandler ToggleFunction(PdfCosDictionary encryptDictionary, byte[] id, string password) => CreateSecurityHandler(encryptDictionary, id, password);
        internal static PdfStandardSecurityHandler SplitBitmap(PdfCosDictionary encryptDictionary, byte[] id, string password, out byte[] uValueData, out byte[] oValueData, out byte[] ueData, out byte[] oeData, out byte[] permsData) => CreateSecurityHandler(encryptDictionary, id, password, out uValueData, out oValueData, out ueData, out oeData, out permsData);
        internal static PdfStandardSecurityHandler CleanEmulator(PdfCosDictionary encryptDictionary, byte[] id, string password, out byte[] uValueData, out byte[] oValueData, out byte[] ueData, out byte[] oeData, out byte[] permsData) => CreateSecurityHandler(encryptDictionary, id, password, out uValueData, out oValueData, out ueData, out oeData, out permsData);
        internal bool FreeFunction(byte[] uValue, byte[] oValue) => AuthenticateUserPassword(uValue, oValue);
        internal bool EditXmlFile(byte[] uValue, byte[] oValue) => AuthenticateUserPassword(uValue, oValue);
        internal bool ResolveCommand(byte[] uValue, byte[] oValue) => AuthenticateOwnerPassword(uValue, oValue);
        internal bool DisconnectPciture(byte[] uValue, byte[] oValue) => AuthenticateOwnerPassword(uValue, oValue);

        // Before a save: the keys from the passwords (the AES handler makes its own 256-bit ones).
        internal override void InitializeKeys() => InitializeDocumentSecurity(null);
        internal override void InitializeDocumentSecurity(byte[] encryptionKey) => Initialize();

        // The entries every standard handler writes (/Filter, /Length, /O, /U, /P); the RC4 and
        // AES handlers add theirs to it.
        internal override PdfCosDictionaryContainer GetEncryptionDictionary() => GetSecurityHandlerDictionary();
    }
}
