/*
 * A field laid out as a grid whose columns are themselves fields, with row limits, header and
 * button toggles, import, reordering and an enter-key shortcut, and a display style.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Fields
{
    public class GridField : Field, IGridField
    {
        // The caption of the grid's add-row button (administration API, 016).
        public string AddRowText { get; set; }

        /// <summary>
        /// The grid sits on the right unless set otherwise.
        /// </summary>
        public GridPosition GridPosition { get; set; } = GridPosition.Right;

        public GridField()
        {
            MaxRows = 0;
            MinRows = 0;
        }

        /// <summary>
        /// Columns has no initial value, so it is null until assigned.
        /// </summary>
        public List<Field> Columns { get; set; }
        public int MinRows { get; set; }
        public int MaxRows { get; set; }
        public bool HideGridHeaders { get; set; }
        public bool HideCloneButton { get; set; }
        public bool ShowClearRowsButton { get; set; }
        public bool EnableImport { get; set; }
        public bool ReorderRows { get; set; }
        public bool DefaultIncludeHeaders { get; set; }
        public bool EnterAddRowShortcut { get; set; }
        public GridDisplay GridDisplay { get; set; }
    }
}
