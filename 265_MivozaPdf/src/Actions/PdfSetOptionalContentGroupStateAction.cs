using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.OptionalContent;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// Represents an action used to set the state of one or more optional content groups.
    /// </summary>
    public class PdfSetOptionalContentGroupStateAction : PdfAction
    {
        /// <summary>
        /// Initializes new instance of PDF set optional content group state action.
        /// </summary>
        public PdfSetOptionalContentGroupStateAction() {
            // The /State array holds state names, each followed by the groups it applies to, for
            // example [/ON g1 g2 /OFF g3].
            this.CosAction[PdfNames.S] = PdfNames.SetOCGState;
            this.CosAction[PdfNames.State] = new PdfCosArray();
        }

        #region internal
        internal PdfSetOptionalContentGroupStateAction(PdfCosDictionary addressPosition) : base(addressPosition) { }
        #endregion

        /// <summary>
        /// Adds new state to state array. Must be followed by specifying optional content group that the state value should be applied to.
        /// </summary>
        /// <param name="state">Can be ON, OFF or Toggle (case sensitive).</param>
        public void AddState(string state) {

            // The check is case sensitive, so "on" is rejected.
            if (state != "ON" && state != "OFF" && state != "Toggle") {
                throw new System.ArgumentOutOfRangeException("State can be only 'ON', 'OFF' or 'Toggle' (case sensitive)");
            }

            PdfCosArray stateArray = CosAction[PdfNames.State] as PdfCosArray;
            if (stateArray == null) {
                stateArray = new PdfCosArray();
                CosAction[PdfNames.State] = stateArray;
            }

            // The state name is added with a leading slash, so "ON" is written as /ON.
            stateArray.Add(PdfNames.GetMatchingName("/" + state));
        }

        /// <summary>
        /// Adds new optional content group to the state array. Must be preceeded by state.
        /// </summary>
        /// <param name="ocg">Optional content group.</param>
        public void AddOptionalContentGroup(PdfOptionalContentGroup ocg) {
            if (ocg == null) {
                throw new System.ArgumentNullException("ocg");
            }

            PdfCosArray stateArray = CosAction[PdfNames.State] as PdfCosArray;

            if (stateArray == null) {
                stateArray = new PdfCosArray();
                CosAction[PdfNames.State] = stateArray;
            }

            // A group cannot come first in the array; at least one state must be added before any
            // group. Only an empty array is rejected.
            if (stateArray.Length == 0) {
                throw new System.InvalidOperationException("You must add a state before adding an optional content group.");
            }

            // The same group may be added more than once; nothing here checks for duplicates.
            stateArray.Add(ocg.CosDictionary);
        }
    }
}
