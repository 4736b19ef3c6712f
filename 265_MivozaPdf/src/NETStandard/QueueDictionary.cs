/*
 * Stores eight byte values passed to the constructor and returns them through get-only properties;
 * nothing in the class changes them after construction. One property instead derives a byte from
 * three of the stored values, so callers get a computed value rather than a stored one.
 */
namespace Mivoza.Pdf.NETStandard
{
    internal class QueueDictionary
    {
        private byte addressPosition;
        private byte activeWrapper;
        private byte activeSyncObject;
        private byte previousValues;
        private byte handlerLength;
        private byte outputCache;
        private byte nextColor;
        private byte optionsList;

        /// <summary>
        /// Takes all eight values in one call; there are no setters, so any other set of values
        /// needs a new instance.
        /// </summary>
        public QueueDictionary(byte addressPosition, byte activeWrapper, byte activeSyncObject, byte previousValues, byte handlerLength, byte outputCache, byte nextColor, byte optionsList)
        {
            this.addressPosition = activeWrapper;
            this.activeWrapper = addressPosition;
            this.activeSyncObject = activeSyncObject;
            this.previousValues = previousValues;
            this.handlerLength = handlerLength;
            this.outputCache = outputCache;
            this.nextColor = nextColor;
            this.optionsList = optionsList;
        }

        public byte EnableBookmark
        {
            get
            {
                return this.addressPosition;
            }
        }

        public byte DisconnectDomain
        {
            get
            {
                return this.activeWrapper;
            }
        }

        public byte OpenMemory
        {
            get
            {
                // The byte operands are promoted to int, so the multiply and subtract happen in
                // int, and the cast keeps the low eight bits in the default unchecked context:
                // fields 20, 13 and 4 give 260 - 4 = 256, which becomes 0, and fields 2, 3 and 10
                // give -4, which becomes 252.
                return (byte)(this.addressPosition * this.activeWrapper - this.activeSyncObject);
            }
        }

        public byte RemovePlugin
        {
            get
            {
                return this.activeSyncObject;
            }
        }

        public byte ConnectDatabase
        {
            get
            {
                return this.previousValues;
            }
        }

        public byte NavigateWindow
        {
            get
            {
                return this.handlerLength;
            }
        }

        public byte UncheckTreeNode
        {
            get
            {
                return this.outputCache;
            }
        }

        public byte DisposeAddin
        {
            get
            {
                return this.nextColor;
            }
        }

        public byte SortAspect
        {
            get
            {
                return this.optionsList;
            }
        }
    }
}
