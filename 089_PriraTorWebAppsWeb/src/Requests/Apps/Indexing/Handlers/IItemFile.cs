/*
 * A file with a type, id, name and optional parent id, plus a method that opens its content as a
 * stream.
 */
using System;
using System.IO;
using NodaTime;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing.Handlers {
  internal interface IItemFile {
    string Type { get; }
    Guid Id { get; }
    string Name { get; }
    Guid? Parent { get; }

    Stream Open();
  }
}
