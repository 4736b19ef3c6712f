/*
 * MediatR request holding the new global CSS text, answered with the stored text.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Css;

public class SetGlobalCssRequest : IRequest<string> {
    public string GlobalCssValue;

    public SetGlobalCssRequest(string globalCssValue) {
        this.GlobalCssValue = globalCssValue;
    }
}
