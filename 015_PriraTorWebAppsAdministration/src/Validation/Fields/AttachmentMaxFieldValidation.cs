namespace PriraTor.WebApps.Administration.Validation.Fields
{
    public class AttachmentMaxFieldValidation : FieldValidation
    {

        /// <summary>
        /// Counts attachments, not field text. The minimum rule has its own TypeId.
        /// </summary>
        public override string TypeId => "attachmentMaxFiles";

        /// <summary>
        /// The maximum number of attachments allowed
        /// </summary>
        public int Maximum { get; set; }

    }
}
