namespace Mivoza.Pdf.NetStandard
{
    internal class PartitionSet
    {
        internal PartitionSet()
        {
        }

        private PluginSerializer serializer;
        internal PluginSerializer GenerateAction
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
        internal MemoryToken DisconnectDeployment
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
        internal uint CloneAssistant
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
        internal double IncreaseQueue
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
        internal int RemoveFunction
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
