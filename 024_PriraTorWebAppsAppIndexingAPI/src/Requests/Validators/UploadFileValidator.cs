/*
 * Checks an upload request before use: the payload filename must not be empty and the request
 * stream must be readable.
 */
using System.IO;
using FluentValidation;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Validators
{
	internal class UploadFileValidator : AbstractValidator<UploadFileRequest>
    {
		public UploadFileValidator()
		{
            RuleFor(file => file.Payload.Filename).NotEmpty();
            RuleFor(command => command.Stream).Custom(validateStream);
        }

		private void validateStream(Stream stream, ValidationContext<UploadFileRequest> context)
        {
            // An unreadable stream is added as a validation failure next to the filename rule's
            // result, not thrown.
            if (!stream.CanRead)
            {
				context.AddFailure("Stream cannot be read");
            }
		}
    }
}
