using System.Reflection;
using System.Runtime.CompilerServices;

// The program's version (Major.Minor.Release), read by EconEnvironment.
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("DORRIFEN.Tests")]
[assembly: InternalsVisibleTo("DORRIFEN.WpfTests")]
