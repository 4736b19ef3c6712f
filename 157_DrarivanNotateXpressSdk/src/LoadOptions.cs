/*
 * A plain bag of load settings with no behavior: each property reads or writes one field.
 */
using System.Windows.Forms;

namespace Drarivan.NotateXpressSdk
{
    public class LoadOptions
    {
        /// <summary>
        /// AnnType and Mapping have no initializer and start at their types' default values.
        /// </summary>
        private AnnotationType lclAnnotationType;
        /// <summary>
        /// PreserveWangLayers starts false.
        /// </summary>
        private bool lclPreserveWangLayers;
        /// <summary>
        /// These three flags start true, so a caller must set them false explicitly to turn them
        /// off.
        /// </summary>
        private bool lclAllLayers = true;
        private bool lclUnicodeMode = true;
        private bool lclLoadUserData = true;
        private Mapping lclMapping;

        public AnnotationType AnnType
        {
            get { return lclAnnotationType; }
            set { lclAnnotationType = value; }
        }
        public bool PreserveWangLayers
        {
            get { return lclPreserveWangLayers; }
            set { lclPreserveWangLayers = value; }
        }
        public bool AllLayers
        {
            get { return lclAllLayers; }
            set { lclAllLayers = value; }
        }
        public bool UnicodeMode
        {
            get { return lclUnicodeMode; }
            set { lclUnicodeMode = value; }
        }

        public Mapping Mapping
        {
            get { return lclMapping; }
            set { lclMapping = value; }
        }

        public bool LoadUserData
        {
            get { return lclLoadUserData; }
            set { lclLoadUserData = value; }
        }
    }
}
