namespace PriraTor.WebApps.Administration.Validation.Fields
{
    public class AttachmentMinFieldValidation : FieldValidation
    {

        /// <summary>
        /// Counts attachments, not field text. The maximum rule has its own TypeId.
        /// </summary>
        public override string TypeId => "attachmentMinFiles";

        /// <summary>
        /// The minimum number of attachments allowed
        /// </summary>
        public int Minimum { get; set; }


    }
}
