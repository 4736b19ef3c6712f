// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class NetworkSite
    {
        /// <summary>Local Subrs offset, relative to the Private DICT.</summary>
        internal long currentTimer { get; set; }
        internal double[] addressPosition { get; set; }
        internal double[] activeWrapper { get; set; }
        internal double[] activeSyncObject { get; set; }
        internal double[] previousValues { get; set; }
        internal int optionsList { get; set; }
        internal int windowCache { get; set; }
        internal double handlerLength { get; set; }
        internal int outputCache { get; set; }
        internal int nextColor { get; set; }
        internal double[] queryCollection { get; set; }
        internal double[] previousLog { get; set; }
        internal double parentUri { get; set; }
        internal int childHandler { get; set; }
        internal double rootLine { get; set; }
        internal int generatorCount { get; set; }
        internal int namesLength { get; set; }
        /// <summary>nominalWidthX.</summary>
        internal int containerInstance { get; set; }
    }
}
