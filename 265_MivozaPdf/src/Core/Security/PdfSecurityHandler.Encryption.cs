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
    public abstract partial class PdfSecurityHandler
    {
        /// <summary>
        /// In this base class the two set-up hooks do nothing. The encryption key passed to
        /// InitializeDocumentSecurity is not stored or used here, so any key-dependent state
        /// belongs to an override.
        /// </summary>
        internal virtual void Initialize() { }
        internal virtual void InitializeDocumentSecurity(byte[] encryptionKey) { }
        /// <summary>
        /// Each virtual overload forwards to the matching string or stream method with the object
        /// number and generation unchanged. A derived handler can therefore override either the
        /// wrapper or the method behind it.
        /// </summary>
        internal virtual byte[] Decrypt(byte[] data, int objectId, int objectGeneration) => DecryptString(data, objectId, objectGeneration);
        internal virtual byte[] Encrypt(byte[] data, int objectId, int objectGeneration) => EncryptString(data, objectId, objectGeneration);
        internal virtual Stream Decrypt(Stream data, int objectId, int objectGeneration) => DecryptStreamContent(data, objectId, objectGeneration);
        internal virtual Stream Encrypt(Stream data, int objectId, int objectGeneration) => EncryptStreamContent(data, objectId, objectGeneration);
        /// <summary>
        /// Returns whatever GetEncryptionDictionary builds. No copy or caching is made here.
        /// </summary>
        internal virtual PdfCosDictionaryContainer GetSecurityHandlerDictionary() => GetEncryptionDictionary();
            // The same operations under the names that the writers call them by.
        internal byte[] RebuildCondition(byte[] data, int objectNumber, int generationNumber) => EncryptString(data, objectNumber, generationNumber) ?? data;
        /// <summary>
        /// If the encryption call returns null, the input stream itself is returned. A non-null
        /// input therefore always yields a non-null result, either the encrypted stream or the
        /// untouched original.
        /// </summary>
        internal Stream RebuildCondition(Stream data, int objectNumber, int generationNumber) => EncryptStreamContent(data, objectNumber, generationNumber) ?? data;
        /// <summary>
        /// Same null fallback as the byte overload of RebuildCondition: a null result from
        /// EncryptString gives back the original bytes.
        /// </summary>
        internal byte[] EncryptDecrypt(byte[] data, int objectNumber, int generationNumber) => EncryptString(data, objectNumber, generationNumber) ?? data;
        /// <summary>
        /// ConnectPackage and OpenRegistry are identical. Both pass the object number and
        /// generation to InitializeStreamSecurity. The chunk methods below take no object number of
        /// their own.
        /// </summary>
        internal void ConnectPackage(int objectNumber, int generationNumber) => InitializeStreamSecurity(objectNumber, generationNumber);
        internal void OpenRegistry(int objectNumber, int generationNumber) => InitializeStreamSecurity(objectNumber, generationNumber);
        /// <summary>
        /// SearchIcon and IncreaseConnection are identical. Each forwards count bytes starting at
        /// offset, writing the output into destStream.
        /// </summary>
        internal void SearchIcon(byte[] bytes, int offset, int count, Stream destStream) => EncryptStreamContent(bytes, offset, count, destStream);
        internal void IncreaseConnection(byte[] bytes, int offset, int count, Stream destStream) => EncryptStreamContent(bytes, offset, count, destStream);
        /// <summary>
        /// Hands the destination stream to FinishStreamEncryption. This is the only member here
        /// that completes a chunked stream.
        /// </summary>
        internal void AttachCommand(Stream destStream) => FinishStreamEncryption(destStream);
        /// <summary>
        /// Decrypting counterparts with the same fallback: a null result from DecryptString or
        /// DecryptStreamContent returns the original data instead.
        /// </summary>
        internal byte[] SearchControl(byte[] data, int objectNumber, int generationNumber) => DecryptString(data, objectNumber, generationNumber) ?? data;
        internal Stream SearchControl(Stream data, int objectNumber, int generationNumber) => DecryptStreamContent(data, objectNumber, generationNumber) ?? data;
}
}
