/*
 * Holds two long values and a long array behind plain properties, with no checks.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    class ProcessCollection
    {
        private long captionHandle;
        private long lastColor;
        private long[] filterSet;

        public ProcessCollection()
        {
        }

        internal long FindEditor
        {
            get
            {
                return captionHandle;
            }
            set
            {
                captionHandle = value;
            }
        }

        internal long QuoteVector
        {
            get
            {
                return lastColor;
            }
            set
            {
                lastColor = value;
            }
        }

        /// <summary>
        /// Returns and stores the array itself, not a copy, so changes made through it are seen by
        /// every holder of this object.
        /// </summary>
        internal long[] GenerateAction
        {
            get
            {
                return filterSet;
            }
            set
            {
                filterSet = value;
            }
        }
    }
}
