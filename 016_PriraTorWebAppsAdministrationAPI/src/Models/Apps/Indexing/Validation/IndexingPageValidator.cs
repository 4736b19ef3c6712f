/*
 * Checks an indexing page in three passes. The import goes through ImportValidator, then capture
 * field ids are matched against the page's own fields, then each pre-processing stage is checked
 * for a processor. A stage without a processor is an error. Unknown or non-custom capture fields
 * are reported at warning severity, with a message saying they will be ignored.
 */
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using FluentValidation;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Validation;

using FluentValidation.Validators;

internal class IndexingPageValidator : AbstractValidator<IndexingPage>
{
    public IndexingPageValidator()
    {
        RuleFor(page => page.Import).SetValidator(new ImportValidator());
        RuleFor(page => page).Custom(ensureCaptureExist);
        RuleFor(page => page).Custom(ensureStageProcessorsExist);
    }

    /// <summary>
    /// Adds one error for each stage whose Processor is null, keyed under the Stages property name;
    /// stages that have a processor add nothing.
    /// </summary>
    private void ensureStageProcessorsExist(IndexingPage page, ValidationContext<IndexingPage> context)
    {
        foreach (var stage in page.PreProcessing.Stages)
        {
            if (stage.Processor == null)
            {
                context.AddFailure(new FluentValidation.Results.ValidationFailure(nameof(page.PreProcessing.Stages), $"Stage processor field {stage.Name} does not have a Processor set and cannot run")
                {
                    Severity = Severity.Error
                });
            }
        }
    }

    private void ensureCaptureExist(IndexingPage page, ValidationContext<IndexingPage> context)
    {
        // A null capture or field list is skipped here because ImportValidator already reports
        // those cases.
        var captureFields = page.Import.Capture?.Fields;
        if (captureFields is not null && captureFields.Any())
        {
            // Pairs each capture id with the first page field that has the same id, or with null.
            // For example, ids [a, b] with only field a on the page give (a, field a) and (b,
            // null).
            var captureFieldPairs = captureFields.Select(s => (s, page.Fields.FirstOrDefault(f => f.Id == s)));

            foreach (var (id, captureField) in captureFieldPairs)
            {
                if (captureField is null)
                {
                    context.AddFailure(
                        new FluentValidation.Results.ValidationFailure(nameof(Capture.Fields),
                                $"Capture field {id} does not exist, and will be ignored")
                        {
                            Severity = Severity.Warning
                        }
                    );
                }
                else if (!isValidCaptureField(captureField))
                {
                    context.AddFailure(
                        new FluentValidation.Results.ValidationFailure(nameof(Capture.Fields),
                                $"Capture field {captureField.Id} of type {captureField} is not compatible capture field, and will be ignored")
                        {
                            Severity = Severity.Warning
                        }
                    );
                }
            }
        }
    }

    /// <summary>
    /// Only CustomField instances, including subclasses, count as capture-compatible; every other
    /// field type returns false.
    /// </summary>
    private bool isValidCaptureField(Field field)
    {
        if (field is CustomField)
        {
            return true;
        }

        return false;
    }
}
