// The namespace KfiBrowse imports (using CalneTix.Pathway.Data); none of the files declare a type in it.
namespace CalneTix.Pathway.Data { }
