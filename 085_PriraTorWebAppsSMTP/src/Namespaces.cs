// Namespaces that files of this project import but that no part declares and from which no file names a type;
// declared here (empty) so those using lines resolve.
namespace PriraTor.WebApps.Util.IO.StreamCopy { }
