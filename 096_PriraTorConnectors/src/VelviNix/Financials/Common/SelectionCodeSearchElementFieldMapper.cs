/*
 * Turns a field name written in a filter expression into a selection code search field. Matching
 * ignores case because the name is lowered before the switch, so "UserField12" and "USERFIELD12"
 * both give UserField12. Recognised names are the five descriptive fields, three narrations and
 * user fields 1 to 20. A null or empty name throws ArgumentOutOfRangeException with a blank-field
 * message, and any other unknown name throws the same exception type naming the field.
 */
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Common;

internal class SelectionCodeSearchElementFieldMapper : ISearchElementFieldMapper<SelectionCodeSearchFields>
{
	SelectionCodeSearchFields ISearchElementFieldMapper<SelectionCodeSearchFields>.Map(string field_name)
	{
		// The null-conditional keeps a null name null, so it reaches the null pattern instead of
		// throwing NullReferenceException.
		return field_name?.ToLower() switch {
			"selectiontype" => SelectionCodeSearchFields.SelectionType, 
			"selectioncode" => SelectionCodeSearchFields.SelectionCode, 
			"statuscode" => SelectionCodeSearchFields.StatusCode, 
			"shortdescription" => SelectionCodeSearchFields.ShortDescription, 
			"description" => SelectionCodeSearchFields.Description, 
			"narration1" => SelectionCodeSearchFields.Narration1, 
			"narration2" => SelectionCodeSearchFields.Narration2, 
			"narration3" => SelectionCodeSearchFields.Narration3, 
			"userfield1" => SelectionCodeSearchFields.UserField1, 
			"userfield2" => SelectionCodeSearchFields.UserField2, 
			"userfield3" => SelectionCodeSearchFields.UserField3, 
			"userfield4" => SelectionCodeSearchFields.UserField4, 
			"userfield5" => SelectionCodeSearchFields.UserField5, 
			"userfield6" => SelectionCodeSearchFields.UserField6, 
			"userfield7" => SelectionCodeSearchFields.UserField7, 
			"userfield8" => SelectionCodeSearchFields.UserField8, 
			"userfield9" => SelectionCodeSearchFields.UserField9, 
			"userfield10" => SelectionCodeSearchFields.UserField10, 
			"userfield11" => SelectionCodeSearchFields.UserField11, 
			"userfield12" => SelectionCodeSearchFields.UserField12, 
			"userfield13" => SelectionCodeSearchFields.UserField13, 
			"userfield14" => SelectionCodeSearchFields.UserField14, 
			"userfield15" => SelectionCodeSearchFields.UserField15, 
			"userfield16" => SelectionCodeSearchFields.UserField16, 
			"userfield17" => SelectionCodeSearchFields.UserField17, 
			"userfield18" => SelectionCodeSearchFields.UserField18, 
			"userfield19" => SelectionCodeSearchFields.UserField19, 
			"userfield20" => SelectionCodeSearchFields.UserField20, 
			null or "" => throw new ArgumentOutOfRangeException("User Search field is blank"), 
			_ => throw new ArgumentOutOfRangeException("User Search field " + field_name + " is not recognised"), 
		};
	}
}
