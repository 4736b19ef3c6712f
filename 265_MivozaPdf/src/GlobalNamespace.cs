// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
internal static partial class Context
{
        /// <summary>
        /// Static auto-property typed dynamic. It holds one value shared by the whole program, with
        /// no locking around reads or writes, and operations on the value are bound at run time.
        /// </summary>
        internal static dynamic ContentStreamContainer { get; set; }
}

internal static partial class ConfigDesigner
{
        internal static dynamic filterSet { get; set; }
}

internal static partial class StoreScope
{
        /// <summary>
        /// Throws NotSupportedException before reading either argument. FindEditor, AttachXmlFile,
        /// QuoteOutline, SplitWidget and ActionLayout.OrderSolution below do the same.
        /// </summary>
        internal static global::Mivoza.Pdf.NETStandard.ViewTable GenerateContext(global::Mivoza.Pdf.NetStandard.QueueFactory p0, dynamic p1) { throw new global::System.NotSupportedException("StoreScope.GenerateContext is not available in this build."); }
        internal static int FindEditor(global::Mivoza.Pdf.NETStandard.ViewTable p0, byte[] p1) { throw new global::System.NotSupportedException("StoreScope.FindEditor is not available in this build."); }
}

internal static partial class DeploymentResolver
{
        internal static int AttachXmlFile(global::Mivoza.Pdf.NETStandard.ViewTable p0) { throw new global::System.NotSupportedException("DeploymentResolver.AttachXmlFile is not available in this build."); }
        internal static global::Mivoza.Pdf.NETStandard.CommandEventArgs QuoteOutline(global::Mivoza.Pdf.NETStandard.ViewTable p0) { throw new global::System.NotSupportedException("DeploymentResolver.QuoteOutline is not available in this build."); }
}

internal static partial class FormFieldHelper
{
        internal static dynamic SplitWidget(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) { throw new global::System.NotSupportedException("FormFieldHelper.SplitWidget is not available in this build."); }
}

internal static partial class OptionsEventArgs
{
        /// <summary>
        /// OptionsEventArgs, DirectoryAttribute, AspectOptions and BuilderQueue each keep their own
        /// static captionHandle. The properties share only a name, so writing one leaves the others
        /// unchanged.
        /// </summary>
        internal static dynamic captionHandle { get; set; }
}

internal static partial class DirectoryAttribute
{
        internal static dynamic captionHandle { get; set; }
}

internal static partial class AspectOptions
{
        internal static dynamic lastColor { get; set; }
        internal static dynamic captionHandle { get; set; }
}

internal static partial class BuilderQueue
{
        internal static dynamic lineDisposed { get; set; }
        internal static dynamic syncObjectMap { get; set; }
        /// <summary>
        /// The int statics in this class start at 0 and the dynamic ones at null until something
        /// assigns them.
        /// </summary>
        internal static int line { get; set; }
        internal static int childWindow { get; set; }
        internal static dynamic lastColor { get; set; }
        internal static dynamic filterSet { get; set; }
        internal static int userDataCollection { get; set; }
        internal static dynamic captionHandle { get; set; }
}

internal static partial class PasswordPreprocessing
{
        // The SASLprep profile of stringprep, which TextFileAttribute holds.
        internal static string SaslPrep(string p0) => global::Mivoza.Pdf.NETStandard.TextFileAttribute.SaslPrep(p0);
}

// The Unicode tables of FunctionList's normalization (see Mivoza.Pdf.NETStandard.NormalizationData).
internal static partial class OutlineManager
{
        /// <summary>
        /// Expression-bodied, so each read goes back to NormalizationData.Data.DecompositionStrings
        /// instead of keeping its own reference.
        /// </summary>
        internal static string[] addressPosition => global::Mivoza.Pdf.NETStandard.NormalizationData.Data.DecompositionStrings;
}

internal static partial class PackageService
{
        /// <summary>
        /// Follows the same forwarding pattern, here to DecompositionKeys. The class and member
        /// names bear no relation to the tables they expose, so match them by these lines.
        /// </summary>
        internal static int[] addressPosition => global::Mivoza.Pdf.NETStandard.NormalizationData.Data.DecompositionKeys;
}

