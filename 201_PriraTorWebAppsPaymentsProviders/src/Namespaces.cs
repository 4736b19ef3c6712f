// Added for the build: CalbeTraProviderModule.cs names this namespace in a using line, but no shipped
// part declares a type in it. Declaring it (empty) lets that line compile.
namespace PriraTor.WebApps.Core.Payments { }
