/*
 * Configures the inherited search form with one string search field, AccountNumber, and three
 * display columns. Both lists are built anew on every property read.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.FinancialEdgeNxt.Forms;

partial class AccountSearch_Form: BaseSearch_Form
{
	public AccountSearch_Form()
	{
		InitializeComponent();
	}

	protected override IList<SearchField> SearchFields => new List<SearchField>
	{
		new("AccountNumber", "Account Number", FieldDataTypes.String),
	};

	protected override IList<DisplayMember> DisplayMembers => new List<DisplayMember>
	{
		new ("AccountId", "Account ID"),
		new ("AccountNumber", "Account Number"),
		new ("Description", "Description"),
	};
}
