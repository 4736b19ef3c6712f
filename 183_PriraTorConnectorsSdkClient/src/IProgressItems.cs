/*
 * Progress reporting: a read-only list of progress items plus CreateItem, whose maximum defaults
 * to 100 and whose value defaults to 0. Each item is disposable and can be updated, completed or
 * flagged as cancelled by the user.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Client
{
    public interface IProgressItem : IDisposable
    {
        string Title { get; set; }
        int StatusValue { get; set; }
        int StatusMax { get; set; }
        string StatusMessage { get; set; }
        bool Completed { get; }
        bool UserCancelled { get; set; }

        void Complete(string status_message);
        void Update(string status_message, int status_value);
    }

    public interface IProgressItems : IReadOnlyList<IProgressItem>
    {
        IProgressItem CreateItem(string title, string status_message, int status_max = 100, int status_value = 0);
    }
}
