/*
 * Profile user action of fixed Type RecogniseAdhocZone that describes a zone: a FieldIndex, a
 * PageIndex, a rectangle, and a required TextSelectionRange fixed at construction, plus a
 * PendingFieldValue.
 */
using System.Drawing;
using PriraTor.Kfis;
using PriraTor.Kfis.Managers;

namespace PriraTor.Desktop.Jobs.Kfis.Actions
{
    internal class RecogniseAdhocZoneAction : IKfiProfileAction, IProfileUserAction
    {
        public KfiProfileActionTypes Type => KfiProfileActionTypes.RecogniseAdhocZone;
        public PendingFieldValue PendingFieldValue { get; set; }
        public int FieldIndex { get; set; }
        public int PageIndex { get; set; }
        public Rectangle ZoneRectangle { get; set; }
        public required TextSelectionRange TextSelectionRange { get; init; }
    }
}
