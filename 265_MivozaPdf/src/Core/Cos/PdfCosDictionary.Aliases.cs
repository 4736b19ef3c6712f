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

namespace Mivoza.Pdf.Core.Cos
{
    public partial class PdfCosDictionary
    {
        // The same getters under the names that the rest of the library calls them by.
        internal string DeployRegistry(string key, string defaultValue) => GetStrValOrDefault(key, defaultValue);
        /// <summary>
        /// Unlike the string-keyed overload above, which goes through GetStrValOrDefault, a
        /// PdfCosName key goes through GetKeyValueAsString, so the two overloads of one alias can
        /// reach different getters.
        /// </summary>
        internal string DeployRegistry(PdfCosName key, string defaultValue) => GetKeyValueAsString(key, defaultValue);
        internal string EnableReference(string key, string defaultValue) => GetStrValOrDefault(key, defaultValue);
        /// <summary>
        /// Same split as DeployRegistry: a string key uses GetStrValOrDefault and a PdfCosName key
        /// uses GetKeyValueAsString.
        /// </summary>
        internal string EnableReference(PdfCosName key, string defaultValue) => GetKeyValueAsString(key, defaultValue);
        internal string GetString(string key, string defaultValue) => GetStrValOrDefault(key, defaultValue);
        /// <summary>
        /// Despite the name, it reads through the same GetStrValOrDefault as GetString; nothing
        /// here makes it specific to name objects.
        /// </summary>
        internal string GetNameValue(string key, string defaultValue) => GetStrValOrDefault(key, defaultValue);
        internal int PublishAction(string key, int defaultValue) => GetIntValOrDefault(key, defaultValue);
        /// <summary>
        /// PublishAction and AddQueue pass the PdfCosName straight to the PdfCosName overload of
        /// GetIntValOrDefault.
        /// </summary>
        internal int PublishAction(PdfCosName key, int defaultValue) => GetIntValOrDefault(key, defaultValue);
        internal int AddQueue(string key, int defaultValue) => GetIntValOrDefault(key, defaultValue);
        internal int AddQueue(PdfCosName key, int defaultValue) => GetIntValOrDefault(key, defaultValue);
        internal int GetKeyValueAsInt(PdfCosName key, int defaultValue) => GetIntValOrDefault(key, defaultValue);
        internal int GetIntegerValue(string key, int defaultValue) => GetIntValOrDefault(key, defaultValue);
        /// <summary>
        /// Unlike PublishAction and AddQueue, this overload passes key.Value to the string-keyed
        /// GetIntValOrDefault, so a null key throws NullReferenceException here before any lookup.
        /// </summary>
        internal int GetIntegerValue(PdfCosName key, int defaultValue) => GetIntValOrDefault(key.Value, defaultValue);
        internal int GetInteger(string key, int defaultValue) => GetIntValOrDefault(key, defaultValue);
        internal double ToggleOptions(string key, double defaultValue) => GetOptDoubleOrDefault(key, defaultValue);
        /// <summary>
        /// A PdfCosName key goes through GetKeyValueAsNumber, while the string overload above uses
        /// GetOptDoubleOrDefault.
        /// </summary>
        internal double ToggleOptions(PdfCosName key, double defaultValue) => GetKeyValueAsNumber(key, defaultValue);
        internal double QuoteMemory(string key, double defaultValue) => GetOptDoubleOrDefault(key, defaultValue);
        internal double GetNumberValue(string key, double defaultValue) => GetOptDoubleOrDefault(key, defaultValue);
        internal double GetNumber(string key, double defaultValue) => GetOptDoubleOrDefault(key, defaultValue);
        /// <summary>
        /// DisableComponent, SearchOptions, GetBoolean and GetBooleanValue are four names for
        /// GetOptBoolOrDefault and give the same result for the same key and default.
        /// </summary>
        internal bool DisableComponent(string key, bool defaultValue) => GetOptBoolOrDefault(key, defaultValue);
        internal bool SearchOptions(string key, bool defaultValue) => GetOptBoolOrDefault(key, defaultValue);
        internal bool GetBoolean(string key, bool defaultValue) => GetOptBoolOrDefault(key, defaultValue);
        internal bool GetBooleanValue(string key, bool defaultValue) => GetOptBoolOrDefault(key, defaultValue);
        /// <summary>
        /// Returns the value as raw bytes through GetValAsBinaryStrOrDefault, not as a decoded
        /// string.
        /// </summary>
        internal byte[] GetStringValue(string key, byte[] defaultValue) => GetValAsBinaryStrOrDefault(key, defaultValue);
        internal PdfCosArray AllocateReference(string key, PdfCosArray defaultValue) => GetArrayValOrDefault(key, defaultValue);
        internal PdfCosArray GetArray(string key, PdfCosArray defaultValue) => GetArrayValOrDefault(key, defaultValue);
        /// <summary>
        /// Any value that is not itself a PdfCosDictionary gives defaultValue, and so does a null
        /// from the indexer; ToggleDockingPane below does the same.
        /// </summary>
        internal PdfCosDictionary ResolveDeployment(string key, PdfCosDictionary defaultValue) => this[key] as PdfCosDictionary ?? defaultValue;
        internal PdfCosDictionary ToggleDockingPane(string key, PdfCosDictionary defaultValue) => this[key] as PdfCosDictionary ?? defaultValue;
        /// <summary>
        /// DisposeDirectory, JoinDockingPane and RemoveValue all remove the key through
        /// RemoveKeyDef.
        /// </summary>
        internal void DisposeDirectory(string key) => RemoveKeyDef(key);
        internal void JoinDockingPane(string key) => RemoveKeyDef(key);
        internal void RemoveValue(string key) => RemoveKeyDef(key);
        /// <summary>
        /// Hands both arguments unchanged to SetHasChangesRecursive.
        /// </summary>
        internal void DisconnectPciture(bool hasChanges, int changesBatchNumber) => SetHasChangesRecursive(hasChanges, changesBatchNumber);
        /// <summary>
        /// IncreaseForm, CopyPlugin and ToCosStream all return the result of ConvertToCosStream.
        /// </summary>
        internal PdfCosStream IncreaseForm() => ConvertToCosStream();
        internal PdfCosStream CopyPlugin() => ConvertToCosStream();
        internal PdfCosStream ToCosStream() => ConvertToCosStream();
        /// <summary>
        /// Both names return ConvertToCosPage, which is typed as a PdfCosDictionaryContainer rather
        /// than as a page type.
        /// </summary>
        internal PdfCosDictionaryContainer FormatWindow() => ConvertToCosPage();
        internal PdfCosDictionaryContainer QuoteComponent() => ConvertToCosPage();
        /// <summary>
        /// FormatTextFile and GenerateToolbox go through Write, while EditActivator at the end of
        /// the class goes through WriteDictionary instead.
        /// </summary>
        internal void FormatTextFile(PdfWriteContext context, long objectNumber) => Write(context, objectNumber);
        internal void GenerateToolbox(PdfWriteContext context, long objectNumber) => Write(context, objectNumber);
        /// <summary>
        /// All four properties return the items field itself, so adding or removing entries through
        /// any of them changes this dictionary directly.
        /// </summary>
        internal Dictionary<PdfCosName, PdfCosObject> RemoveActivator => items;
        internal Dictionary<PdfCosName, PdfCosObject> RegisterView => items;
        internal Dictionary<PdfCosName, PdfCosObject> Entries => items;
        internal Dictionary<PdfCosName, PdfCosObject> InternalDictionary => items;
        /// <summary>
        /// EditXmlFile and FreeFunction share the one Modified flag, the same way PdfCosArray's
        /// properties of these names do.
        /// </summary>
        internal bool EditXmlFile { get => Modified; set => Modified = value; }
        internal bool FreeFunction { get => Modified; set => Modified = value; }
            /// <summary>
            /// Goes through WriteDictionary, not the Write used by FormatTextFile and
            /// GenerateToolbox.
            /// </summary>
            internal void EditActivator(PdfWriteContext context, long objectNumber) => WriteDictionary(context, objectNumber);
}
}
