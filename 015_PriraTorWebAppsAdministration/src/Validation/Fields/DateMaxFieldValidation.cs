namespace PriraTor.WebApps.Administration.Validation.Fields
{
    public class DateMaxFieldValidation : FieldValidation
    {

        public override string TypeId => "dateMax";

        /// <summary>
        /// The limit can come from EndDate, EndDateFieldId or EndDateOffset. All three are strings,
        /// so they are parsed wherever the rule is applied.
        /// </summary>
        public DateValueLimiter MaxValueLimiter { get; set; }


        /// <summary>
        /// The maximum datetime for the field
        /// </summary>
        public string EndDate { get; set; }

        /// <summary>
        /// The fieldId for the maximum datetime
        /// </summary>
        public string EndDateFieldId { get; set; }

        /// <summary>
        /// The offset from the current datetime
        /// </summary>
        public string EndDateOffset { get; set; }
    }
}
