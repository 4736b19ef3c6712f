/*
 * Describes one account in a chart of accounts as a flat set of read-write properties, and
 * IFinancialsClient.SearchSupplierListAsync returns supplier results in this shape. Most values
 * are plain strings, codes included, so parsing and validating them is left to callers. Only the
 * numeric and date slots are typed: two ints, ten nullable decimals and ten nullable
 * DateTimeOffset values.
 */
namespace VelviNix.FinancialsApis
{
    public interface IChartAccountDetails
    {
        /// <summary>
        /// IPurchaseInvoiceDetails uses the same AccountNumberInternal name, and the purchase order
        /// types carry a SupplierAccountNumberInternal; these are the properties whose string
        /// values line up by name across searches.
        /// </summary>
        string AccountNumberInternal { get; set; }

        string AccountType { get; set; }

        /// <summary>
        /// AddressConcat and Address1 to Address3 are declared as independent properties, so
        /// whether the combined form agrees with the separate lines depends on the implementation
        /// that fills them.
        /// </summary>
        string AddressConcat { get; set; }

        string Address1 { get; set; }

        string Address2 { get; set; }

        string Address3 { get; set; }

        string BankAccount { get; set; }

        string BankName { get; set; }

        string BsbCode { get; set; }

        string BusinessRegisterNumber { get; set; }

        string BusinessRegisterNumber2 { get; set; }

        string CertificateNumber { get; set; }

        string ChartName { get; set; }

        string ChartType { get; set; }

        string City { get; set; }

        string CountryCode { get; set; }

        string DefaultAccount { get; set; }

        string DefaultLedgerCode { get; set; }

        string Description { get; set; }

        string EmailAddress { get; set; }

        string PostCode { get; set; }

        /// <summary>
        /// StatementDay and TermsDays are plain int, so unlike the numbered user number and date
        /// slots they can never be null; an unset value still reads as some integer, 0 being the
        /// default for a new int.
        /// </summary>
        int StatementDay { get; set; }

        string Status { get; set; }

        int TermsDays { get; set; }

        /// <summary>
        /// UserField, UserNumber and UserDateTime repeat as numbered triples from 1 to 10: per
        /// slot, a string, a nullable decimal and a nullable DateTimeOffset. Slot n is read by
        /// using the same suffix on all three names, so adding a slot means adding all three.
        /// </summary>
        string UserField1 { get; set; }

        decimal? UserNumber1 { get; set; }

        System.DateTimeOffset? UserDateTime1 { get; set; }

        string UserField2 { get; set; }

        decimal? UserNumber2 { get; set; }

        System.DateTimeOffset? UserDateTime2 { get; set; }

        string UserField3 { get; set; }

        decimal? UserNumber3 { get; set; }

        System.DateTimeOffset? UserDateTime3 { get; set; }

        string UserField4 { get; set; }

        decimal? UserNumber4 { get; set; }

        System.DateTimeOffset? UserDateTime4 { get; set; }

        string UserField5 { get; set; }

        decimal? UserNumber5 { get; set; }

        System.DateTimeOffset? UserDateTime5 { get; set; }

        string UserField6 { get; set; }

        decimal? UserNumber6 { get; set; }

        System.DateTimeOffset? UserDateTime6 { get; set; }

        string UserField7 { get; set; }

        decimal? UserNumber7 { get; set; }

        System.DateTimeOffset? UserDateTime7 { get; set; }

        string UserField8 { get; set; }

        decimal? UserNumber8 { get; set; }

        System.DateTimeOffset? UserDateTime8 { get; set; }

        string UserField9 { get; set; }

        decimal? UserNumber9 { get; set; }

        System.DateTimeOffset? UserDateTime9 { get; set; }

        string UserField10 { get; set; }

        decimal? UserNumber10 { get; set; }

        System.DateTimeOffset? UserDateTime10 { get; set; }

        string EntryOptionCode { get; set; }

        string EntryOption { get; set; }

        /// <summary>
        /// SelectionType1Code to SelectionType40Code are forty numbered string slots; the
        /// SelectionType and SelectionCode names they are built from also appear on
        /// ISelectionCodeDetail and SelectionCodeSearchFields.
        /// </summary>
        string SelectionType1Code { get; set; }

        string SelectionType2Code { get; set; }

        string SelectionType3Code { get; set; }

        string SelectionType4Code { get; set; }

        string SelectionType5Code { get; set; }

        string SelectionType6Code { get; set; }

        string SelectionType7Code { get; set; }

        string SelectionType8Code { get; set; }

        string SelectionType9Code { get; set; }

        string SelectionType10Code { get; set; }

        string SelectionType11Code { get; set; }

        string SelectionType12Code { get; set; }

        string SelectionType13Code { get; set; }

        string SelectionType14Code { get; set; }

        string SelectionType15Code { get; set; }

        string SelectionType16Code { get; set; }

        string SelectionType17Code { get; set; }

        string SelectionType18Code { get; set; }

        string SelectionType19Code { get; set; }

        string SelectionType20Code { get; set; }

        string SelectionType21Code { get; set; }

        string SelectionType22Code { get; set; }

        string SelectionType23Code { get; set; }

        string SelectionType24Code { get; set; }

        string SelectionType25Code { get; set; }

        string SelectionType26Code { get; set; }

        string SelectionType27Code { get; set; }

        string SelectionType28Code { get; set; }

        string SelectionType29Code { get; set; }

        string SelectionType30Code { get; set; }

        string SelectionType31Code { get; set; }

        string SelectionType32Code { get; set; }

        string SelectionType33Code { get; set; }

        string SelectionType34Code { get; set; }

        string SelectionType35Code { get; set; }

        string SelectionType36Code { get; set; }

        string SelectionType37Code { get; set; }

        string SelectionType38Code { get; set; }

        string SelectionType39Code { get; set; }

        string SelectionType40Code { get; set; }

        string VatRateCodeDef { get; set; }

        string EftReferenceCode { get; set; }

        string PayAccount { get; set; }

        string PaymentMethodCode { get; set; }

    }
}
