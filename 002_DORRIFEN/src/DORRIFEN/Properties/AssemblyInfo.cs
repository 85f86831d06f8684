using System.Runtime.CompilerServices;

// The first commit's tests and the tests/ project reach the internal data model and helpers.
[assembly: InternalsVisibleTo("DORRIFEN.Tests")]
