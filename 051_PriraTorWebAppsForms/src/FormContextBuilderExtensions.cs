/*
 * Extension methods that attach form and payment data to a filter context builder, each returning
 * the builder for chaining. AddFormData only forwards to AddForm, which registers the form as a
 * member named "form".
 */
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Domain.Events;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Payments.Transactions;
using PriraTor.WebApps.Util.Filter;

namespace PriraTor.WebApps.Forms;

public static class FormContextBuilderExtensions
{
    public static FilterContextBuilder AddFormData(this FilterContextBuilder builder, Form form)
    {
        return builder.AddForm(form);
    }

    public static FilterContextBuilder AddForm(this FilterContextBuilder builder, Form form)
    {
        return builder.AddMember(new FormDataMember("form", form));
    }

    public static FilterContextBuilder AddFormPayment(this FilterContextBuilder builder, Transaction transaction)
    {
        // A null transaction adds nothing, so the context then has no "payment" member at all.
        if (transaction is null)
        {
            return builder;
        }

        return builder.AddMember(new TransactionDataMember("payment", transaction));
    }
}
