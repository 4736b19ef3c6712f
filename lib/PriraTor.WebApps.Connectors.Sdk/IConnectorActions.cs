using System;

namespace PriraTor.WebApps.Connectors.Sdk
{
    public interface IConnectorActions
    {
        /// <summary>
        /// The factory supplies TProvider instances; TProvider must be a class implementing
        /// TAction.
        /// </summary>
        void RegisterType<TAction, TProvider>(Func<TProvider> factory, ActionDescription action_description)
            where TAction : IActionProvider where TProvider : class, TAction;
    }
}
