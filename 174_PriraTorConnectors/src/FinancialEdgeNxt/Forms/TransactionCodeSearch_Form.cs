/*
 * Sets up the base search form for transaction codes with no search criteria and three result
 * columns: identifier, name and description.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.FinancialEdgeNxt.Forms
{
	internal class TransactionCodeSearch_Form : BaseSearch_Form
	{
        /// <summary>
        /// A single empty list created with the instance, so the base form receives the same object
        /// on every read.
        /// </summary>
        protected override IList<SearchField> SearchFields { get; } = new List<SearchField>();

        protected override IList<DisplayMember> DisplayMembers => new List<DisplayMember>() 
                                                                                        { 
                                                                                            new DisplayMember("TransactionCodeId", "ID"),
                                                                                            new DisplayMember("Name", "Name"), 
                                                                                            new DisplayMember("Description", "Description")
                                                                                            };
    }
}