internal static partial class FunctionFactory
{
        /// <summary>
        /// activeWrapper forwards to CombiningClassPages and addressPosition to CombiningClasses,
        /// and both are re-read on every access.
        /// </summary>
        internal static int[] activeWrapper => global::Mivoza.Pdf.NETStandard.NormalizationData.Data.CombiningClassPages;
        internal static int[,] addressPosition => global::Mivoza.Pdf.NETStandard.NormalizationData.Data.CombiningClasses;
}

internal static partial class DeviceSite
{
        /// <summary>
        /// nextColor forwards to CompositionPages and optionsList to CompositionIndexes, each read
        /// fresh on every access.
        /// </summary>
        internal static int[] nextColor => global::Mivoza.Pdf.NETStandard.NormalizationData.Data.CompositionPages;
        internal static int[,] optionsList => global::Mivoza.Pdf.NETStandard.NormalizationData.Data.CompositionIndexes;
        // Every pair stands in the first-by-second grid; the single-partner lists are empty.
        internal static int handlerLength => global::Mivoza.Pdf.NETStandard.NormalizationData.Data.PairCount;
        /// <summary>
        /// Reads the same PairCount as handlerLength, so both properties report one value from one
        /// source.
        /// </summary>
        internal static int outputCache => global::Mivoza.Pdf.NETStandard.NormalizationData.Data.PairCount;
        /// <summary>
        /// Created once when DeviceSite is initialised, with zero rows of two chars. GetLength(0)
        /// is 0 and GetLength(1) is 2, so loops over its rows run no times.
        /// </summary>
        internal static char[,] activeWrapper { get; } = new char[0, 2];
        internal static char[,] activeSyncObject { get; } = new char[0, 2];
        /// <summary>
        /// Forwards FirstCount and reads it fresh on each access.
        /// </summary>
        internal static int previousValues => global::Mivoza.Pdf.NETStandard.NormalizationData.Data.FirstCount;
        internal static char[][] addressPosition => global::Mivoza.Pdf.NETStandard.NormalizationData.Data.Compositions;
}

internal static partial class PdfStandardSecurityHandlerRevision
{
        /// <summary>
        /// A const, so each use compiles to the literal 6 and no field is read at run time.
        /// </summary>
        internal const int Revision6 = 6;
}

internal static partial class ActionLayout
{
        internal static bool OrderSolution(int p0) { throw new global::System.NotSupportedException("ActionLayout.OrderSolution is not available in this build."); }
}

internal static partial class MenuItemManager
{
    // SASLprep tables (see Mivoza.Pdf.NETStandard.MemoryEditor).
    internal static char[][] addressPosition => Mivoza.Pdf.NETStandard.MemoryEditor.captionHandle;
    /// <summary>
    /// Each property from here down forwards to one MemoryEditor member and re-reads it on every
    /// access, so it follows any reassignment there. The names on the two sides do not correspond,
    /// so pair them by these lines only.
    /// </summary>
    internal static char[][] activeWrapper => Mivoza.Pdf.NETStandard.MemoryEditor.lastColor;
    /// <summary>
    /// optionsList is the only flat char[] in this group; the others are jagged char[][] tables.
    /// </summary>
    internal static char[] optionsList => Mivoza.Pdf.NETStandard.MemoryEditor.syncObjectMap;
    internal static char[][] windowCache => Mivoza.Pdf.NETStandard.MemoryEditor.childFilter;
    internal static char[][] queryCollection => Mivoza.Pdf.NETStandard.MemoryEditor.windowSet;
    internal static char[][] previousLog => Mivoza.Pdf.NETStandard.MemoryEditor.firstFilter;
    internal static char[][] parentUri => Mivoza.Pdf.NETStandard.MemoryEditor.currentCategory;
    internal static char[][] sessionLength => Mivoza.Pdf.NETStandard.MemoryEditor.filterLength;
    internal static char[][] keywordsMap => Mivoza.Pdf.NETStandard.MemoryEditor.firstManager;
    internal static char[][] childHandler => Mivoza.Pdf.NETStandard.MemoryEditor.idList;
    internal static char[][] rootLine => Mivoza.Pdf.NETStandard.MemoryEditor.previousLock;
    internal static char[][] generatorCount => Mivoza.Pdf.NETStandard.MemoryEditor.generatorID;
    internal static char[][] currentTimer => Mivoza.Pdf.NETStandard.MemoryEditor.nextUserData;
}

