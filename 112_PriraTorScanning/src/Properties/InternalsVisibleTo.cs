using System.Runtime.CompilerServices;

// The scanning helpers are tested in tests/Desktop.Tests (the assembly info is not generated).
[assembly: InternalsVisibleTo("Desktop.Tests")]
