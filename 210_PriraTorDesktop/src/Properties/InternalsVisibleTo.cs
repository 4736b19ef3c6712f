using System.Runtime.CompilerServices;

// The rules under the desktop client's screens are tested in tests/Desktop.Tests (the assembly info is not generated).
[assembly: InternalsVisibleTo("Desktop.Tests")]
