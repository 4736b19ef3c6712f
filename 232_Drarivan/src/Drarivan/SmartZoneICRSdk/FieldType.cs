/*
 * Gives each kind of recognition field a fixed integer code, along with a few second names that
 * share those codes. The codes are spaced out rather than counted up one by one: 0, 10, 20, 40,
 * 50, 60, 70, 80, 130, 140, 150 and 255. Casting a member to int yields exactly that number.
 * Casting an int back yields a member only when the number appears in this list. Each second name
 * is only another spelling of an existing code, so it adds no new kind of field.
 */
namespace Drarivan.SmartZoneICRSdk
{
    /// <summary>
    /// Some numbers between the members, such as 30 or 90 through 120, have no member, so
    /// Enum.IsDefined(typeof(FieldType), 30) returns false. A loop that steps through the codes by
    /// adding one would visit such holes. default(FieldType) is 0, which is GeneralText.
    /// Enum.GetValues also returns the second names as repeated codes: 10, 60 and 80 each appear
    /// twice, and 0 does too through Default.
    /// </summary>
    public enum FieldType
    {
        //recognition output field types

        /// <summary>
        /// General Text. Default type. 
        /// The recognition process returns all characters recognized. 
        /// There are no allowed characters.
        /// </summary>
        GeneralText = 0,

        /// <summary>
        /// Currency.
        /// Use this field type for currency values such as $12.50 or 12.50.
        /// The allowed characters are: plus and minus signs, comma, period,
        /// order indicator (or dash, em dash), and the digits zero to nine.
        /// A valid recognized value for the currency field type consists of the optional
        /// plus or minus sign followed by the floating-point number with optional period
        /// and comma separators. See the settings for the optional
        /// currency symbol for the field.
        /// Some troublesome characters such as S, l, and I are corrected during
        /// the zoning process.
        /// </summary>
        Currency = 10,

        /// <summary>
        /// Currency Plus.
        /// This field type is like currency, but with more help from the zoning process.
        /// The allowed characters are the same as for the currency field type:
        /// plus and minus signs, comma, period, order indicator
        /// (or dash, em dash), and the digits zero to nine. Some troublesome
        /// characters such as S, l, and I are corrected during the zoning process.
        /// </summary>
        CurrencyPlus = 20,

        /// <summary>
        /// Dates.
        /// Checkpoints must be priori defined using the Checkpoints field type,
        /// which take a value after the comma, an EntityCheckpoint.
        /// Checkpoint 0 is the only one allowed, and must be the first value in the list of point values.
        /// Day/month/year values can be filled in by data-filter functions.
        /// Location value can be set to auto.
        /// Zone type must be set to complete.
        /// Valid characters are the digits 0 to 9 and the "/" character.
        /// If the date is not completely filled in by the zoning
        /// process, the processing continues with the entire document and
        /// tries to recognize and place the characters in the appropriate zones within the field.
        /// </summary>
        Date = 40,
        
        
        /// <summary>
        /// Email Validation filter is a post-filter that takes the recognized output from
        /// multiple references checks it against the hard-coded list of Email Provider to
       /// find the closest match of all references.
        /// </summary>
        Email = 50,
        
        /// <summary>
        /// Social Security Number
        /// Use this field type to find a social security number such as 555-55-5555.
        /// The allowed characters are the digits zero to nine and the
        /// dash (or minus sign,
        /// order indicator, em dash) character.
        /// All other recognized characters are thrown out. A correct social security
        /// number must be found within the ticket field's zone in order for
        /// the recognition to succeed.
        /// </summary>
        SocialSecurityNumber = 60,

        /// <summary>
        /// Time.
        /// This field type recognizes characters in a time format such as 15:30.
        /// The allowed characters are the digits zero to nine and the colon (:).
        /// All other recognized characters are thrown out. A correct time
        /// must be found within the ticket field's zone in order for
        /// the recognition to succeed.
        /// </summary>
        Time = 70,

        /// <summary>
        /// United States Phone Number. Use this field type to find a United States
        /// phone number such as 555-555-5555. The allowed characters are
        /// the digits zero to nine
        /// and the dash character (-).
        /// Other recognized characters are thrown out.
        /// </summary>
        UnitedStatesPhoneNumber = 80,

        /// <summary>
        /// URL validation filter is a post-filter that takes the recognized output from
        /// multiple references checks it against the hard-coded list of URL Provider to
        /// find the closest match of all references.
        /// </summary>
        URL = 130,

        /// <summary>
        /// Regular Expression 
        /// Use this field type to check field using regular expressions. Regular expression
        /// should be passed by setting the RegateString property in format: RegXp_{Regular Expression}
        /// </summary>
        RegularExpression = 140,

        /// <summary>
        /// Data Validation List
        /// Use this field type to check field using user defined list of valid values.
        /// word filter is a post-filter that takes space-separated value in RegateString parameter and
        /// checks recognized result against each value in the list.
        /// 
        /// To set a word list:
        /// 
        /// 1) Create entity of type FieldType.DataValidationList
        /// 2) Set the word list to the .RegateString property (entities.RegateString = "word1 word2 word3").
        /// 
        /// Sample:
        /// 
        /// entities.RegateString = "Michael Flip Sarah Amber";
        /// This will cause the recognized entity to attempt to be guessed 
        /// with of the words "Michael", "Flip", "Sarah" Or "Amber".
        /// </summary>
        DataValidationList = 150,

        /// <summary>
        /// Recognition results do not need to conform to any of the above rules for this field type.
        /// Parsing is done by the user by adding code to the RecognizeFilter event.
        /// </summary>
        Unknown = 255,

        // The names callers use for the same field types.
        Default = GeneralText,
        /// <summary>
        /// CurrencySimple is the same value as Currency, 10, so FieldType.CurrencySimple ==
        /// FieldType.Currency is true. A switch cannot have case labels for both names, because the
        /// compiler rejects them as duplicate cases.
        /// </summary>
        CurrencySimple = Currency,
        /// <summary>
        /// UsaSocialSecurityNumber is the value 60, so it cannot be told apart from
        /// SocialSecurityNumber at run time. Enum.GetName or ToString on 60 returns one of the two
        /// names, and .NET does not specify which one.
        /// </summary>
        UsaSocialSecurityNumber = SocialSecurityNumber,
        /// <summary>
        /// UsaTelephoneNumber is the value 80, the same as UnitedStatesPhoneNumber. Text written
        /// from either name can therefore read back with the other name. Enum.Parse accepts both
        /// spellings and returns the same value, 80.
        /// </summary>
        UsaTelephoneNumber = UnitedStatesPhoneNumber
    }
}
