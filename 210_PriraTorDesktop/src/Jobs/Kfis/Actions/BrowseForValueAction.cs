/*
 * Profile user action of fixed Type BrowseForValue, naming its target by FieldIndex and carrying a
 * PendingFieldValue.
 */
using PriraTor.Kfis.Managers;

namespace PriraTor.Desktop.Jobs.Kfis.Actions
{
    internal class BrowseForValueAction : IKfiProfileAction, IProfileUserAction
    {
        public KfiProfileActionTypes Type => KfiProfileActionTypes.BrowseForValue;
        public PendingFieldValue PendingFieldValue { get; set; }
        public int FieldIndex { get; set; }
    }
}
