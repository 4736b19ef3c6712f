// Missing from the shipped part: what an output or generator strategy is run with, as the
// approve and run-output handlers build it: the stored form data, the forms page, the submission
// bundle and the form aggregate, and the user the output runs for.
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Forms;

namespace PriraTor.WebApps.Forms.Output;

public class OutputStrategyContext
{
    public OutputStrategyContext(IForm formData, IFormsPage page, IBundle bundle, Form form)
    {
        FormData = formData;
        Page = page;
        Bundle = bundle;
        Form = form;
    }

    public IForm FormData { get; }

    public IFormsPage Page { get; }

    public IBundle Bundle { get; }

    public Form Form { get; }

    public string? UserId { get; set; }
}
