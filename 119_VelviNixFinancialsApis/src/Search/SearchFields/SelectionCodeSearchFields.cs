/*
 * Lists the fields for SearchSelectionCodesAsync, one per ISelectionCodeDetail property with no
 * aliases, though the first five come in a different order from the interface.
 */
namespace VelviNix.FinancialsApis.Search.SearchFields
{
    public enum SelectionCodeSearchFields
    {
        SelectionType,
        SelectionCode,
        StatusCode,
        ShortDescription,
        Description,
        Narration1,
        Narration2,
        Narration3,
        /// <summary>
        /// UserField1 to UserField20 take the values 8 to 27, so UserFieldN is N + 7.
        /// </summary>
        UserField1, UserField2, UserField3, UserField4, UserField5, UserField6, UserField7, UserField8, UserField9, UserField10,
        UserField11, UserField12, UserField13, UserField14, UserField15, UserField16, UserField17, UserField18, UserField19, UserField20
    }
}
