/*
 * Registers a bundle with a filter context builder under the member name "submission";
 * AddBundleSubmission just forwards to AddBundle, so both calls add the same member.
 */
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter;

public static class BundleContextBuilderExtensions 
{
    public static FilterContextBuilder AddBundleSubmission(this FilterContextBuilder builder, IBundle submission)
    {
        return builder.AddBundle(submission);
    }

    public static FilterContextBuilder AddBundle(this FilterContextBuilder builder, IBundle submission)
    {
        return builder.AddMember(new SubmissionInfoMember(name: "submission", submission));
    }
}
