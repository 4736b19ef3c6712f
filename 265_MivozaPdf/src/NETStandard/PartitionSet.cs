/*
 * Holds a serializer reference, a token and three numbers as plain mutable properties with no
 * checks or behaviour of its own; whatever code fills and reads them decides what the values mean.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class PartitionSet
    {
        /// <summary>
        /// The constructor sets nothing, so until assigned the two references are null and the
        /// three numbers zero.
        /// </summary>
        internal PartitionSet()
        {
        }

        private PluginSerializer serializer;
        internal PluginSerializer Serializer
        {
            get
            {
                return serializer;
            }
            set
            {
                serializer = value;
            }
        }

        private MemoryToken token;
        internal MemoryToken Token
        {
            get
            {
                return token;
            }
            set
            {
                token = value;
            }
        }

        private uint unsignedValue;
        internal uint UnsignedValue
        {
            get
            {
                return unsignedValue;
            }
            set
            {
                unsignedValue = value;
            }
        }

        private double doubleValue;
        internal double DoubleValue
        {
            get
            {
                return doubleValue;
            }
            set
            {
                doubleValue = value;
            }
        }

        private int intValue;
        internal int IntValue
        {
            get
            {
                return intValue;
            }
            set
            {
                intValue = value;
            }
        }
    }
}
