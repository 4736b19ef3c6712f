/*
 * Configures the inherited search form to search by an integer VendorId and show six address
 * columns. Each property read builds a fresh list, so changes to one list don't carry into the
 * next read.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.FinancialEdgeNxt.Forms;

partial class AddressSearch_Form : BaseSearch_Form
{
	public AddressSearch_Form()
	{
		InitializeComponent();
	}

	protected override IList<SearchField> SearchFields => new List<SearchField>
	{
		new("VendorId", "Vendor Id", FieldDataTypes.Integer),
	};

	protected override IList<DisplayMember> DisplayMembers => new List<DisplayMember>
	{
		new ("AddressId", "Address ID"),
		new ("Country", "Country"),
		new ("State", "State"),
		new ("City", "City"),
		new ("AddressLine", "Address Line"),
		new ("Description", "Description"),
	};
}
