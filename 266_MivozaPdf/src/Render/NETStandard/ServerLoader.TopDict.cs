// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class ServerLoader
    {
        /// <summary>The ROS entry of a CID-keyed font; 0xFFFF when the font is not CID-keyed.</summary>
        internal uint activeOptions { get; set; } = 0xFFFF;
        /// <summary>Private DICT offset.</summary>
        internal long parentFont { get; set; }
        /// <summary>Private DICT size.</summary>
        internal long cancelPosition { get; set; }
        internal long rootCancel { get; set; }
        internal long outputInitialized { get; set; }
        internal long userDataLength { get; set; }
        /// <summary>charset offset.</summary>
        internal long containerInstance { get; set; }
        /// <summary>Encoding offset.</summary>
        internal long filterHeader { get; set; }
        internal global::Mivoza.Pdf.Graphics.PdfMatrix sessionLength { get; set; }
        internal uint childHandler { get; set; }
        internal double windowCache { get; set; }
        internal double queryCollection { get; set; }
        internal dynamic addressPosition { get; set; }
        internal dynamic activeWrapper { get; set; }
        internal dynamic previousValues { get; set; }
        internal uint handlerLength { get; set; }
        internal uint outputCache { get; set; }
        internal double[] currentTimer { get; set; }
        internal dynamic activeSyncObject { get; set; }
        internal bool nextColor { get; set; }
        internal double optionsList { get; set; }
        internal int previousLog { get; set; }
        internal int parentUri { get; set; }
        internal bool keywordsMap { get; set; }
        internal double namesLength { get; set; }
        internal int childName { get; set; }
        internal uint messageAvailable { get; set; }
        internal int managerID { get; set; }
        internal uint childOutput { get; set; }
        internal int sessionPosition { get; set; }
        internal int categoryToken { get; set; }
        internal int lockSet { get; set; }
        internal uint urlMap { get; set; }
        internal uint variableAvailable { get; set; }
        internal uint generatorCount { get; set; }
    }
}
