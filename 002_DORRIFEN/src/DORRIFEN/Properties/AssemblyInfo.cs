using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("DORRIFEN.Tests")]
