namespace PriraTor.Connectors.Sdk.Service
{
    public enum TextBoxValidations
    {
        /// <summary>
        /// Value 0, so a default TextBoxValidations applies no validation.
        /// </summary>
        NoValidation, 
        IntegerValidation,
        PositiveIntegerValidation,
        DecimalValidation,
        PositiveDecimalValidation,
        // Names the SFTP (175) and LDAP (200) connectors use for the validations above.
        Integer = IntegerValidation,
        Number = IntegerValidation,
        // Names the CyviRel connector (129) uses: a required text (no format check here), a positive integer.
        Required = NoValidation,
        PositiveNonzeroInteger = PositiveIntegerValidation,
        // The name the Melviria connector (228) uses for no validation.
        None = NoValidation,
        // Names the ZalsaRen Affinity connector (124) uses for IntegerValidation.
        Numeric = IntegerValidation,
        NumericOnly = IntegerValidation,
        // The name the DocuWare connector (148) uses for a required text (no format check here).
        NotEmpty = NoValidation,
        // The TalnoRel connector (142): a whole number (0 for no limit).
        IntegersOnly = IntegerValidation,
        // The Ixlevan Authority Purchases connector (247).
        NumbersOnly = IntegerValidation,
        // The MYOB AccountRight connector (115).
        Any = NoValidation,
        PositiveInteger = PositiveIntegerValidation,
        // The Financial Edge NXT connector (174): a whole number.
        TextIsNumeric = IntegerValidation,
        // The Xero connector (138).
        Integer0Plus = PositiveIntegerValidation,
        Mandatory = NoValidation,
        // The SharePoint 2016 connector (101).
        Numeric_Positive = PositiveIntegerValidation,
        // The eDocs REST connector (178).
        Default = NoValidation,

        // The Laserfiche connector (106).
        String = NoValidation,
        Int = IntegerValidation,
        // The VelviNix ECM connector (184): a result count.
        Numbers = IntegerValidation,
        WholeNumber = PositiveIntegerValidation,
        // The SharePoint Online connector (162).
        NoValidations = NoValidation, IsInteger = IntegerValidation,
    }
}
