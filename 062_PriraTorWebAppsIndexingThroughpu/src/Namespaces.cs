// Added for the build: using lines in this part name this namespace, but no shipped part declares
// a type in it. Declaring it (empty) lets those using lines compile.
namespace PriraTor.WebApps.Licensing.Contracts { }
