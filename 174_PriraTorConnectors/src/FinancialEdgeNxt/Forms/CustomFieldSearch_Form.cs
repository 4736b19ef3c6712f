/*
 * Sets up the base search form for custom fields with no search criteria and four result columns,
 * each pairing a property name with its column heading.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.FinancialEdgeNxt.Forms
{
	internal class CustomFieldSearch_Form : BaseSearch_Form
	{
        /// <summary>
        /// Created once per instance and left empty, so the base form gets no search criteria and
        /// the same list on every read.
        /// </summary>
        protected override IList<SearchField> SearchFields { get; } = new List<SearchField>();

        protected override IList<DisplayMember> DisplayMembers => new List<DisplayMember>() 
                            { 
                                new DisplayMember("CustomFieldId", "ID"),
                                new DisplayMember("Name", "Name"), 
                                new DisplayMember("Type", "Type"),
                                new DisplayMember("IsRequired", "Is Required")
                            };
    }
}
