/*
 * Adapts an ItemProgress to the plugin-facing IStatusProvider through explicit interface members,
 * so every status read or write goes straight to the wrapped item and nothing is stored here.
 */
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Interfaces;

namespace PriraTor.Core.Integrations.Plugins
{
    internal class PluginItemProgress : IStatusProvider
    {
        private readonly ItemProgress _item;

        public PluginItemProgress(ItemProgress item)
        {
            _item = item;
        }

        int IStatusProvider.ProgessIncrements
        {
            get => _item.StatusMax;
            set => _item.StatusMax = value;
        }
        int IStatusProvider.ProgressPosition
        {
            get => _item.StatusValue;
            set => _item.StatusValue = value;
        }
        string IStatusProvider.StatusMessage => _item.StatusMessage;

        /// <summary>
        /// Only the message is replaced here; the item's StatusValue is left unchanged.
        /// </summary>
        void IStatusProvider.IncrementStatus(string status_message)
        {
            _item.StatusMessage = status_message;
        }
        void IStatusProvider.SetStatus(string status_message, int progress_position)
        {
            _item.StatusMessage = status_message;
            _item.StatusValue = progress_position;
        }
    }
}
