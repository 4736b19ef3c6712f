namespace PriraTor.WebApps.Seedwork.API.Validators
{
    /// <summary>
    /// The 400 body that FluentValidationFilter writes for a ValidationException.
    /// </summary>
    public class ValidationResponse
    {
        public string Message { get; set; }

        public ValidationError[] Errors { get; set; }
    }

    /// <summary>
    /// One failed rule: the property name and its message.
    /// </summary>
    public class ValidationError
    {
        public string Name { get; set; }

        public string Message { get; set; }
    }
}
