namespace PriraTor.WebApps.Administration.Validation.Fields
{
    public class DateMinFieldValidation : FieldValidation
    {

        public override string TypeId => "dateMin";
        /// <summary>
        /// The limit can come from StartDate, StartDateFieldId or StartDateOffset. All three are
        /// strings, so they are parsed wherever the rule is applied.
        /// </summary>
        public DateValueLimiter MinValueLimiter { get; set; }

        /// <summary>
        /// The minimum datetime for the field
        /// </summary>
        public string StartDate { get; set; }

        /// <summary>
        /// The fieldId for the minimum datetime
        /// </summary>
        public string StartDateFieldId { get; set; }

        /// <summary>
        /// The offset from the current datetime
        /// </summary>
        public string StartDateOffset { get; set; }
    }
}
