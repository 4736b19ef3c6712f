/*
 * Holds one selection code from SearchSelectionCodesAsync, and SelectionCodeSearchFields has a
 * member for each of its properties. SelectionType and SelectionCode are separate strings, and
 * three narrations precede twenty user fields.
 */
namespace VelviNix.FinancialsApis
{
    public interface ISelectionCodeDetail
    {
        string Description { get; set; }

        string SelectionCode { get; set; }

        string SelectionType { get; set; }

        string ShortDescription { get; set; }

        string StatusCode { get; set; }

        string Narration1 { get; set; }

        string Narration2 { get; set; }

        string Narration3 { get; set; }

        /// <summary>
        /// The twenty UserField slots are typed object, unlike the string user fields on other
        /// types, so readers must check the runtime type before casting; a direct cast to string
        /// throws if the slot holds a boxed number.
        /// </summary>
        object UserField1 { get; set; }

        object UserField2 { get; set; }

        object UserField3 { get; set; }

        object UserField4 { get; set; }

        object UserField5 { get; set; }

        object UserField6 { get; set; }

        object UserField7 { get; set; }

        object UserField8 { get; set; }

        object UserField9 { get; set; }

        object UserField10 { get; set; }

        object UserField11 { get; set; }

        object UserField12 { get; set; }

        object UserField13 { get; set; }

        object UserField14 { get; set; }

        object UserField15 { get; set; }

        object UserField16 { get; set; }

        object UserField17 { get; set; }

        object UserField18 { get; set; }

        object UserField19 { get; set; }

        object UserField20 { get; set; }
    }
}
