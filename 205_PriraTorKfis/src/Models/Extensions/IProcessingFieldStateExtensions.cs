/*
 * Captures a field's value, selected row and query results id in a snapshot. Later state is
 * compared against that snapshot to detect an edited value or a changed result set or row
 * selection.
 */
using PriraTor.Kfis.Models;

namespace PriraTor.Kfis.Models.Extensions
{
    public static class IProcessingFieldStateExtensions
    {
        public static FieldValueSnapshot CreateValueSnapshot(this IProcessingFieldState state)
        {
            return new FieldValueSnapshot
            {
                FieldValue = state.FieldValue,
                SelectedRow = state.SelectedRow,
                QueryResultsId = state.QueryResultsId
            };
        }

        public static bool FieldValueOrRowSelectionHasChanged(this IProcessingFieldState state, FieldValueSnapshot value_snapshot)
        {
            // Short-circuits: a changed value returns true without checking the query results or
            // the row.
            return FieldValueHasChanged(state, value_snapshot) || QueryResultsOrRowSelectionHasChanged(state, value_snapshot);
        }

        public static bool FieldValueHasChanged(this IProcessingFieldState state, FieldValueSnapshot value_snapshot)
        {
            return state.FieldValue != value_snapshot.FieldValue;
        }

        private static bool QueryResultsOrRowSelectionHasChanged(this IProcessingFieldState state, FieldValueSnapshot value_snapshot)
        {
            // A new query results id alone counts as a change, even when the selected row compares
            // equal.
            return
                state.QueryResultsId != value_snapshot.QueryResultsId ||
                !(state.SelectedRow == value_snapshot.SelectedRow);
        }
    }
}
