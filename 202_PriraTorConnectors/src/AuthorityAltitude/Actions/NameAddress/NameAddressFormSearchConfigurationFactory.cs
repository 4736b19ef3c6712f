/*
 * Builds the configuration for the name search dialog: its title, five typed search fields and
 * five result columns. Search fields list the property to filter first and its label second.
 * Display fields list the column label first and the path to read from each result second, with
 * dotted paths such as "FullName.Name" reaching into nested values. Each call returns a new
 * configuration object.
 */
using PriraTor.Connectors.AuthorityAltitude.UI.WPF.AdvancedSearch;
using System;
namespace PriraTor.Connectors.AuthorityAltitude.Actions.NameAddress
{
    internal static class NameAddressFormSearchConfigurationFactory
    {
        public static FormSearchConfiguration Create()
        {
            var search_form = new FormSearchConfiguration
            {
                Title = "Name Search",
                SearchFields =
                [
                    new SearchFieldConfiguration("Id", "ID", FieldDataTypes.Integer),
                    new SearchFieldConfiguration("FamilyName", "Family Name", FieldDataTypes.String),
                    new SearchFieldConfiguration("GivenName1", "Given Name 1", FieldDataTypes.String),
                    new SearchFieldConfiguration("GivenName2", "Given Name 2", FieldDataTypes.String),
                    new SearchFieldConfiguration("OrganisationName", "Organisation Name", FieldDataTypes.String)
                ],
                DisplayFields =
                [
                    new DisplayFieldConfiguration("ID", "Id"),
                    new DisplayFieldConfiguration("Name", "FullName.Name"),
                    new DisplayFieldConfiguration("Primary Address", "PrimaryAddress.FullFormattedAddress"),
                    new DisplayFieldConfiguration("Mobile Phone", "MobilePhone"),
                    new DisplayFieldConfiguration("Email Address", "EmailAddress")
                ]
            };

            return search_form;
        }
    }
}
